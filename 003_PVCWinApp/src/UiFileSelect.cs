/*
 * File picker for a PropertyGrid string property. EditValue opens a file dialog on the current
 * file, or on ClassPVCAppSettings.xltemplatedefdir when there is none. It returns the chosen file,
 * or the old value on cancel.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using PVCSettingsClassLibrary;

namespace PVCWinApp
{
    class UiFileSelect : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return (UITypeEditorEditStyle.Modal);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string currentFile = value as string;

            // An empty string is returned without a dialog, so the empty check below only catches
            // null.
            if (currentFile != "")
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();

                if ((currentFile != string.Empty) && (currentFile != null))
                {
                    openFileDialog.FileName = currentFile;
                }
                else
                {
                    openFileDialog.InitialDirectory = ClassPVCAppSettings.xltemplatedefdir;
                }
                openFileDialog.RestoreDirectory = true;
                DialogResult result = openFileDialog.ShowDialog();

                if (result == DialogResult.OK)
                {
                    // An OK with no file name stores the text "Not defined" rather than an empty
                    // path.
                    if (openFileDialog.FileName != string.Empty)
                    {
                        currentFile = openFileDialog.FileName;
                    }
                    else
                    {
                        currentFile = "Not defined";
                    }
                }
            }
            return (currentFile);
        }
    }
}
