using System;

namespace ZaldeNia
{
    public partial class DialerCore
    {
        /// 
        /// hand the saved user info to the dialer client, and dial at once when it was kept
        /// 
        private bool InitialDial()
        {
            UserInfo userInfo = UserInfo.GetUserInfo();
            _statusAcceptor.InitDialer(ref userInfo);

            if (!userInfo.keepInfo)
            {
                return false;
            }
            if (userInfo.hostname != "")
            {
                return Connect(userInfo.hostname, userInfo.username, userInfo.password, userInfo.keepInfo);
            }
            return Connect(userInfo.username, userInfo.password, userInfo.keepInfo);
        }
    }
}
