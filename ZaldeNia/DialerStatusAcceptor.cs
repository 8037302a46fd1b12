/*
 * Callbacks the main form implements so the dialer core can marshal calls onto its thread and
 * report dial status.
 */
using System;

namespace ZaldeNia
{
    public interface DialerStatusAcceptor
    {
        object Invoke(Delegate method, params object[] args);
        void InitDialer(ref UserInfo userInfo);
        void DialConnecting();
        void DialConnected();
        void DialSucceed();
        void DialDisconnected();
        void DialerClose();
    }
}
