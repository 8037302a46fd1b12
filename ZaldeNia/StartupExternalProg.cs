/*
 * Helpers over the HKEY_LOCAL_MACHINE registry and process start. They resolve a program's path
 * through App Paths and launch it, and they read and delete values under SOFTWARE. The upgrade
 * check either launches a downloaded installer or, once an update flag is set, removes the
 * installer and clears the flag. Failures are swallowed and show up only as null or false returns.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace ZaldeNia
{
    internal class StartupExternalProg
    {
        static RegistryKey hklm = Registry.LocalMachine;

        static private string GetAppPathFromRegistry(string appName)
        {
            using (RegistryKey key = hklm.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" + appName))
                if (key != null)
                    return key.GetValue("").ToString();

            return null;
        }

        /// <summary>
        /// A missing key returns null. A missing value makes GetValue return null, and the ToString
        /// exception is caught, so that case also gives null; the key is closed either way.
        /// </summary>
        static private string GetRegVal(string keypath, string keyname)
        {
            RegistryKey rk = hklm.OpenSubKey("SOFTWARE\\" + keypath);
            if (rk != null)
            {
                try
                {
                    return rk.GetValue(keyname).ToString();
                }
                catch
                {
                }
                finally
                {
                    rk.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// The key is opened writable; a missing key or missing value throws inside the try, so
        /// both give false.
        /// </summary>
        static public bool DelRegKeyVal(string keypath, string keyname)
        {
            try
            {
                using (RegistryKey rk = hklm.OpenSubKey("SOFTWARE\\" + keypath, true))
                    rk.DeleteValue(keyname);
                return true;
            }
            catch
            {
                return false;
            }
        }

        static public void Start(string appName)
        {
            string appPath = GetAppPathFromRegistry(appName);
            if (appPath != null)
            {
                try
                {
                    System.Diagnostics.Process.Start(appPath);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// If the flag is present, the installer is deleted, the flag cleared and false returned,
        /// so normal startup continues. If the flag is absent and the file exists, the installer is
        /// launched and true returned. If File.Delete throws, the flag stays and cleanup repeats
        /// next start.
        /// </summary>
        static public bool SystemAutoUpgrade(string downUpgradeFile)
        {
            bool ret = false;
            
            string appPath = Application.StartupPath;
            downUpgradeFile = appPath + "\\" + downUpgradeFile;
            if (GetRegVal("JALVOZODialer", "update") != null)
            {
                try
                {
                    File.Delete(downUpgradeFile);
                    DelRegKeyVal("JALVOZODialer", "update");
                }
                catch
                { 
                }
            }
            else if(File.Exists(downUpgradeFile))
            {
                System.Diagnostics.Process.Start(downUpgradeFile, " /ForceInstall=y");
                ret = true;
            }
            return ret;
        }
    }
}
