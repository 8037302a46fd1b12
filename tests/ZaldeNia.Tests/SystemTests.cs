/*
 * Tests the program's saved user details, its App Paths launcher and its update-on-start handling
 * against the real registry and temp folder. Script writes a small shell script that records its
 * arguments in the Ran file, so a test can tell that a launch happened by waiting for that file to
 * appear. Ran, Update and the Dialer key are shared, so each test sets up the state it needs
 * first.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ZaldeNia.Tests
{
    public class SystemTests
    {
        const string Dialer = @"SOFTWARE\JALVOZODialer";
        static readonly string Update = Path.Combine(Application.StartupPath, "JalvozoUpdate.exe");
        static readonly string Ran = Path.Combine(Path.GetTempPath(), "ZaldeNia.Tests.ran");

        /// <summary>Writes an executable script that records its arguments in Ran.</summary>
        static void Script(string path)
        {
            // Deleting Ran first means a file left by an earlier launch cannot satisfy a later
            // wait.
            File.Delete(Ran);
            File.WriteAllText(path, "#!/bin/sh\necho \"$@\" > " + Ran + "\n");
            // WaitForExit makes sure the script is executable before any test starts it.
            System.Diagnostics.Process.Start("chmod", "+x " + path).WaitForExit();
        }

        [Fact]
        public void SavedDetailsAreReadBack()
        {
            Assert.True(new UserInfo(true, "localhost", "alice", "secret").SaveUserInfo());
            UserInfo read = UserInfo.GetUserInfo();
            Assert.True(read.keepInfo);
            Assert.Equal(new[] { "localhost", "alice", "secret" }, new[] { read.hostname, read.username, read.password });
        }

        [Fact]
        public void DetailsNotKeptOrNoRecordReadAsEmpty()
        {
            Assert.True(new UserInfo(false, "localhost", "alice", "secret").SaveUserInfo());
            UserInfo read = UserInfo.GetUserInfo();
            // With keepInfo false, the values passed to the constructor are not read back; all
            // three come back empty.
            Assert.Equal(new[] { "", "", "" }, new[] { read.hostname, read.username, read.password });
            // With the record file gone, reading must still give keepInfo false and an empty
            // username.
            File.Delete(Session.Record);
            read = UserInfo.GetUserInfo();
            Assert.False(read.keepInfo);
            Assert.Equal("", read.username);
        }

        [Fact]
        public void StartRunsTheProgramThatAppPathsNames()
        {
            string script = Path.Combine(Path.GetTempPath(), "ZaldeNiaTest.sh");
            Script(script);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\ZaldeNiaTest.exe"))
            {
                // The key's default value holds the path that Start should find for this name.
                key.SetValue("", script);
            }
            StartupExternalProg.Start("ZaldeNiaTest.exe");
            Session.WaitFor(() => File.Exists(Ran));
            File.Delete(Ran);
            // No App Paths entry exists for this name, so the test only requires that Start does
            // not throw.
            StartupExternalProg.Start("NoSuchProgram.exe");
        }

        [Fact]
        public void UpgradeFlagDeletesTheDownloadAndTheFlag()
        {
            Script(Update);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Dialer))
            {
                key.SetValue("update", "1");
            }
            // With the flag set to "1", the call returns false and removes both the downloaded
            // file and the flag.
            Assert.False(StartupExternalProg.SystemAutoUpgrade("JalvozoUpdate.exe"));
            Assert.False(File.Exists(Update));
            Assert.Null(Registry.LocalMachine.OpenSubKey(Dialer).GetValue("update"));
        }

        [Fact]
        public void DownloadWithoutFlagIsInstalledAndNeitherStartsNormally()
        {
            // The flag is cleared first, so only whether the file exists decides the next two
            // results.
            StartupExternalProg.DelRegKeyVal("JALVOZODialer", "update");
            File.Delete(Update);
            Assert.False(StartupExternalProg.SystemAutoUpgrade("JalvozoUpdate.exe"));
            Script(Update);
            Assert.True(StartupExternalProg.SystemAutoUpgrade("JalvozoUpdate.exe"));
            // The launched update receives "/ForceInstall=y" as its only argument.
            Session.WaitFor(() => File.Exists(Ran) && File.ReadAllText(Ran).Trim() == "/ForceInstall=y");
            File.Delete(Update);
        }
    }
}
