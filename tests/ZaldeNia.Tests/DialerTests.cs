/*
 * Tests that drive the whole program through Session, which runs it on one UI thread, records
 * every status label text and reaches private fields by reflection. Each session starts with no
 * Record file, optionally saving user info first. The tests wait for status texts or message boxes
 * and click through BeginInvoke. The engine behind the interop is the stub, so each outcome
 * follows from the machine's network devices, DNS and the message page setting.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace ZaldeNia.Tests
{
    public class DialerTests
    {
        /// <summary>
        /// The label texts of a successful dial, in order, from DialConnecting, DialConnected and
        /// DialSucceed.
        /// </summary>
        static readonly string[] Dialed = { "正在连接...", "已连接", "拨号成功" };

        [Fact]
        public void StartFillsTheMainWindowAndDialsKeptDetailsAtOnce()
        {
            // Kept details with an empty host make InitialDial dial during StartSystem, so nothing
            // is clicked.
            using (Session session = new Session(new UserInfo(true, "", "alice", "secret")))
            {
                session.WaitStatus("拨号成功");
                Assert.Equal(Dialed, session.Statuses);
                Assert.Equal("alice", session.Call(() => Session.Get<TextBox>(session.Window, "textBox_user").Text));
                Assert.True(session.Call(() => Session.Get<CheckBox>(session.Window, "checkBox_keep").Checked));
                Assert.True(session.Call(() => session.Window.Visible));
            }
        }

        [Fact]
        public void ConnectWithoutHostDialsAndSavesTheDetails()
        {
            using (Session session = new Session())
            {
                session.WaitStatus("未连接");
                session.Type("", "bob", "pw", true);
                session.Click("button_connect");
                session.WaitStatus("拨号成功");
                // Only the last three statuses are compared, since the window first shows 未连接.
                Assert.Equal(Dialed, session.Statuses.GetRange(session.Statuses.Count - 3, 3));
                // 10000 is the state the stub's CALogin sets on a login.
                Assert.Equal(10000, session.Call(() => session.Dialer.connStat));
                UserInfo saved = UserInfo.GetUserInfo();
                Assert.Equal(new[] { "", "bob", "pw" }, new[] { saved.hostname, saved.username, saved.password });
            }
        }

        [Fact]
        public void ConnectWithHostDialsAndSavesTheDetails()
        {
            using (Session session = new Session())
            {
                session.Type("localhost", "bob", "pw", true);
                session.Click("button_connect");
                session.WaitStatus("拨号成功");
                Assert.Equal("localhost", session.Call(() => session.Dialer.hostname));
                Assert.Equal("localhost", UserInfo.GetUserInfo().hostname);
            }
        }

        [Fact]
        public void DisconnectLogsOut()
        {
            using (Session session = new Session(new UserInfo(true, "", "alice", "secret")))
            {
                session.WaitStatus("拨号成功");
                session.Click("button_disconnect");
                session.WaitStatus("未连接");
                // The engine state is polled rather than read once, and 80001 is what Logout sets.
                Session.WaitFor(() => session.Call(() => session.Dialer.connStat) == 80001);
            }
        }

        [Fact]
        public void ExitLogsOutAndClosesBothWindows()
        {
            using (Session session = new Session(new UserInfo(true, "", "alice", "secret")))
            {
                session.WaitStatus("拨号成功");
                session.Click("button_exit");
                // Ended is set once StartSystem has returned on the session thread.
                Assert.True(session.Ended.WaitOne(10000));
                Assert.True(session.Window.IsDisposed);
                Assert.True(Session.Get<Form_webbrowser>(session.Core, "_webBrowser").IsDisposed);
                // This is read without Call, because the disposed window can no longer Invoke.
                Assert.Equal(80001, session.Dialer.connStat);
            }
        }

        [Fact]
        public void EngineEventsReachTheMainWindowWithTheirMessages()
        {
            using (Session session = new Session())
            {
                session.WaitStatus("未连接");
                // An unknown device makes the stub's CAInitialize report 60001, and the test
                // expects a start failure box with the window still disconnected.
                session.Call(() => { session.Dialer.setDevName("no-such-device"); session.Dialer.CAInitialize(); return 0; });
                Assert.Equal("启动失败!", Session.CloseMessageBox());
                session.WaitStatus("未连接");
            }
        }

        [Fact]
        public void MessagePageIsShownAfterADial()
        {
            // The stub's CALogin reports 93007 with this value. It is cleared in finally so that
            // no later test sees a page.
            Environment.SetEnvironmentVariable("DIALER_MESSAGE_PAGE", "http://localhost/notice.html");
            try
            {
                using (Session session = new Session(new UserInfo(true, "", "alice", "secret")))
                {
                    Form_webbrowser page = Session.Get<Form_webbrowser>(session.Core, "_webBrowser");
                    // Mono's WebBrowser has no engine here and keeps no Url: that the page is shown is what can be seen
                    Session.WaitFor(() => session.Call(() => page.Visible));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("DIALER_MESSAGE_PAGE", null);
            }
        }

        [Fact]
        public void EachConnectRefusesAnEmptyField()
        {
            using (Session session = new Session())
            {
                session.WaitStatus("未连接");
                // First an empty password with no host, then an empty user with a host: each
                // Connect overload is expected to show its own message and not dial, so connStat
                // stays 0.
                session.Type("", "bob", "", false);
                session.Click("button_connect");
                Assert.Equal("请输入用户名和密码", Session.CloseMessageBox());
                session.Type("localhost", "", "pw", false);
                session.Click("button_connect");
                Assert.Equal("请输入主机地址、用户名和密码", Session.CloseMessageBox());
                Assert.Equal("未连接", session.Status);
                Assert.Equal(0, session.Call(() => session.Dialer.connStat));
            }
        }

        [Fact]
        public void HostThatDoesNotResolveLeavesTheWindowDisconnectedWithTheEngineMessage()
        {
            using (Session session = new Session())
            {
                // The .invalid top-level name never resolves, so the stub's CALogin reports -2
                // with the host in its message.
                session.Type("no-such-host.invalid", "bob", "pw", false);
                session.Click("button_connect");
                Assert.Contains("no-such-host.invalid", Session.CloseMessageBox());
                session.WaitStatus("未连接");
                Assert.Equal(0, session.Call(() => session.Dialer.connStat));
            }
        }

        [Fact]
        public void DevicePulledOutDisconnectsAndInitialisesTheEngineAgain()
        {
            using (Session session = new Session(new UserInfo(true, "", "alice", "secret")))
            {
                session.WaitStatus("拨号成功");
                // The device is made unknown before the 20001 event, so the initialisation that
                // follows the disconnect fails and a second box appears.
                session.Call(() => { session.Dialer.setDevName("no-such-device"); return 0; });
                // BeginInvoke is used because the handler shows a modal box that Call would wait
                // on.
                session.Window.BeginInvoke(new Action(() => session.Fire(20001, "")));
                Assert.Equal("正在使用的网卡被禁用或拔出网线!", Session.CloseMessageBox());
                Assert.Equal("启动失败!", Session.CloseMessageBox());
                Assert.Equal(80001, session.Call(() => session.Dialer.connStat));
                session.WaitStatus("未连接");
            }
        }

        [Fact]
        public void DisconnectLogsOutOnlyWhenConnected()
        {
            using (Session session = new Session())
            {
                session.WaitStatus("未连接");
                // Disconnect is called directly because the disconnect button is disabled while
                // disconnected.
                session.Call(() => { session.Core.Disconnect(); return 0; });
                Assert.Equal(0, session.Call(() => session.Dialer.connStat));
            }
        }
    }
}
