/*
 * Hosts a multi-document window that loads a PVC report file and hands it to one ClassPVCReport
 * object for display. A path comes from the first command-line argument or from the open-file
 * dialog, and both go through LoadUpReport. LoadUpReport picks a text encoding, resets the report,
 * loads the file and displays it only if the report is complete. The two encoding menu items are
 * kept as a checked pair, and LoadUpReport reads only the Auto item's state.
 */
using System;
using System.Windows.Forms;
using PVCSettingsClassLibrary;
using PVCReportClassLibrary;
using System.IO;


namespace PVCWinAppViewer
{
   public class FormPVCViewer : Form
   {
      //------------------
      //DATA DECLARATIONS
      //------------------

      private const string formtitle = "PVC Report Viewer";
      private System.Windows.Forms.OpenFileDialog openPVCFileDialog;
      private System.Windows.Forms.ToolStrip toolStripViewer;
      private System.Windows.Forms.ToolStripButton toolStripButtonHelp;
      private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonLoad;
      private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEncodingAuto;
      private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEncodingDefault;
      /// <summary>
      /// Created once in the constructor and reused for every load, so each load must call Reset
      /// first to clear the old data.
      /// </summary>
      private ClassPVCReport mReport;

      //------------------
      //WINDOWS STUFF
      //------------------

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }

