/*
 * Sets visual styles and the default text rendering, then runs the main form through
 * SingleApplicationInstance.
 */
using System;
using System.Windows.Forms;


namespace PVCWinApp
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SingleApplicationInstance.Run(new FormPVCWinApp());
        }
    }
}
