/*
 * Shows a report in a resizable window and lets the user page through it, change the view, save,
 * export and print. The window owns one ClassPVCReportData, which Display fills. Each draw,
 * whether from the panel's Paint event or a navigation action, takes a fresh Graphics on the
 * panel, has the report draw the current, first, next or previous page, and then sets the page
 * buttons from what the report says is left. Saving, exporting and printing all call the report's
 * Export, each with a different action.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using PVCSettingsClassLibrary;
using PVCPrinterClassLibrary;
using System.Diagnostics;

namespace PVCReportClassLibrary
{
    public partial class FormPVCReportDisplay : Form
    {
        ClassPVCReportData mReport;
        /// <summary>
        /// The current view. The combo box index is kept at this value minus one, and the value No
        /// hides the window instead of drawing.
        /// </summary>
        ClassPVCInstrumentParameters.DisplayFormat mView;
        //----------------------------------------------------------------------------
        public FormPVCReportDisplay()
        {
            InitializeComponent();
            // The wheel is handled on the tool strip, which DisplaySetPageButtonEnables gives
            // focus after each draw.
            ReportDisplayToolStrip.MouseWheel += new MouseEventHandler(ReportDisplayToolStrip_MouseWheel);

            mReport = new ClassPVCReportData();
            // Created here so that mReport is never null when Paint or a toolbar handler runs
            // before Display.
            mReport.Reset();
            
            openFileDialog.InitialDirectory = ClassPVCAppSettings.xltemplatedefdir;
            saveFileDialog.InitialDirectory = ClassPVCAppSettings.datadefdir;
        }
        //----------------------------------------------------------------------------
        private void ReportDisplayToolStrip_MouseWheel(Object sender, MouseEventArgs e)
        {
            // One wheel notch is a delta of 120. Rolling toward the user (negative) moves to the
            // next page and rolling away moves back, and a delta smaller than one notch divides to
            // 0 and does nothing. Paging happens only while the matching button is enabled, which
            // stops it going past either end.
            if ((e.Delta/120) < 0)
            {
                if (toolStripButtonNext.Enabled)
                {
                    DrawNextPage();
                }
            }
            else if ((e.Delta/120) > 0)
            {
                if (toolStripButtonPrevious.Enabled)
                {
                    DrawPreviousPage();
                }
            }
        }
        //----------------------------------------------------------------------------
        public ClassPVCInstrumentParameters.DisplayFormat Style
        {
            set
            {
                mView = value;
                // Setting SelectedIndex raises SelectedIndexChanged when the index changes, which
                // resets the report's page for the new view and repaints. The window is shown only
                // if the report is already complete.
                if (mView != ClassPVCInstrumentParameters.DisplayFormat.No)
                {
                    if (mReport.IsComplete())
                    {
                        Visible = true;
                    }
                    toolStripComboBoxView.SelectedIndex = (int)mView - 1;
                }
                else
                {
                    Hide();
                }
            }
            get
            {
                return (mView);
            }
        }
        //----------------------------------------------------------------------------
        public void Display(ClassPVCReportData.ReportData reportdata)
        {
            Hide();     /* very useful when display is already open */

            mReport.Fill(reportdata);
            // With view No the window stays hidden after the refill, but the data is still loaded,
            // so a later Style change can show it.
            if (mView != ClassPVCInstrumentParameters.DisplayFormat.No)
            {
                mReport.DisplayPageReset(mView);
                toolStripComboBoxView.SelectedIndex = (int)mView - 1;
                Visible = true;
                this.Invalidate();
            }
        }
        //----------------------------------------------------------------------------
        private expdraw DrawInfoGet()
        {
            PointF logOrigin = new PointF(0, 0);
            // The panel's full client size is passed as the drawing area, with the origin at its
            // top-left corner. The Graphics created here belongs to the caller, which disposes it
            // after drawing.
            expdraw exp_draw = new expdraw(panelDisplay.CreateGraphics(), ref logOrigin, 
                Convert.ToSingle(panelDisplay.Width), 
                Convert.ToSingle(panelDisplay.Height));
            // Clearing to the window colour wipes the previous page before the new one is drawn
            // over it.
            exp_draw.gdi.Clear(SystemColors.Window); 
            return (exp_draw);
        }
        //----------------------------------------------------------------------------
        private void DrawPage()
        {
            expdraw exp_draw = DrawInfoGet();
            mReport.DisplayPageCurrent(exp_draw, mView);
            exp_draw.gdi.Dispose();
            // The button states are updated after every draw because the report's page position
            // may have moved.
            DisplaySetPageButtonEnables();
        }
        //----------------------------------------------------------------------------
        private void DrawFirstPage()
        {
            expdraw exp_draw = DrawInfoGet();
            mReport.DisplayPageFirst(exp_draw, mView);
            exp_draw.gdi.Dispose();
            DisplaySetPageButtonEnables();
        }
        //----------------------------------------------------------------------------
        private void DrawNextPage()
        {
            expdraw exp_draw = DrawInfoGet();
            mReport.DisplayPageNext(exp_draw, mView);
            exp_draw.gdi.Dispose();
            DisplaySetPageButtonEnables();
        }
        //----------------------------------------------------------------------------
        private void DrawPreviousPage()
        {
            expdraw exp_draw = DrawInfoGet();
            mReport.DisplayPagePrevious(exp_draw, mView);
            exp_draw.gdi.Dispose();
            DisplaySetPageButtonEnables();
        }
        //----------------------------------------------------------------------------
        private void toolStripButtonFirst_Click(object sender, EventArgs e)
        {
            DrawFirstPage();
        }
        //----------------------------------------------------------------------------
        private void toolStripButtonPrevious_Click(object sender, EventArgs e)
        {
            DrawPreviousPage();
        }
        //----------------------------------------------------------------------------
        private void toolStripButtonNext_Click(object sender, EventArgs e)
        {
            DrawNextPage();
        }
        //----------------------------------------------------------------------------
        private void DisplaySetPageButtonEnables()
        {
            // First and Previous share one state, since both need an earlier page; with no pages
            // at all, every navigation button is disabled.
            if (mReport.DisplayHasPages())
            {
                if (mReport.DisplayHasPreviousPage())
                {
                    toolStripButtonFirst.Enabled = true;
                    toolStripButtonPrevious.Enabled = true;
                }
                else
                {
                    toolStripButtonFirst.Enabled = false;
                    toolStripButtonPrevious.Enabled = false;
                }
                if (mReport.DisplayHasNextPage())
                {
                    toolStripButtonNext.Enabled = true;
                }
                else
                {
                    toolStripButtonNext.Enabled = false;
                }
                // Focus returns to the tool strip so that PageUp, PageDown and the mouse wheel,
                // all handled there, keep working after a button click.
                ReportDisplayToolStrip.Focus();
            }
            else
            {
                toolStripButtonFirst.Enabled = false;
                toolStripButtonPrevious.Enabled = false;
                toolStripButtonNext.Enabled = false;
            }
            ReportDisplayToolStrip.Refresh();
        }
        //----------------------------------------------------------------------------
        private void toolStripComboBoxView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo items are Complete and Graph at indexes 0 and 1, so the view becomes 1 or
            // 2. The page is reset and the panel repainted even when the view has not changed.
            if ((int)mView != (toolStripComboBoxView.SelectedIndex + 1))
            {
                mView = (ClassPVCInstrumentParameters.DisplayFormat)(toolStripComboBoxView.SelectedIndex + 1);
            }
            mReport.DisplayPageReset(mView);
            panelDisplay.Refresh();
        }
        //----------------------------------------------------------------------------
        private void panelDisplay_Resize(object sender, EventArgs e)
        {
            // Repainting on resize redraws the page at the new panel size through the Paint
            // handler.
            panelDisplay.Refresh();
        }
        //----------------------------------------------------------------------------
        private void panelDisplay_Paint(object sender, PaintEventArgs e)
        {
            DrawPage();
        }
        //----------------------------------------------------------------------------
        private void toolStripButtonSaveAs_Click(object sender, EventArgs e)
        {
            // Set filter for file extension and default file extension 
            saveFileDialog.Filter = "PVC file (*.pvc)|*.pvc"
                                    ;
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.FileName = "";

            DialogResult result = saveFileDialog.ShowDialog();
            // Process save file dialog box results 
            if (result == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                // Saving passes no template; only the Excel exports below supply one.
                mReport.Export(expaction.save, saveFileDialog.FileName, null);
                // The folder just used becomes the starting folder for the next save.
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
                Cursor.Current = Cursors.Default;
            }
        }
        //----------------------------------------------------------------------------
        private void toolStripButtonExport_Click(object sender, EventArgs e)
        {
            if (ClassPVCAppSettings.ExportExcel)
            {
                saveFileDialog.Filter = "Comma seperated variable (*.csv)|*.csv"
                                + "|Tab seperated variable (*.txt)|*.txt"
                                + "|Extensible meta format (graph only)(*.emf)|*.emf"
                                + "|Extensible meta format (*.emf)|*.emf"
                                + "|Rich text format (*.rtf)|*.rtf"
                                + "|Excel Report (*.xls;*.xlsx)|*.xls;*.xlsx"
                                + "|Excel Table (*.xls;*.xlsx)|*.xls;*.xlsx"
                                ;
                // Filter indexes count from 1 in the order of the entries above: 1 csv, 2 tab
                // text, 3 graph-only metafile, 4 full metafile, 5 RTF, 6 Excel report, 7 Excel
                // table. The default is Excel table when Excel is offered and the full metafile
                // otherwise.
                saveFileDialog.FilterIndex = 7;
            }
            else
            {
                saveFileDialog.Filter = "Comma seperated variable (*.csv)|*.csv"
                                + "|Tab seperated variable (*.txt)|*.txt"
                                + "|Extensible meta format (graph only)(*.emf)|*.emf"
                                + "|Extensible meta format (*.emf)|*.emf"
                                + "|Rich text format (*.rtf)|*.rtf"
                                ;
                saveFileDialog.FilterIndex = 4;
            }
            saveFileDialog.FileName = "";

            DialogResult result = saveFileDialog.ShowDialog();
            // Process save file dialog box results 
            if (result == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                switch (saveFileDialog.FilterIndex)
                {
                    case 1:
                        mReport.Export(expaction.expcsv, saveFileDialog.FileName, null);
                        break;
                    case 2:
                        mReport.Export(expaction.exptsv, saveFileDialog.FileName, null);
                        break;
                    case 3:
                        mReport.Export(expaction.expemfgraph, saveFileDialog.FileName, null);
                        break;
                    case 4:
                        mReport.Export(expaction.expemf, saveFileDialog.FileName, null);
                        break;
                    case 5:
                        mReport.Export(expaction.exprtf, saveFileDialog.FileName, null);
                        break;
                    case 6:
                    case 7:
                        // The wait cursor is dropped while the template dialog is open. Cancelling
                        // that dialog leaves the template null, and the export still goes ahead.
                        Cursor.Current = Cursors.Default;
                        object templatefilename = null;
                        DialogResult fileresult = openFileDialog.ShowDialog();
                        if (fileresult == DialogResult.OK)
                        {
                            templatefilename = openFileDialog.FileName;
                            openFileDialog.InitialDirectory = Path.GetDirectoryName(openFileDialog.FileName);
                        }
                        if (saveFileDialog.FilterIndex == 6)
                        {
                            mReport.Export(expaction.expxlsReport, saveFileDialog.FileName, templatefilename);
                        }
                        else
                        {
                            mReport.Export(expaction.expxlsTable, saveFileDialog.FileName, templatefilename);
                        }
                        break;
                }
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
                Cursor.Current = Cursors.Default;
            }
        }
        //----------------------------------------------------------------------------
        private void toolStripButtonPrint_Click(object sender, EventArgs e)
        {
            ClassPVCPrinter ConfigPrinter = new ClassPVCPrinter();
            if (ConfigPrinter.Change())
            {
                // Printing passes the chosen printer's name where the other actions pass a file
                // name.
                mReport.Export(expaction.print, ConfigPrinter.GetName(), null);
            }
        }
        //----------------------------------------------------------------------------
        private void saveFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            // Marks this form's DialogResult as OK once the user accepts a file name in the save
            // dialog.
            DialogResult = DialogResult.OK;
        }
        //----------------------------------------------------------------------------
        private void FormPVCReportDisplay_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Can't close only hide
            if (Tag.ToString() == "false")
            {
                // With Tag set to "false", as the designer sets it, closing a visible window only
                // hides it and cancels the close, so the same form and its report can be shown
                // again. A hidden window, or any other Tag, closes normally.
                if (Visible)
                {
                    Visible = false;
                    e.Cancel = true;
                }
            }
        }
        //----------------------------------------------------------------------------
        private void FormPVCReportDisplay_KeyDown(Object sender, KeyEventArgs e)
        {
            // Keys.Next is PageDown and Keys.Prior is PageUp. The tool strip handler below does
            // the same, since key events go to the control that has focus.
            if (e.KeyCode == Keys.Next)
            {
                if (toolStripButtonNext.Enabled)
                {
                    DrawNextPage();
                }
            }
            else if (e.KeyCode == Keys.Prior)
            {
                if (toolStripButtonPrevious.Enabled)
                {
                    DrawPreviousPage();
                }
            }
        }
        //----------------------------------------------------------------------------
        private void ReportDisplayToolStrip_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Next)
            {
                if (toolStripButtonNext.Enabled)
                {
                    DrawNextPage();
                }
            }
            else if (e.KeyCode == Keys.Prior)
            {
                if (toolStripButtonPrevious.Enabled)
                {
                    DrawPreviousPage();
                }
            }
        }
   }
}
