/*
 * Drives a dialer object from a WinForms app. StartSystem runs the upgrade check and a
 * single-instance check, then binds the main form as the status acceptor. It then initializes the
 * dialer and runs a message loop whose form may start hidden. Dialer events reach
 * FireDailFacadEvtEventHandler and are passed through the acceptor's Invoke to
 * FormThreadDailEvtHandler, which maps each code to a status callback or a message box. Connect,
 * Disconnect and ExitSystem use the acceptor that only StartSystem assigns, so StartSystem must
 * run first.
 */
using System;
using System.Windows.Forms;
using BrasaDex;

namespace ZaldeNia
{
    public partial class DialerCore
    {
        /// <summary>
        /// Event codes handled by FormThreadDailEvtHandler; MSG_CONNECT_SUCC is also compared with
        /// the dialer's connStat.
        /// </summary>
        const int MSG_REAL_MESSAGE = 93007;
        const int MSG_LAN_PULLOUT  = 20001;
        const int MSG_CONNECT_SUCC    = 10000;
        const int MSG_DISCONNECT_SUCC = 80001;
        const int MSG_DIAL_SUCC       = 50001;
        const int MSG_DRIVER_ERROR = 60001;
        const int MSG_DEV_OK = 20002;

        /// <summary>
        /// MainForm is never set, so Application.Run does not show the form and it can stay hidden;
        /// closing the form ends the loop through Application.Exit.
        /// </summary>
        internal class HideOnStartupApplicationContext : ApplicationContext
        {
            Form _mainFormInternal;
            public HideOnStartupApplicationContext(Form mainForm)
            {
                _mainFormInternal = mainForm;
                _mainFormInternal.Closed += new EventHandler(MainFormInternal_Closed);
            }

            void MainFormInternal_Closed(object sender, EventArgs e)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Assigned in StartSystem by casting the main form, which must implement
        /// DialerStatusAcceptor.
        /// </summary>
        private DialerStatusAcceptor _statusAcceptor;  // The outer dialer client.
        private delegate void FormThreadDailEvtHandlerDelegate(int code, string msg);
                
        private jalvozoDialersFacadeCore _igdialer = new jalvozoDialersFacadeCoreClass();
        private debug _debugFm = new debug();
        private Form_webbrowser _webBrowser = new Form_webbrowser();
        private _IghcaDialersFacadeCoreEvents_EventProvider _dialerEvents;
        
        public DialerCore()
        {
            _debugFm.Visible = false;
            _webBrowser.Visible = false;
            // Attached in the constructor, so the handler is in place before StartSystem calls
            // CAInitialize.
            _dialerEvents = new _IghcaDialersFacadeCoreEvents_EventProvider(_igdialer);
            _dialerEvents.FireDailFacadEvt += new _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler(FireDailFacadEvtEventHandler);
        }

        #region --------------------For dialer ---------------------

