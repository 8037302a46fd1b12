/*
 * A message window around a WebBrowser control that fills it. ShowUrl navigates to a page. Closing
 * by the user hides the window and keeps it, while Close shuts it for good.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeNia
{
    public class Form_webbrowser : Form
    {
        private WebBrowser webBrowser;
        /// <summary>
        /// Set only by Close, so that FormClosing can tell the program's own close from the user's.
        /// </summary>
        private bool closing = false;

        public Form_webbrowser()
        {
            this.webBrowser = new WebBrowser();
            this.webBrowser.Dock = DockStyle.Fill;
            this.Controls.Add(this.webBrowser);
            this.ClientSize = new Size(640, 480);
            this.Text = "消息";
            this.FormClosing += new FormClosingEventHandler(Form_webbrowser_FormClosing);
        }

        public void ShowUrl(string url)
        {
            this.webBrowser.Navigate(url);
        }

        /// 
        /// the dialer shows this same window at the next message, so closing it only hides it
        /// 
        public new void Close()
        {
            closing = true;
            base.Close();
        }

        /// <summary>
        /// Only a user close that did not come through Close is cancelled and turned into Hide;
        /// every other close reason goes ahead.
        /// </summary>
        private void Form_webbrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!closing && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
