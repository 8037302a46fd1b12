using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrasaDex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZaldeNia.Tests
{
    /// <summary>
    /// The program as Program.Main joins it, on a thread of its own: DialerCore, the main window and StartSystem.
    /// </summary>
    class Session : IDisposable
    {
        public static readonly string Record = Path.Combine(Path.GetDirectoryName(typeof(UserInfo).Assembly.Location), "Record.txt");
        /// <summary>
        /// Every session runs on this one thread: Mono's WinForms posts Application.Exit's quit to the
        /// first thread that used it.
        /// </summary>
        static readonly BlockingCollection<Action> runs = new BlockingCollection<Action>();
        public DialerCore Core;
        public Form_dialer Window;
        public readonly List<string> Statuses = new List<string>();
        public readonly ManualResetEvent Ended = new ManualResetEvent(false);

        static Session()
        {
            Thread ui = new Thread(() => { foreach (Action run in runs.GetConsumingEnumerable()) run(); });
            ui.IsBackground = true;
            ui.Start();
        }

        public Session(UserInfo saved = null)
        {
            File.Delete(Record);
            if (saved != null)
            {
                Assert.True(saved.SaveUserInfo());
            }
            ManualResetEvent ready = new ManualResetEvent(false);
            runs.Add(() =>
            {
                Core = new DialerCore();
                Window = new Form_dialer(Core);
                Get<Label>(Window, "label_status").TextChanged += (s, e) => Statuses.Add(((Label)s).Text);
                ready.Set();
                Core.StartSystem(Window, 0);
                Ended.Set();
            });
            Assert.True(ready.WaitOne(10000));
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public T Call<T>(Func<T> f)
        {
            return (T)Window.Invoke(f);
        }

        public jalvozoDialersFacadeCore Dialer { get { return Get<jalvozoDialersFacadeCore>(Core, "_igdialer"); } }
        public string Status { get { return Call(() => Get<Label>(Window, "label_status").Text); } }

        public void Type(string host, string user, string password, bool keep)
        {
            Call(() =>
            {
                Get<TextBox>(Window, "textBox_host").Text = host;
                Get<TextBox>(Window, "textBox_user").Text = user;
                Get<TextBox>(Window, "textBox_password").Text = password;
                return Get<CheckBox>(Window, "checkBox_keep").Checked = keep;
            });
        }

        /// <summary>Clicks without waiting, since a click may show a modal message box.</summary>
        public void Click(string button)
        {
            Window.BeginInvoke(new Action(() => Get<Button>(Window, button).PerformClick()));
        }

        /// <summary>Calls DialerCore's handler of the engine's event, as the interop's event provider does.</summary>
        public void Fire(int code, string msg)
        {
            typeof(DialerCore).GetMethod("FireDailFacadEvtEventHandler", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Core, new object[] { code, msg });
        }

        public static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(done());
        }

        public void WaitStatus(string status)
        {
            WaitFor(() => Status == status);
        }

        /// <summary>Closes the message box that is shown next and returns its text.</summary>
        public static string CloseMessageBox()
        {
            Form box = null;
            WaitFor(() => (box = FindMessageBox()) != null);
            string text = Get<string>(box, "msgbox_text");
            Close(box);
            return text;
        }

        /// <summary>
        /// Closes a message box and waits until its modal loop has ended: what is posted to the window
        /// before then runs inside that loop.
        /// </summary>
        static void Close(Form box)
        {
            box.Invoke(new Action(box.Close));
            WaitFor(() => !box.Modal);
        }

        static Form FindMessageBox()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            // a message box that a failed test left open would hold the session, and every one after it
            for (Form box = FindMessageBox(); box != null; box = FindMessageBox())
            {
                Close(box);
            }
            if (!Ended.WaitOne(0) && !Window.IsDisposed)
            {
                Window.BeginInvoke(new Action(Core.ExitSystem));
            }
            Assert.True(Ended.WaitOne(10000));
        }
    }
}
