/*
 * Folder picker for a PropertyGrid string property. The grid shows a modal button, and EditValue
 * opens a folder browser at the current value. It returns the chosen path, or the old value on
 * cancel.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace PVCWinApp
{
    public class UiDirectorySelect : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return (UITypeEditorEditStyle.Modal);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string currentFolder  = value as string;

            // An empty string comes back unchanged without a dialog; a null or non-string value
            // still opens the browser.
            if (currentFolder  != string.Empty)
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

                folderBrowserDialog.SelectedPath = currentFolder;
                DialogResult result = folderBrowserDialog.ShowDialog();

                if (result == DialogResult.OK)
                {
                    currentFolder = folderBrowserDialog.SelectedPath;
                }
            }
            return (currentFolder);
        }
    }
}
