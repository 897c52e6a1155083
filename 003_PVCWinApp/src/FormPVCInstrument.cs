/*
 * A fixed-size dialog titled with the instrument's product name and serial, whose property grid is
 * bound to the instrument passed in. OK and Cancel close it only through their DialogResult
 * values.
 */
using System;
using System.Windows.Forms;

namespace PVCWinApp
{
    /// <summary>
    /// Settings of one instrument in a property grid; the grid edits the instrument itself, so
    /// the caller saves on OK and restores on Cancel.
    /// </summary>
    public class FormPVCInstrument : Form
    {
        private Button btnOK;
        private Button btnCancel;
        private PropertyGrid propertyGrid;

        public FormPVCInstrument(ClassPVCInstrument instrument)
        {
            InitializeComponent();
            // CodeToName is called statically, so the title needs no ClassProducts instance.
            this.Text = "Instrument Settings - " + ProductsClassLibrary.ClassProducts.CodeToName(instrument.ProductCode) + " " + instrument.Serial;
            propertyGrid.SelectedObject = instrument;
        }

        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.propertyGrid = new PropertyGrid();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(437, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(73, 36);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(437, 87);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 36);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Location = new System.Drawing.Point(15, 12);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(400, 440);
            this.propertyGrid.TabIndex = 2;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // FormPVCInstrument
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(522, 464);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPVCInstrument";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
