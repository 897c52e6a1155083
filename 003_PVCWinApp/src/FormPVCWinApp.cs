/*
 * Keeps a list view in step with the instrument table. Each row is keyed by an instrument's
 * UniqueID, which SelectedInstrument reads back to find the instrument a command acts on. Search
 * asks the ports which units are attached, adds each one to the table and fills the last column,
 * and Connect needs the port that search recorded. A 200 ms timer runs every instrument's Worker,
 * shows any report that arrived and refreshes the rows, so status changes made outside the buttons
 * still appear. Closing stops the timer before disconnecting every instrument.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using PVCSettingsClassLibrary;
using PVCPrinterClassLibrary;
using ProductsClassLibrary;

namespace PVCWinApp
{
    /// <summary>
    /// Main window: the known instruments with their state, and the commands that search for,
    /// connect and set up instruments. A timer lets every instrument take in what its port
    /// received.
    /// </summary>
    public class FormPVCWinApp : Form
    {
        /// <summary>
        /// Instruments keyed by UniqueID, shared by the list view, the timer and every command.
        /// </summary>
        private ClassPVCInstrumentTable mTable;
        /// <summary>
        /// Holds what the last search found; GetAttachedPort returns null for an instrument it did
        /// not find.
        /// </summary>
        private ClassPVCPorts mPorts;
        private ClassProducts mProducts;

        private ToolStrip toolStripMain;
        private ToolStripButton toolStripButtonSearch;
        private ToolStripButton toolStripButtonConnect;
        private ToolStripButton toolStripButtonDisconnect;
        private ToolStripButton toolStripButtonShowReport;
        private ToolStripButton toolStripButtonSettings;
        private ToolStripButton toolStripButtonDelete;
        private ToolStripDropDownButton toolStripDropDownTools;
        private ToolStripMenuItem toolStripMenuItemSynch;
        private ToolStripMenuItem toolStripMenuItemAdvanced;
        private ToolStripMenuItem toolStripMenuItemPrinter;
        private ToolStripMenuItem toolStripMenuItemTray;
        private ListView listViewInstruments;
        private ColumnHeader columnName;
        private ColumnHeader columnSerial;
        private ColumnHeader columnStatus;
        private ColumnHeader columnFound;
        private ImageList imageListProducts;
        private ImageList imageListStatus;
        private NotifyIcon notifyIconTray;
        /// <summary>
        /// A Windows Forms timer, so Worker and RefreshList run on the UI thread between user
        /// actions.
        /// </summary>
        private Timer timerWorker;
        private System.ComponentModel.IContainer components;

        public FormPVCWinApp()
        {
            InitializeComponent();

            // Read once at start; a later change is not picked up while the program runs.
            ClassPVCAppSettings.ExportExcel = PVCExcelClassLibrary.ClassPVCExcel.ExcelFound;
            mTable = new ClassPVCInstrumentTable();
            mPorts = new ClassPVCPorts();
            mProducts = new ClassProducts();

            notifyIconTray.Icon = this.Icon;
            // The handler is already wired by InitializeComponent, so a stored true raises
            // CheckedChanged here and the setting is saved again.
            toolStripMenuItemTray.Checked = ClassPVCAppSettings.RunInTray;
            RefreshList();
            // Started last, so the first tick finds the table and the rows already built.
            timerWorker.Start();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStripMain = new ToolStrip();
            this.toolStripButtonSearch = new ToolStripButton();
            this.toolStripButtonConnect = new ToolStripButton();
            this.toolStripButtonDisconnect = new ToolStripButton();
            this.toolStripButtonShowReport = new ToolStripButton();
            this.toolStripButtonSettings = new ToolStripButton();
            this.toolStripButtonDelete = new ToolStripButton();
            this.toolStripDropDownTools = new ToolStripDropDownButton();
            this.toolStripMenuItemSynch = new ToolStripMenuItem();
            this.toolStripMenuItemAdvanced = new ToolStripMenuItem();
            this.toolStripMenuItemPrinter = new ToolStripMenuItem();
            this.toolStripMenuItemTray = new ToolStripMenuItem();
            this.listViewInstruments = new ListView();
            this.columnName = new ColumnHeader();
            this.columnSerial = new ColumnHeader();
            this.columnStatus = new ColumnHeader();
            this.columnFound = new ColumnHeader();
            this.imageListProducts = new ImageList(this.components);
            this.imageListStatus = new ImageList(this.components);
            this.notifyIconTray = new NotifyIcon(this.components);
            this.timerWorker = new Timer(this.components);
            this.toolStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMain
            // 
            this.toolStripMain.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonSearch,
            this.toolStripButtonConnect,
            this.toolStripButtonDisconnect,
            this.toolStripButtonShowReport,
            this.toolStripButtonSettings,
            this.toolStripButtonDelete,
            this.toolStripDropDownTools});
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripButtonSearch.Text = "Search";
            this.toolStripButtonSearch.Click += new EventHandler(this.toolStripButtonSearch_Click);
            this.toolStripButtonConnect.Text = "Connect";
            this.toolStripButtonConnect.Click += new EventHandler(this.toolStripButtonConnect_Click);
            this.toolStripButtonDisconnect.Text = "Disconnect";
            this.toolStripButtonDisconnect.Click += new EventHandler(this.toolStripButtonDisconnect_Click);
            this.toolStripButtonShowReport.Text = "Show report";
            this.toolStripButtonShowReport.Click += new EventHandler(this.toolStripButtonShowReport_Click);
            this.toolStripButtonSettings.Text = "Settings";
            this.toolStripButtonSettings.Click += new EventHandler(this.toolStripButtonSettings_Click);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new EventHandler(this.toolStripButtonDelete_Click);
            this.toolStripDropDownTools.Text = "Tools";
            this.toolStripDropDownTools.DropDownItems.AddRange(new ToolStripItem[] {
            this.toolStripMenuItemSynch,
            this.toolStripMenuItemAdvanced,
            this.toolStripMenuItemPrinter,
            this.toolStripMenuItemTray});
            this.toolStripMenuItemSynch.Text = "Synchronise clocks";
            this.toolStripMenuItemSynch.Click += new EventHandler(this.toolStripMenuItemSynch_Click);
            this.toolStripMenuItemAdvanced.Text = "Advanced connection settings...";
            this.toolStripMenuItemAdvanced.Click += new EventHandler(this.toolStripMenuItemAdvanced_Click);
            this.toolStripMenuItemPrinter.Text = "Printer...";
            this.toolStripMenuItemPrinter.Click += new EventHandler(this.toolStripMenuItemPrinter_Click);
            this.toolStripMenuItemTray.CheckOnClick = true;
            this.toolStripMenuItemTray.Text = "Run in tray";
            this.toolStripMenuItemTray.CheckedChanged += new EventHandler(this.toolStripMenuItemTray_CheckedChanged);
            // 
            // listViewInstruments
            // 
            this.listViewInstruments.Columns.AddRange(new ColumnHeader[] {
            this.columnName,
            this.columnSerial,
            this.columnStatus,
            this.columnFound});
            this.columnName.Text = "Instrument";
            this.columnName.Width = 220;
            this.columnSerial.Text = "Serial";
            this.columnSerial.Width = 120;
            this.columnStatus.Text = "Status";
            this.columnStatus.Width = 180;
            this.columnFound.Text = "Found by the last search";
            this.columnFound.Width = 400;
            this.listViewInstruments.Dock = DockStyle.Fill;
            this.listViewInstruments.FullRowSelect = true;
            this.listViewInstruments.HideSelection = false;
            this.listViewInstruments.MultiSelect = false;
            this.listViewInstruments.Name = "listViewInstruments";
            this.listViewInstruments.SmallImageList = this.imageListProducts;
            this.listViewInstruments.StateImageList = this.imageListStatus;
            this.listViewInstruments.View = View.Details;
            // 
            // imageListProducts, imageListStatus: the status list holds a picture for idle,
            // connected and active (StatusToImageIndex), blank placeholders.
            // 
            this.imageListProducts.ImageSize = new Size(32, 32);
            for (int i = 0; i < 3; i++)
            {
                this.imageListStatus.Images.Add(new Bitmap(16, 16));
            }
            // 
            // notifyIconTray
            // 
            this.notifyIconTray.Text = "PVC";
            this.notifyIconTray.DoubleClick += new EventHandler(this.notifyIconTray_DoubleClick);
            // 
            // timerWorker
            // 
            this.timerWorker.Interval = 200;
            this.timerWorker.Tick += new EventHandler(this.timerWorker_Tick);
            // 
            // FormPVCWinApp
            // 
            this.ClientSize = new Size(960, 320);
            this.Controls.Add(this.listViewInstruments);
            this.Controls.Add(this.toolStripMain);
            this.Name = "FormPVCWinApp";
            this.Text = "PVC";
            this.Shown += new EventHandler(this.FormPVCWinApp_Shown);
            this.Resize += new EventHandler(this.FormPVCWinApp_Resize);
            this.FormClosing += new FormClosingEventHandler(this.FormPVCWinApp_FormClosing);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// MultiSelect is off, so at most one row is selected, and its Name is the UniqueID set in
        /// RefreshList. The result is null when nothing is selected, which every command checks.
        /// </summary>
        private ClassPVCInstrument SelectedInstrument()
        {
            ClassPVCInstrument instrument = null;
            if (listViewInstruments.SelectedItems.Count > 0)
            {
                instrument = mTable.GetInstrument(listViewInstruments.SelectedItems[0].Name);
            }
            return instrument;
        }

        /// <summary>
        /// One row an instrument, keyed by its UniqueID; rows of deleted instruments go.
        /// </summary>
        private void RefreshList()
        {
            // The table's keys match the row names, so a row whose key is gone belongs to a
            // deleted instrument.
            Hashtable instruments = (Hashtable)mTable.GetCollection();
            foreach (ListViewItem item in listViewInstruments.Items)
            {
                if (!instruments.ContainsKey(item.Name))
                {
                    item.Remove();
                }
            }
            foreach (ClassPVCInstrument instrument in instruments.Values)
            {
                // The string indexer yields null when no row has that key, which marks a new
                // instrument.
                ListViewItem item = listViewInstruments.Items[instrument.UniqueID];
                if (item == null)
                {
                    // Each product code gets one image, added the first time that product appears;
                    // rows pass the code as their image key, so instruments of one product share
                    // it.
                    if (!imageListProducts.Images.ContainsKey(instrument.ProductCode))
                    {
                        imageListProducts.Images.Add(instrument.ProductCode, mProducts.CodeToImage(instrument.ProductCode));
                    }
                    item = listViewInstruments.Items.Add(instrument.UniqueID, ClassProducts.CodeToName(instrument.ProductCode), instrument.ProductCode);
                    // Sub-items 1 to 3 are serial, status and search info. The two empty ones must
                    // exist because the status code below and Search index SubItems[2] and [3].
                    item.SubItems.Add(instrument.Serial);
                    item.SubItems.Add("");
                    item.SubItems.Add("");
                    // Without this, the status cell's BackColor would be ignored in favour of the
                    // row style.
                    item.UseItemStyleForSubItems = false;
                }
                // Compared first so that the 200 ms timer only restyles rows whose status text
                // changed; a new row's blank cell takes the first non-empty status.
                if (item.SubItems[2].Text != instrument.Status)
                {
                    item.SubItems[2].Text = instrument.Status;
                    item.SubItems[2].BackColor = instrument.StatusToActivityColour();
                    item.StateImageIndex = instrument.StatusToImageIndex();
                }
            }
        }

        private void toolStripButtonSearch_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            mPorts.Search();
            // Clears the last column first, so instruments this search missed show nothing there.
            foreach (ListViewItem item in listViewInstruments.Items)
            {
                item.SubItems[3].Text = "";
            }
            foreach (DictionaryEntry entry in (Hashtable)mPorts.GetAttachedCollection())
            {
                ClassPVCConnection unit = (ClassPVCConnection)entry.Value;
                // The unit is added under its UniqueID before it is fetched; unitinfo then ties
                // the instrument to the connection record just found.
                mTable.Add(unit.UniqueID);
                ClassPVCInstrument instrument = mTable.GetInstrument(unit.UniqueID);
                instrument.unitinfo = unit;
                if (!instrument.IsConnected())
                {
                    // A found instrument that is not connected shows "Not connected".
                    instrument.Disconnect();
                }

                // Refreshed inside the loop so that this unit's row exists before its info is
                // written below; without it the key lookup would return null.
                RefreshList();
                string info = unit.portname + ", version " + unit.version;
                if (unit.ExtraInfoValid)
                {
                    // Substring(5) keeps the printer value's name from its sixth character onward.
                    info += ", configured: " + (unit.pvcconfigured ? "yes" : "no") + ", printer: " + unit.printer.ToString().Substring(5) + ", autoprint: " + (unit.autoprint ? "yes" : "no");
                }
                listViewInstruments.Items[unit.UniqueID].SubItems[3].Text = info;
            }
            // One save after all units, so newly found instruments are kept.
            mTable.Save();
            Cursor.Current = Cursors.Default;
        }

        private void toolStripButtonConnect_Click(object sender, EventArgs e)
        {
            ClassPVCInstrument instrument = SelectedInstrument();
            if (instrument != null)
            {
                // Null means the last search did not find this instrument, so Connect is not
                // tried.
                string port = mPorts.GetAttachedPort(instrument.UniqueID);
                if (port == null)
                {
                    MessageBox.Show("The instrument was not found by the last search");
                }
                else if (instrument.Connect(port))
                {
                    // Keeps an access code that the check has just accepted.
                    mTable.Save();
                }
                // Runs whether or not the connection succeeded, so the status cell shows the
                // outcome.
                RefreshList();
            }
        }

        private void toolStripButtonDisconnect_Click(object sender, EventArgs e)
        {
            ClassPVCInstrument instrument = SelectedInstrument();
            if (instrument != null)
            {
                instrument.Disconnect();
                // Shows the new status at once rather than at the next tick.
                RefreshList();
            }
        }

        private void toolStripButtonShowReport_Click(object sender, EventArgs e)
        {
            ClassPVCInstrument instrument = SelectedInstrument();
            if (instrument != null)
            {
                instrument.ReportDisplay();
            }
        }

        private void toolStripButtonSettings_Click(object sender, EventArgs e)
        {
            ClassPVCInstrument instrument = SelectedInstrument();
            if (instrument != null)
            {
                // The grid has already changed the instrument, so OK saves the table and anything
                // else has Restore revert this UniqueID. No refresh here; the next tick updates
                // the row.
                if (instrument.Change() == DialogResult.OK)
                {
                    mTable.Save();
                }
                else
                {
                    mTable.Restore(instrument.UniqueID);
                }
            }
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            ClassPVCInstrument instrument = SelectedInstrument();
            if (instrument != null)
            {
                // Disconnected while still in the table, then removed; RefreshList drops the row
                // because its key is no longer in the collection.
                instrument.Disconnect();
                mTable.Delete(instrument.UniqueID);
                RefreshList();
            }
        }

        private void toolStripMenuItemSynch_Click(object sender, EventArgs e)
        {
            mPorts.SynchTime();
        }

        private void toolStripMenuItemAdvanced_Click(object sender, EventArgs e)
        {
            Form f = FormPVCAdvancedConnectionSettings.GetForm();
            // GetForm may return null, in which case nothing is shown; settings are saved only on
            // OK.
            if ((f != null) && (f.ShowDialog() == DialogResult.OK))
            {
                ClassPVCAppSettings.Save();
            }
        }

        private void toolStripMenuItemPrinter_Click(object sender, EventArgs e)
        {
            // A new instance, and so a new dialog, on each use; the chosen name is stored only
            // when OK was pressed.
            ClassPVCPrinter printer = new ClassPVCPrinter();
            if (printer.Change())
            {
                ClassPVCAppSettings.AppPrinter = printer.GetName();
                ClassPVCAppSettings.Save();
            }
        }

        private void toolStripMenuItemTray_CheckedChanged(object sender, EventArgs e)
        {
            // CheckOnClick toggles Checked before this runs; the setting is saved on every change,
            // including the one made in the constructor.
            ClassPVCAppSettings.RunInTray = toolStripMenuItemTray.Checked;
            ClassPVCAppSettings.Save();
        }

        private void timerWorker_Tick(object sender, EventArgs e)
        {
            foreach (ClassPVCInstrument instrument in ((Hashtable)mTable.GetCollection()).Values)
            {
                instrument.Worker();
                if (instrument.ReportGot)
                {
                    // Cleared before ReportDisplay so that a report is shown once, not again on
                    // the next tick.
                    instrument.ReportGot = false;
                    instrument.ReportDisplay();
                }
            }
            // One refresh after all instruments have worked covers status changes made by Worker.
            RefreshList();
        }

        private void FormPVCWinApp_Shown(object sender, EventArgs e)
        {
            if (ClassPVCAppSettings.RunInTray)
            {
                // Done on Shown because a Hide in the constructor would be undone when
                // Application.Run makes the form visible.
                ToTray();
            }
        }

        /// <summary>
        /// While Run in tray is set, a minimised window goes to the tray icon.
        /// </summary>
        private void FormPVCWinApp_Resize(object sender, EventArgs e)
        {
            if ((WindowState == FormWindowState.Minimized) && ClassPVCAppSettings.RunInTray)
            {
                ToTray();
            }
        }

        private void ToTray()
        {
            // The icon is shown before the window hides, so the program stays reachable by
            // double-clicking it.
            notifyIconTray.Visible = true;
            Hide();
        }

        private void notifyIconTray_DoubleClick(object sender, EventArgs e)
        {
            Show();
            // Show alone would bring a minimised window back still minimised, so the state is
            // reset to Normal.
            WindowState = FormWindowState.Normal;
            notifyIconTray.Visible = false;
        }

        private void FormPVCWinApp_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopped first so that no tick runs Worker on instruments being disconnected.
            timerWorker.Stop();
            foreach (ClassPVCInstrument instrument in ((Hashtable)mTable.GetCollection()).Values)
            {
                instrument.Disconnect();
            }
            // Hidden so that the icon does not stay in the tray after the program ends.
            notifyIconTray.Visible = false;
        }
    }
}
