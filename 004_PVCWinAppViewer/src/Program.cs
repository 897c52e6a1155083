using System;
using System.Windows.Forms;

namespace PVCWinAppViewer
{
    static class Program
    {
        /// <summary>
        /// The first argument, if any, is the report file to open.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormPVCViewer(args));
        }
    }
}