        public void StartSystem(Form mainForm, int dialtype)
        {
            // A true result means an installer was launched, so startup is skipped and no message
            // loop runs.
            if (!StartupExternalProg.SystemAutoUpgrade("JalvozoUpdate.exe"))
            {
                
                //////////必须保证此拨号器在系统中只启动一次//////////////
                string executablePath = System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
                string exeFileName = System.IO.Path.GetFileNameWithoutExtension(executablePath);
                // The count includes the current process; a count of 2, with one earlier copy
                // running, shows the notice and stops startup.
                System.Diagnostics.Process[] RunningProcess = System.Diagnostics.Process.GetProcessesByName(exeFileName);
                if (RunningProcess.Length > 1)
                {
                    MessageBox.Show("系统已经在运行中！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                _statusAcceptor = (DialerStatusAcceptor)mainForm;

                _igdialer.dialtype = dialtype;
                
                ///set values before  initialize
                _igdialer.CAInitialize();
           
                mainForm.Select();

                // True hides the form and false shows it; either way the form is handed to the
                // context below.
                if (InitialDial())
                {
                    mainForm.Hide();
                }
                else
                {
                    mainForm.Show();
                }
                HideOnStartupApplicationContext appContext = new HideOnStartupApplicationContext(mainForm);
                Application.Run(appContext);
            }
        }

        /// <summary>
        /// Positive codes go through the switch, and unlisted ones are ignored; negative codes
        /// report a disconnect and show msg; code 0 does nothing.
        /// </summary>
        private void FormThreadDailEvtHandler(int code, string msg)
        {
            if (code > 0)
            {
                switch (code)
                {
                    //登陆成功
                    case MSG_CONNECT_SUCC:
                        _statusAcceptor.DialConnected();
                        break;
                    case MSG_DIAL_SUCC:
                        // Start silently ignores an unregistered program or a failed launch, so
                        // the success callback still runs.
                        StartupExternalProg.Start("ECP.exe");
                        _statusAcceptor.DialSucceed();
                        break;
                    case MSG_DISCONNECT_SUCC:
                        _statusAcceptor.DialDisconnected();
                        break;          
                    case MSG_REAL_MESSAGE:
                        if (msg.Length > 0)
                        {
                            _webBrowser.Visible = true;
                            _webBrowser.ShowUrl(msg);
                        }
                        break;
                    case MSG_LAN_PULLOUT:
                        MessageBox.Show("正在使用的网卡被禁用或拔出网线!");
                        // After logging out if connected, the dialer is uninitialized and
                        // initialized again.
                        Disconnect();
                        _igdialer.CAUninit();
                        _igdialer.CAInitialize();
                        break;
                    case MSG_DRIVER_ERROR:
                        MessageBox.Show("启动失败!");
                        _statusAcceptor.DialDisconnected();
                        break;
                    case MSG_DEV_OK:
                        MessageBox.Show("网卡被启用或物理连接连接成功!");
                        break;
                }
            }
            else if(code<0)
            {
                _statusAcceptor.DialDisconnected();
                MessageBox.Show(msg);
            }
        }

        
        /// 
        /// do not call _igdailer handlers in this function directly
        /// call them in FormThreadDailEvtHandler special for avoid error
        /// 
        private void FireDailFacadEvtEventHandler(int code, string msg)
        {
            FormThreadDailEvtHandlerDelegate del = new FormThreadDailEvtHandlerDelegate(this.FormThreadDailEvtHandler);
            // A Form's Invoke runs the handler on the form's own thread, whichever thread raised
            // the event.
            _statusAcceptor.Invoke(del, new object[] { code, msg });
        }

        #endregion --------------------------------------------------

        public void KeepUserInfo(bool keepInfo, string hostname, string userName, string passwd)
        {
            // A failed save only produces a message box; the caller is not told.
            bool succ = (new UserInfo(keepInfo, hostname, userName, passwd)).SaveUserInfo();
            if (!succ)
            {
                MessageBox.Show("保存用户信息出错!");
            }

        }

        /// <summary>
        /// The acceptor is told it is connecting, then the three values are placed on the dialer
        /// before CALogin.
        /// </summary>
        private void DialerConnect(string hostname,string userName, string passwd)
        {
            _statusAcceptor.DialConnecting();

            _igdialer.hostname = hostname;
            _igdialer.UserName = userName;
            _igdialer.userPassword = passwd;
            _igdialer.CALogin();
        }

        /// <summary>
        /// Only empty strings are rejected. This overload passes a null host to the dialer and
        /// saves an empty host.
        /// </summary>
        public bool Connect(string userName, string passwd, bool keepInfo)
        {
            if (userName == "" || passwd == "")
            {
                _statusAcceptor.DialDisconnected();
                MessageBox.Show("请输入用户名和密码");
                return false;
            }
            // The save does not depend on the login outcome; true only means the request was
            // issued.
            DialerConnect(null, userName, passwd);
            KeepUserInfo(keepInfo, string.Empty, userName, passwd);

            return true;
        }

        public bool Connect(string hostname, string userName, string passwd, bool keepInfo)
        {
            if (hostname == "" || userName == "" || passwd == "")
            {
                _statusAcceptor.DialDisconnected();
                MessageBox.Show("请输入主机地址、用户名和密码");
                return false;
            }
            DialerConnect(hostname, userName, passwd);
            KeepUserInfo(keepInfo, hostname, userName, passwd);
            return true;
        }

        public void Disconnect()
        {
            // Logout runs only when connected; the acceptor is told of the disconnect in every
            // case.
            if (_igdialer.connStat == MSG_CONNECT_SUCC)
            {
                _igdialer.Logout();
            }
            _statusAcceptor.DialDisconnected();
        }
               

        public void ExitSystem()
        {
            // The finally block closes the browser and notifies the acceptor even if Logout or
            // CAUninit throws; the exception still propagates.
            try
            {
                if (_igdialer.connStat == MSG_CONNECT_SUCC)
                {
                    _igdialer.Logout();
                }
                
                _igdialer.CAUninit();
            }
            finally
            {
                _webBrowser.Close();
                _statusAcceptor.DialerClose();
            }
         }
    }
}
