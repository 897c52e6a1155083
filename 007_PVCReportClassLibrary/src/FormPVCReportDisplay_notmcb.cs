/*
 * Designer-built layout of the report window: a tool strip holding First, Previous and Next (all
 * starting disabled), a two-item view combo, Save as, Export and Print, above a panel docked to
 * fill the rest. It also sets Tag to "false", which the closing handler reads, and wires the
 * click, paint, resize, key and closing handlers.
 */
namespace PVCReportClassLibrary
{
    partial class FormPVCReportDisplay
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Components added to the container are disposed only on an explicit Dispose, not when
            // the call comes from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPVCReportDisplay));
            this.ReportDisplayToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrevious = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripComboBoxView = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSaveAs = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
            this.panelDisplay = new System.Windows.Forms.Panel();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ReportDisplayToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReportDisplayToolStrip
            // 
            this.ReportDisplayToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFirst,
            this.toolStripButtonPrevious,
            this.toolStripButtonNext,
            this.toolStripSeparator1,
            this.toolStripComboBoxView,
            this.toolStripSeparator2,
            this.toolStripButtonSaveAs,
            this.toolStripButtonExport,
            this.toolStripButtonPrint});
            this.ReportDisplayToolStrip.Location = new System.Drawing.Point(0, 0);
            this.ReportDisplayToolStrip.Name = "ReportDisplayToolStrip";
            this.ReportDisplayToolStrip.Size = new System.Drawing.Size(672, 25);
            this.ReportDisplayToolStrip.TabIndex = 0;
            this.ReportDisplayToolStrip.Text = "toolStrip1";
            this.ReportDisplayToolStrip.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ReportDisplayToolStrip_KeyDown);
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.Enabled = false;
            this.toolStripButtonFirst.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonFirst.Image")));
            this.toolStripButtonFirst.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Size = new System.Drawing.Size(75, 22);
            this.toolStripButtonFirst.Text = "First page";
            this.toolStripButtonFirst.ToolTipText = "First page";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripButtonFirst_Click);
            // 
            // toolStripButtonPrevious
            // 
            this.toolStripButtonPrevious.Enabled = false;
            this.toolStripButtonPrevious.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonPrevious.Image")));
            this.toolStripButtonPrevious.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPrevious.Name = "toolStripButtonPrevious";
            this.toolStripButtonPrevious.Size = new System.Drawing.Size(95, 22);
            this.toolStripButtonPrevious.Text = "Previous page";
            this.toolStripButtonPrevious.ToolTipText = "Previous page";
            this.toolStripButtonPrevious.Click += new System.EventHandler(this.toolStripButtonPrevious_Click);
            // 
            // toolStripButtonNext
            // 
            this.toolStripButtonNext.Enabled = false;
            this.toolStripButtonNext.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNext.Image")));
            this.toolStripButtonNext.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.Size = new System.Drawing.Size(77, 22);
            this.toolStripButtonNext.Text = "Next page";
            this.toolStripButtonNext.ToolTipText = "Next page";
            this.toolStripButtonNext.Click += new System.EventHandler(this.toolStripButtonNext_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripComboBoxView
            // 
            this.toolStripComboBoxView.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.toolStripComboBoxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxView.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.toolStripComboBoxView.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripComboBoxView.Items.AddRange(new object[] {
            "Complete",
            "Graph"});
            this.toolStripComboBoxView.Name = "toolStripComboBoxView";
            this.toolStripComboBoxView.Size = new System.Drawing.Size(121, 25);
            this.toolStripComboBoxView.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxView_SelectedIndexChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonSaveAs
            // 
            this.toolStripButtonSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSaveAs.Image")));
            this.toolStripButtonSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSaveAs.Name = "toolStripButtonSaveAs";
            this.toolStripButtonSaveAs.Size = new System.Drawing.Size(77, 22);
            this.toolStripButtonSaveAs.Text = "Save as...";
            this.toolStripButtonSaveAs.ToolTipText = "Save report in PVC format";
            this.toolStripButtonSaveAs.Click += new System.EventHandler(this.toolStripButtonSaveAs_Click);
            // 
            // toolStripButtonExport
            // 
            this.toolStripButtonExport.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonExport.Image")));
            this.toolStripButtonExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonExport.Name = "toolStripButtonExport";
            this.toolStripButtonExport.Size = new System.Drawing.Size(71, 22);
            this.toolStripButtonExport.Text = "Export...";
            this.toolStripButtonExport.ToolTipText = "Export report";
            this.toolStripButtonExport.Click += new System.EventHandler(this.toolStripButtonExport_Click);
            // 
            // toolStripButtonPrint
            // 
            this.toolStripButtonPrint.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonPrint.Image")));
            this.toolStripButtonPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPrint.Name = "toolStripButtonPrint";
            this.toolStripButtonPrint.Size = new System.Drawing.Size(61, 22);
            this.toolStripButtonPrint.Text = "Print...";
            this.toolStripButtonPrint.ToolTipText = "Print...";
            this.toolStripButtonPrint.Click += new System.EventHandler(this.toolStripButtonPrint_Click);
            // 
            // panelDisplay
            // 
            this.panelDisplay.AutoSize = true;
            this.panelDisplay.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelDisplay.BackColor = System.Drawing.SystemColors.Window;
            this.panelDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDisplay.Location = new System.Drawing.Point(0, 25);
            this.panelDisplay.Name = "panelDisplay";
            this.panelDisplay.Size = new System.Drawing.Size(672, 501);
            this.panelDisplay.TabIndex = 1;
            this.panelDisplay.Paint += new System.Windows.Forms.PaintEventHandler(this.panelDisplay_Paint);
            this.panelDisplay.Resize += new System.EventHandler(this.panelDisplay_Resize);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Excel Template file? (*.xlt;*.xltx)|*.xlt;*.xltx";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.Title = "Select Excel template file or Cancel";
            // 
            // FormPVCReportDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(672, 526);
            this.Controls.Add(this.panelDisplay);
            this.Controls.Add(this.ReportDisplayToolStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormPVCReportDisplay";
            this.Tag = "false";
            this.Text = "PVC Report display";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPVCReportDisplay_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormPVCReportDisplay_KeyDown);
            this.ReportDisplayToolStrip.ResumeLayout(false);
            this.ReportDisplayToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip ReportDisplayToolStrip;
        private System.Windows.Forms.ToolStripButton toolStripButtonFirst;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrevious;
        private System.Windows.Forms.ToolStripButton toolStripButtonNext;
        private System.Windows.Forms.Panel panelDisplay;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Its item order, Complete then Graph, fixes the index-to-view mapping used by
        /// toolStripComboBoxView_SelectedIndexChanged and the Style setter.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveAs;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripButton toolStripButtonExport;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrint;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
    }
}
