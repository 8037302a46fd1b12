/*
 * The main window, built in code, whose buttons forward to DialerCore and whose
 * DialerStatusAcceptor methods let DialerCore drive it. The connect button picks a Connect
 * overload by whether the host box is empty, while disconnect and exit call straight through.
 * InitDialer, called from InitialDial before any automatic dial, fills the boxes from the saved
 * UserInfo. The Dial methods then set the status label and, through SetStatus, swap which of
 * connect and disconnect is enabled; all of them except DialConnecting also show the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeNia
{
    /// 
    /// the outer dialer client: the main window, told by DialerCore what the dialer does
    /// 
    public class Form_dialer : Form, DialerStatusAcceptor
    {
        private DialerCore dialerCore;
        private TextBox textBox_host = new TextBox();
        private TextBox textBox_user = new TextBox();
        private TextBox textBox_password = new TextBox();
        private CheckBox checkBox_keep = new CheckBox();
        private Button button_connect = new Button();
        private Button button_disconnect = new Button();
        private Button button_exit = new Button();
        private Label label_status = new Label();

        public Form_dialer(DialerCore dialerCore)
        {
            this.dialerCore = dialerCore;
            // Rows sit 35 pixels apart at 20, 55 and 90, and the check box at 125 continues that
            // spacing.
            AddField("主机地址:", textBox_host, 20);
            AddField("用户名:", textBox_user, 55);
            AddField("密码:", textBox_password, 90);
            textBox_password.PasswordChar = '*';
            checkBox_keep.Text = "保存用户信息";
            checkBox_keep.SetBounds(100, 125, 200, 24);
            button_connect.Text = "连接";
            button_connect.SetBounds(20, 160, 80, 28);
            button_connect.Click += new EventHandler(button_connect_Click);
            button_disconnect.Text = "断开";
            button_disconnect.SetBounds(120, 160, 80, 28);
            // Only one of connect and disconnect is enabled at a time: disconnect starts disabled,
            // and SetStatus swaps the two from then on.
            button_disconnect.Enabled = false;
            button_disconnect.Click += new EventHandler(button_disconnect_Click);
            button_exit.Text = "退出";
            button_exit.SetBounds(220, 160, 80, 28);
            button_exit.Click += new EventHandler(button_exit_Click);
            label_status.Text = "未连接";
            label_status.BorderStyle = BorderStyle.Fixed3D;
            label_status.Dock = DockStyle.Bottom;
            // The labels and text boxes were already added by AddField, so only the remaining
            // controls go in here.
            this.Controls.AddRange(new Control[] { checkBox_keep, button_connect, button_disconnect, button_exit, label_status });
            this.ClientSize = new Size(320, 230);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Text = "拨号器";
            // the dialer's events reach this window by Invoke, even while it is hidden
            this.CreateHandle();
        }

        /// <summary>
        /// The label sits 3 pixels below its box so that the two texts line up; the box spans x 100
        /// to 300, inside the 320-wide client area.
        /// </summary>
        private void AddField(string name, TextBox textBox, int top)
        {
            Label label = new Label();
            label.Text = name;
            label.SetBounds(20, top + 3, 80, 20);
            textBox.SetBounds(100, top, 200, 24);
            this.Controls.Add(label);
            this.Controls.Add(textBox);
        }

        /// <summary>
        /// An empty host box takes the three-argument Connect and any other text the four-argument
        /// one, the same choice InitialDial makes for a saved hostname.
        /// </summary>
        private void button_connect_Click(object sender, EventArgs e)
        {
            if (textBox_host.Text == "")
            {
                dialerCore.Connect(textBox_user.Text, textBox_password.Text, checkBox_keep.Checked);
            }
            else
            {
                dialerCore.Connect(textBox_host.Text, textBox_user.Text, textBox_password.Text, checkBox_keep.Checked);
            }
        }

        private void button_disconnect_Click(object sender, EventArgs e)
        {
            dialerCore.Disconnect();
        }

        private void button_exit_Click(object sender, EventArgs e)
        {
            dialerCore.ExitSystem();
        }

        /// <summary>
        /// Connected disables connect and enables disconnect. DialConnecting also passes true, so
        /// connect stays disabled while a dial is still running.
        /// </summary>
        private void SetStatus(string status, bool connected)
        {
            label_status.Text = status;
            button_connect.Enabled = !connected;
            button_disconnect.Enabled = connected;
        }

        /// <summary>
        /// The fields are only read; nothing is written back through the ref.
        /// </summary>
        public void InitDialer(ref UserInfo userInfo)
        {
            textBox_host.Text = userInfo.hostname;
            textBox_user.Text = userInfo.username;
            textBox_password.Text = userInfo.password;
            checkBox_keep.Checked = userInfo.keepInfo;
        }

        public void DialConnecting()
        {
            SetStatus("正在连接...", true);
        }

        public void DialConnected()
        {
            SetStatus("已连接", true);
            this.Show();
        }

        public void DialSucceed()
        {
            SetStatus("拨号成功", true);
            this.Show();
        }

        public void DialDisconnected()
        {
            SetStatus("未连接", false);
            this.Show();
        }

        /// <summary>
        /// The whole window closes here, unlike Form_webbrowser, which only hides itself when the
        /// user closes it.
        /// </summary>
        public void DialerClose()
        {
            this.Close();
        }
    }
}
