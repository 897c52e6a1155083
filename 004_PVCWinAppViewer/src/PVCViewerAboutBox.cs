/*
 * Builds a small fixed dialog in code, with no designer method: one label with the executing
 * assembly's name and version, and one OK button.
 */
using System.Reflection;
using System.Windows.Forms;

namespace PVCWinAppViewer
{
    /// <summary>
    /// About dialog: program name and version, taken from the assembly.
    /// </summary>
    public class PVCViewerAboutBox : Form
    {
        public PVCViewerAboutBox()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            Label labelProduct = new Label();
            Button btnOK = new Button();

            labelProduct.Location = new System.Drawing.Point(12, 12);
            labelProduct.Size = new System.Drawing.Size(260, 40);
            labelProduct.Text = name.Name + "\r\nVersion " + name.Version;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(199, 60);
            btnOK.Size = new System.Drawing.Size(73, 28);
            btnOK.Text = "OK";

            AcceptButton = btnOK;
            // With OK as both accept and cancel button, Enter and Escape both close the box with
            // DialogResult.OK.
            CancelButton = btnOK;
            ClientSize = new System.Drawing.Size(284, 100);
            Controls.Add(labelProduct);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // CenterParent takes effect when the box is opened with ShowDialog over an owner.
            StartPosition = FormStartPosition.CenterParent;
            Text = "About " + name.Name;
        }
    }
}
