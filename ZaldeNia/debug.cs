/*
 * A bare form whose only setting is its title.
 */
using System;
using System.Windows.Forms;

namespace ZaldeNia
{
    public class debug : Form
    {
        public debug()
        {
            this.Text = "debug";
        }
    }
}