         base.Dispose(disposing);
      }


      //------------------
      //METHODS
      //------------------

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPVCViewer));
         this.openPVCFileDialog = new System.Windows.Forms.OpenFileDialog();

         this.toolStripViewer = new System.Windows.Forms.ToolStrip();
         this.toolStripSplitButtonLoad = new System.Windows.Forms.ToolStripSplitButton();

         this.toolStripMenuItemEncodingAuto = new System.Windows.Forms.ToolStripMenuItem();
         this.toolStripMenuItemEncodingDefault = new System.Windows.Forms.ToolStripMenuItem();
         this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
         this.toolStripViewer.SuspendLayout();
         this.SuspendLayout();

         //
         // openPVCFileDialog
         //

         this.openPVCFileDialog.DefaultExt = "pvc";
         this.openPVCFileDialog.Filter = "PVC files|*.pvc";
         this.openPVCFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openPVCFileDialog_FileOk);

         //
         // toolStripViewer
         //
         
         this.toolStripViewer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] 
            { this.toolStripSplitButtonLoad, this.toolStripButtonHelp });

         this.toolStripViewer.Location = new System.Drawing.Point(0, 0);
         this.toolStripViewer.Name = "toolStripViewer";
         this.toolStripViewer.Size = new System.Drawing.Size(692, 25);
         this.toolStripViewer.TabIndex = 1;

         //
         // toolStripSplitButtonLoad
         //
         this.toolStripSplitButtonLoad.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] 
            { this.toolStripMenuItemEncodingAuto, this.toolStripMenuItemEncodingDefault });
         this.toolStripSplitButtonLoad.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButtonLoad.Image")));
         this.toolStripSplitButtonLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
         this.toolStripSplitButtonLoad.Name = "toolStripSplitButtonLoad";
         this.toolStripSplitButtonLoad.Size = new System.Drawing.Size(91, 22);
         this.toolStripSplitButtonLoad.Text = "Load file...";
         this.toolStripSplitButtonLoad.ToolTipText = "Load PVC file";
         this.toolStripSplitButtonLoad.ButtonClick += new System.EventHandler(this.toolStripSplitButtonLoad_ButtonClick);

         //
         // toolStripMenuItemEncodingAuto
         //
         this.toolStripMenuItemEncodingAuto.AutoToolTip = true;
         this.toolStripMenuItemEncodingAuto.Checked = true;
         this.toolStripMenuItemEncodingAuto.CheckState = System.Windows.Forms.CheckState.Checked;
         this.toolStripMenuItemEncodingAuto.Name = "toolStripMenuItemEncodingAuto";
         this.toolStripMenuItemEncodingAuto.Size = new System.Drawing.Size(179, 22);
         this.toolStripMenuItemEncodingAuto.Text = "Encoding -AutoDetect";
         this.toolStripMenuItemEncodingAuto.ToolTipText = "Select for new files or files from SD card";
         this.toolStripMenuItemEncodingAuto.Click += new System.EventHandler(this.toolStripMenuItemEncodingAuto_Click);
         //
         // toolStripMenuItemEncodingDefault
         //
         this.toolStripMenuItemEncodingDefault.AutoToolTip = true;
         this.toolStripMenuItemEncodingDefault.Name = "toolStripMenuItemEncodingDefault";
         this.toolStripMenuItemEncodingDefault.Size = new System.Drawing.Size(179, 22);
         this.toolStripMenuItemEncodingDefault.Text = "Encoding -Default";
         this.toolStripMenuItemEncodingDefault.ToolTipText = "Use for older files that do not display properly";
         this.toolStripMenuItemEncodingDefault.Click += new System.EventHandler(this.toolStripMenuItemEncodingDefault_Click);


         //
         // toolStripButtonHelp
         //
         this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         this.toolStripButtonHelp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonHelp.Image")));
         this.toolStripButtonHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
         this.toolStripButtonHelp.Name = "toolStripButtonHelp";
         this.toolStripButtonHelp.Size = new System.Drawing.Size(23, 22);
         this.toolStripButtonHelp.Text = "Help";
         this.toolStripButtonHelp.ToolTipText = "Help about";
         this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);

         //
         // Form*
         //
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(692, 546);
         this.Controls.Add(this.toolStripViewer);
         this.HelpButton = true;
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.IsMdiContainer = true;
         this.Name = "FormPVCViewer";

         this.toolStripViewer.ResumeLayout(false);
         this.toolStripViewer.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.ComponentModel.IContainer components = null;

      //***************************************
      //  METHODS - constructor
      //***************************************

      public FormPVCViewer(string[] args)
      {

         InitializeComponent();
         this.Text = formtitle;

         openPVCFileDialog.InitialDirectory = ClassPVCAppSettings.datadefdir;
         ClassPVCAppSettings.ExportExcel = PVCExcelClassLibrary.ClassPVCExcel.ExcelFound;

         mReport = new ClassPVCReport();
         // The report is attached to this form before any load, so a file named on the command
         // line can be shown inside it.
         mReport.DisplayAsChild(this);

         // Only the first argument is used; any others are ignored.
         if (args != null && args.GetLength(0) >= 1)
         {
            LoadUpReport(args[0]);
         }
            
      }


      //***************************************
      // METHODS - instance
      //***************************************
      private void toolStripSplitButtonLoad_ButtonClick(object sender, EventArgs e)
      {
         // Clearing the name stops the previous file from being preselected in the dialog.
         openPVCFileDialog.FileName = "";
         DialogResult result = openPVCFileDialog.ShowDialog();
         if (result == DialogResult.OK) 
         { // Test result.
            LoadUpReport(openPVCFileDialog.FileName);
            // Set after loading, so the next dialog opens in the folder of the last chosen file.
            openPVCFileDialog.InitialDirectory = Path.GetDirectoryName(openPVCFileDialog.FileName);
         }
      }





      private void toolStripButtonHelp_Click(object sender, EventArgs e)
      {
         Form f = new PVCViewerAboutBox();
         if (f != null)
         {
            f.ShowDialog();
         }

      }
      private void openPVCFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
      {
         this.DialogResult = DialogResult.OK;
      }


      
      private void LoadUpReport(string pvcfile)
      {
         System.Text.Encoding encoding = System.Text.Encoding.UTF8;
         // The encoding stays UTF8 unless a usable $PSD header is found; this also holds when Auto
         // is unchecked.
         if (toolStripMenuItemEncodingAuto.Checked)
         {
            try
            {
                // Parse for DocumentData -> $PSD 4 .key .name .value .type .sd
               string[] lines = File.ReadAllLines(pvcfile, System.Text.Encoding.ASCII); //coding is irrelevant
               for (int f = 0; f < lines.Length; f++)
               {
                  string s = lines[f].Trim();
                  // Only the first line starting with $PSD is examined, because the break after
                  // this block ends the scan whether detection worked or not.
                  if (s.Length > 4 && s.StartsWith("$PSD"))
                  {
                     //walk the string looking for quotation marks
                     int index = -1;
                     int count = 0;
                     // Index starts at -1, so the first search covers the whole line; each later
                     // search covers only the text after the last quote found.
                     while ((index = s.IndexOf('"', index + 1, s.Length - index - 1)) >= 0)
                     {
                        count++;
                        if (count == 1)
                        {
                           //test if there is a 4 in the 2nd field
                           string num = s.Substring(4, index - 4);
                           // For the line $PSD 4 "k", the first quote is at 7, so num is " 4 ",
                           // which converts to 4. Text that is not a number throws, and the catch
                           // keeps UTF8.
                           if (Convert.ToInt16(num) != 4)
                              break;
                        }
                        if (count == 5)
                        {
                           //field 5 is the type -look for NLS keyword in the string
                           int index2 = s.IndexOf('"', index + 1, s.Length-index - 1);
                           // If the fifth quote is at 20 and the next one is at 26, this takes the
                           // five characters from 21. A missing closing quote makes index2 -1, so
                           // Substring throws.
                           string wkstr = s.Substring(index + 1, index2 - index - 1);
                           NLSClassLibrary.ClassNLS nls = new NLSClassLibrary.ClassNLS(wkstr);
                           encoding = System.Text.Encoding.GetEncoding(nls.codepage);
                           break;
                        }
                     }
                     break;
                  }
               }

            }
            catch(Exception ex)
            {
               // After the message, loading still goes ahead with whatever encoding was set.
               System.Windows.Forms.MessageBox.Show("File parsing error\r\n" + ex.Message);
            }
         }
         //otherwise maintain default encoding

         mReport.Reset();  //clear old data in report



         mReport.LoadFile(pvcfile, encoding);

         // If the report is incomplete, nothing is shown and the title keeps the previous file
         // name.
         if (mReport.EnsureComplete())
         {
            // A report that names no view is shown in the Complete view.
            if (mReport.DisplayView == ClassPVCInstrumentParameters.DisplayFormat.No)
            {
               mReport.DisplayView = ClassPVCInstrumentParameters.DisplayFormat.Complete;
            }
            mReport.DisplayReport();
            this.Text = formtitle + " - " + Path.GetFileNameWithoutExtension(pvcfile);
         }
      }

      private void toolStripMenuItemEncodingAuto_Click(object sender, EventArgs e)
      {
         // The checks are set by hand to keep exactly one item checked. The dialog then opens, so
         // the chosen encoding applies right away.
         this.toolStripMenuItemEncodingAuto.Checked = true;
         this.toolStripMenuItemEncodingDefault.Checked = false;
         this.toolStripSplitButtonLoad.PerformButtonClick();
      }

      private void toolStripMenuItemEncodingDefault_Click(object sender, EventArgs e)
      {
         this.toolStripMenuItemEncodingAuto.Checked = false;
         this.toolStripMenuItemEncodingDefault.Checked = true;
         this.toolStripSplitButtonLoad.PerformButtonClick();
      }
   }


}
