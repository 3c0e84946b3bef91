using System;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.Sync
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Delay.Start();
            Application.Run(new MainForm());
        }
    }
}
