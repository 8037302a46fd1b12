/*
 * Builds the DialerCore and the main window and hands both to StartSystem, which runs until the
 * program exits.
 */
using System;

namespace ZaldeNia
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            DialerCore dialerCore = new DialerCore();
            Form_dialer mainWindow = new Form_dialer(dialerCore);
            dialerCore.StartSystem(mainWindow, 0);
        }
    }
}
