using System;
using System.IO;
using System.Windows.Forms;

namespace PVCWinApp
{
    /// <summary>
    /// Runs the main form only in the first instance of the program; a later start while it runs
    /// ends at once. The first instance holds a lock on a file in the temporary folder.
    /// </summary>
    static class SingleApplicationInstance
    {
        public static void Run(Form form)
        {
            FileStream lockfile = new FileStream(Path.Combine(Path.GetTempPath(), "PVCWinApp.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                lockfile.Lock(0, 1);
            }
            catch (IOException)
            {
                // Another instance is running.
                lockfile.Close();
                return;
            }
            Application.Run(form);
            lockfile.Close();
        }
    }
}
