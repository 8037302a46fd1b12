/*
 * Holds login details and persists them through native savefile and readfile, passing keepInfo as
 * 1 or 0. GetUserInfo reads into fixed buffers and returns the stored host, user and password only
 * when the stored flag parses to 1; otherwise all three are empty.
 */
using System;
using System.Runtime.InteropServices;

namespace ZaldeNia
{
    public class UserInfo
    {
        const string INFO_FILE_NAME = "\\Record.txt";

        public bool keepInfo;
        public string hostname;
        public string username;
        public string password;

        [DllImport("ende.dll", CharSet = CharSet.Ansi)]
        public static extern bool savefile(int keepInfo, string hostname, string username, string password);

        [DllImport("ende.dll", CharSet = CharSet.Ansi)]
        public extern static bool readfile([In, Out]char[] keepInfo,
                                           [In, Out]char[] hostname,
                                           [In, Out]char[] username,
                                           [In, Out]char[] password);

        /// <summary>
        /// Used only by GetUserInfo, which sets every field itself.
        /// </summary>
        private UserInfo() { }

        public UserInfo(bool keepInfo, string hostname, string username, string password)
        {
            this.keepInfo = keepInfo;
            this.hostname = hostname;
            this.username = username;
            this.password = password;
        }

        public bool SaveUserInfo()
        {
            int keepInfoI = keepInfo ? 1 : 0;
            return savefile(keepInfoI, hostname, username, password);
        }        

        public static UserInfo GetUserInfo()
        {
            // The native read fills these fixed buffers; new string keeps the full buffer length,
            // so trailing NUL padding is trimmed below.
            char[] chrsKeepInfo = new char[8];
            char[] chrsHostname = new char[128];
            char[] chrsUserName = new char[128];
            char[] chrsPasswd = new char[128];
            UserInfo userInfo = new UserInfo();

            if (readfile(chrsKeepInfo, chrsHostname, chrsUserName, chrsPasswd))
            {

                // A buffer holding "1" followed by NULs trims to "1" and gives true, and "0" gives
                // false; a zero first char or a failed read gives false.
                if (chrsKeepInfo[0] != 0)
                {
                    string strKeepInfo = new string(chrsKeepInfo);
                    userInfo.keepInfo = int.Parse(strKeepInfo.TrimEnd('\0'))==1;
                }
                else
                {
                    userInfo.keepInfo = false;
                }
            }
            else
            {
                userInfo.keepInfo = false;
            }

            // When keepInfo is false, the stored strings are discarded and all three come back
            // empty, never null.
            if (userInfo.keepInfo)
            {
                userInfo.hostname = (new string(chrsHostname)).TrimEnd('\0');
                userInfo.username = (new string(chrsUserName)).TrimEnd('\0');
                userInfo.password = (new string(chrsPasswd)).TrimEnd('\0');
            }
            else
            {
                userInfo.hostname = String.Empty;
                userInfo.username = String.Empty;
                userInfo.password = String.Empty;
            }
            return userInfo;
        }
    }
}
