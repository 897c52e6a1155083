/*
 * A modal code prompt whose label names the product and serial. Pressing OK or Enter copies the
 * text box into accesscode before the form closes.
 */
using System;
using System.Windows.Forms;

namespace PVCDongleClassLibrary
{
    /// <summary>
    /// Asks for the access code of a restricted instrument; accesscode holds what was typed once
    /// OK is pressed.
    /// </summary>
    public class FormPVCInstrumentAccess : Form
    {
        public string accesscode = "";

        private Label labelInstrument;
        private TextBox textBoxCode;
        private Button btnOK;
        private Button btnCancel;

        public FormPVCInstrumentAccess(string productName, string serial)
        {
            InitializeComponent();
            labelInstrument.Text = productName + "\r\nSerial: " + serial + "\r\n\r\nAccess code:";
        }

        private void InitializeComponent()
        {
            this.labelInstrument = new Label();
            this.textBoxCode = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // labelInstrument
            // 
            this.labelInstrument.Location = new System.Drawing.Point(12, 12);
            this.labelInstrument.Name = "labelInstrument";
            this.labelInstrument.Size = new System.Drawing.Size(250, 60);
            // 
            // textBoxCode
            // 
            this.textBoxCode.Location = new System.Drawing.Point(12, 78);
            this.textBoxCode.Name = "textBoxCode";
            this.textBoxCode.Size = new System.Drawing.Size(250, 20);
            this.textBoxCode.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(280, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(73, 36);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(280, 62);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 36);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // FormPVCInstrumentAccess
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(365, 112);
            this.Controls.Add(this.labelInstrument);
            this.Controls.Add(this.textBoxCode);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPVCInstrumentAccess";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Instrument access code";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            accesscode = textBoxCode.Text;
            // Setting DialogResult closes the modal form; Cancel closes without this copy, so
            // accesscode keeps its initial value.
            DialogResult = DialogResult.OK;
        }
    }
}
