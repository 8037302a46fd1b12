/*
 * Tests that use the interop types directly. Creating jalvozoDialersFacadeCoreClass goes through
 * COM to the stub engine, and _IghcaDialersFacadeCoreEvents_EventProvider attaches handlers
 * through its connection point. Engine events arrive on the engine's own thread, so the recorded
 * codes are locked and waited for.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using BrasaDex;
using Xunit;

namespace ZaldeNia.Tests
{
    public class InteropTests
    {
        [Fact]
        public void CallsCrossTheComBoundaryAndListTheDevices()
        {
            jalvozoDialersFacadeCore dialer = new jalvozoDialersFacadeCoreClass();
            dialer.UserName = "alice";
            Assert.Equal("alice", dialer.UserName);
            NetworkInterface[] devices = NetworkInterface.GetAllNetworkInterfaces();
            dialer.listDev();
            List<string> listed = new List<string>();
            int devid;
            // After listDev, nextDev yields ids from 0 upward and then -1.
            for (dialer.nextDev(out devid); devid != -1; dialer.nextDev(out devid))
            {
                string name, desc;
                dialer.getDevName(devid, out name);
                dialer.getDevDesc(devid, out desc);
                Assert.Equal(devices[devid].Description, desc);
                listed.Add(name);
            }
            // The names are compared as a whole list, so both the order and the count must match
            // the machine's devices.
            Assert.Equal(devices.Select(d => d.Name), listed);
        }

        static _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler Recorder(List<int> codes)
        {
            // Each call builds a new closure, so two Recorder results over the same list are
            // different delegates.
            return (code, msg) => { lock (codes) codes.Add(code); };
        }

        static int Count(List<int> codes)
        {
            lock (codes) return codes.Count;
        }

        [Fact]
        public void ProviderDeliversEventsUntilRemovedDisposedOrCollected()
        {
            jalvozoDialersFacadeCore dialer = new jalvozoDialersFacadeCoreClass();
            _IghcaDialersFacadeCoreEvents_EventProvider provider = new _IghcaDialersFacadeCoreEvents_EventProvider(dialer);
            List<int> codes = new List<int>();
            _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler handler = Recorder(codes);
            provider.FireDailFacadEvt += handler;
            dialer.Logout();
            Session.WaitFor(() => Count(codes) == 1);
            Assert.Equal(80001, codes[0]);

            // One handler is removed, another is left on a disposed provider, and a third sits on
            // a provider that nothing references after the thread ends and the collection runs.
            // None of them may see the second Logout, so the count stays 1.
            provider.FireDailFacadEvt -= handler;
            provider.FireDailFacadEvt += Recorder(codes);
            provider.Dispose();
            Thread adder = new Thread(() => new _IghcaDialersFacadeCoreEvents_EventProvider(dialer).FireDailFacadEvt += Recorder(codes));
            adder.Start();
            adder.Join();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            dialer.Logout();
            // The absence of an event cannot be waited for, so the engine's thread is given time
            // before the count is read.
            Thread.Sleep(500);
            Assert.Equal(1, Count(codes));
        }

        [Fact]
        public void RemoveDetachesOnlyTheHandlerGivenAndReleasesAfterTheLast()
        {
            jalvozoDialersFacadeCore dialer = new jalvozoDialersFacadeCoreClass();
            _IghcaDialersFacadeCoreEvents_EventProvider provider = new _IghcaDialersFacadeCoreEvents_EventProvider(dialer);
            List<int> first = new List<int>(), second = new List<int>();
            _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler one = Recorder(first), two = Recorder(second);
            // Removing a handler that was never added is expected to change nothing.
            provider.FireDailFacadEvt -= one;
            provider.FireDailFacadEvt += one;
            provider.FireDailFacadEvt += two;
            // This new delegate does not equal one, so this line detaches nothing and the next
            // line detaches one, leaving only two to record the event.
            provider.FireDailFacadEvt -= Recorder(first);
            provider.FireDailFacadEvt -= one;
            dialer.Logout();
            Session.WaitFor(() => Count(second) == 1);
            Assert.Equal(0, Count(first));

            provider.FireDailFacadEvt -= two;
            // Removing the last handler is expected to let go of the connection point, and adding
            // one again must connect anew.
            Assert.Null(Session.Get<object>(provider, "m_ConnectionPoint"));
            provider.FireDailFacadEvt += one;
            dialer.Logout();
            Session.WaitFor(() => Count(first) == 1);
            Assert.Equal(1, Count(second));
        }
    }
}
