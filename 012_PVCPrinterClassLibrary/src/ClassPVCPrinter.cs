using System.Windows.Forms;

namespace PVCPrinterClassLibrary
{
    /// <summary>
    /// Lets the user choose the printer that reports go to.
    /// </summary>
    public class ClassPVCPrinter
    {
        private PrintDialog mDialog = new PrintDialog();

        /// <summary>
        /// Shows the printer dialog; true when the user pressed OK.
        /// </summary>
        public bool Change()
        {
            return mDialog.ShowDialog() == DialogResult.OK;
        }

        public string GetName()
        {
            return mDialog.PrinterSettings.PrinterName;
        }
    }
}
