/*
 * Wraps one serial-attached instrument. It holds the instrument's connection identity, its
 * per-instrument export options and a report object, and exposes those options as property-grid
 * properties. Connect checks access for the unit's product code and serial before it opens the
 * serial port. Worker is then called again and again to drain incoming lines into the report and,
 * once the report is complete, to run each enabled save, export and print action. One state field
 * is written by Connect, Disconnect and Worker and read by the status text, image index and colour
 * methods, so the display follows what Worker is doing.
 */
namespace PVCWinApp
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;

    using PVCCommsClassLibrary;
    using PVCReportClassLibrary;
    using PVCSettingsClassLibrary;
    using PVCDongleClassLibrary;

    public class ClassPVCInstrument
    {
        /// <summary>
        /// States the instrument moves through, each mapped by Status, StatusToImageIndex and
        /// StatusToActivityColour. Worker sets the states from saving to printing while the
        /// matching action for a completed report runs. A graph-only EMF export also runs under
        /// exporting_emf.
        /// </summary>
        public enum instrumentactivestates
        {
            Loaded,
            Found,
            RequiresDongle,
            Connected,
            Collecting,
            saving,
            exporting_csv,
            exporting_tsv,
            exporting_emf,
            exporting_emfgraph,
            exporting_rtf,
            exporting_xls,
            printing
        }

        /// <summary>
        /// Per-instrument options: which actions run when a report completes, their directories,
        /// the file root, and the title and description. The whole object can be replaced through
        /// AllOptions.
        /// </summary>
        private ClassPVCInstrumentParameters mInstrumentOptions;

        /// <summary>
        /// Connection identity of the unit. Its code and serial feed the access check in Connect,
        /// and Serial, ProductCode and UniqueID read through it.
        /// </summary>
        private ClassPVCConnection mUnit;
        private ClassPVCSerialComms mPort;

        /// <summary>
        /// Current activity. It starts at Loaded and is read by the status members, so the user
        /// interface reflects the last value written here.
        /// </summary>
        private instrumentactivestates mState;

        /// <summary>
        /// Report assembled from serial lines. It is created and reset in the constructor, and
        /// every other member uses it without a null check.
        /// </summary>
        private ClassPVCReport mReport = null;
        /// <summary>
        /// Set to true by Worker when a complete report is processed. This class never sets it back
        /// to false, so it stays true for every later report.
        /// </summary>
        public bool ReportGot = false;

        /// <summary>
        /// Passes straight through to the report's own display, without checking ReportGot or
        /// whether the report is complete.
        /// </summary>
        public void ReportDisplay()
        {
            mReport.DisplayReport();
        }

        /// <summary>
        /// Builds an instrument in the Loaded state. The same instid goes to both the connection
        /// and the options object so both refer to one unit. The port object is created here but is
        /// only opened by Connect.
        /// </summary>
        public ClassPVCInstrument(string instid)
        {
            mState = instrumentactivestates.Loaded;

            mUnit = new ClassPVCConnection();
            mUnit.UniqueID = instid;

            mInstrumentOptions = new ClassPVCInstrumentParameters();
            mInstrumentOptions.UniqueID = instid;

            mPort = new ClassPVCSerialComms(true);

            mReport = new ClassPVCReport();
            mReport.Reset();
        }

        /// <summary>
        /// Hidden from the property grid. Setting it replaces the whole options object and pushes
        /// the new ActionDisplay into the report, so the report's view matches the new options at
        /// once.
        /// </summary>
        [Browsable(false)]
        public ClassPVCInstrumentParameters AllOptions
        {
            get { return mInstrumentOptions; }
            set
            {
                mInstrumentOptions = value;
                mReport.DisplayView = mInstrumentOptions.ActionDisplay;
            }
        }

        /// <summary>
        /// Maps the state to an image index: 0 while not connected (Loaded, Found, RequiresDongle),
        /// 1 when Connected and idle, and 2 during any report activity. A state outside these cases
        /// keeps the initial 0.
        /// </summary>
        public int StatusToImageIndex()
        {
            int res = 0;
            switch (mState)
            {
                case instrumentactivestates.Loaded:
                case instrumentactivestates.Found:
                case instrumentactivestates.RequiresDongle:
                    res = 0;
                    break;
                case instrumentactivestates.Connected:
                    res = 1;
                    break;
                case instrumentactivestates.Collecting:
                case instrumentactivestates.saving:
                case instrumentactivestates.exporting_csv:
                case instrumentactivestates.exporting_tsv:
                case instrumentactivestates.exporting_emf:
                case instrumentactivestates.exporting_emfgraph:
                case instrumentactivestates.exporting_rtf:
                case instrumentactivestates.exporting_xls:
                case instrumentactivestates.printing:
                    res = 2;
                    break;
            }
            return res;
        }
        
        /// <summary>
        /// Uses the same three-way grouping as StatusToImageIndex, returned as colours: Salmon,
        /// Orange and DarkSeaGreen. Salmon is also the fallback for any state outside the cases.
        /// </summary>
        public Color StatusToActivityColour()
        {
            Color res = Color.Salmon;
            switch (mState)
            {
                case instrumentactivestates.Loaded:
                case instrumentactivestates.Found:
                case instrumentactivestates.RequiresDongle:
                    res = Color.Salmon;
                    break;
                case instrumentactivestates.Connected:
                    res = Color.Orange;
                    break;
                case instrumentactivestates.Collecting:
                case instrumentactivestates.saving:
                case instrumentactivestates.exporting_csv:
                case instrumentactivestates.exporting_tsv:
                case instrumentactivestates.exporting_emf:
                case instrumentactivestates.exporting_emfgraph:
                case instrumentactivestates.exporting_rtf:
                case instrumentactivestates.exporting_xls:
                case instrumentactivestates.printing:
                    res = Color.DarkSeaGreen;
                    break;
            }
            return res;

        }

        /// <summary>
        /// The access check comes first and passes the unit's product code, its serial and the
        /// stored access code by reference. If access is allowed, the port is opened and the result
        /// is whatever Open reports. If access is refused, the state becomes RequiresDongle, the
        /// port is not touched and the method returns false. On success the state stays Found; the
        /// next Worker call that sees an open port moves it to Connected.
        /// </summary>
        public bool Connect(String portname)
        {
            bool res = false;

            // Set before the check so that an earlier RequiresDongle is cleared when access now
            // succeeds.
            mState = instrumentactivestates.Found;
            string ss = mInstrumentOptions.AccessCode;
            if (ClassPVCAccess.IsAllowed(mUnit.code, mUnit.serial, ref ss))
            {
                // The stored code is overwritten only with a non-empty value, so a null or empty
                // result keeps the earlier code for later connects.
                if ((ss != null) && (ss.Length > 0))
                {
                    mInstrumentOptions.AccessCode = ss;
                }
                res = mPort.Open(portname);
            }
            else
            {
                mState = instrumentactivestates.RequiresDongle;
            }
            return res;
        }

        /// <summary>
        /// Reflects only whether the serial port is open, not the state field, so it can be true
        /// while the state is still Found.
        /// </summary>
        public bool IsConnected()
        {
            return mPort.IsOpen();
        }

        public String ConnectionPort()
        {
            return mPort.GetPortName();
        }

        /// <summary>
        /// Returns to Found rather than Loaded, so the instrument reads "Not connected". Worker's
        /// closed-port branch then leaves that state as it is.
        /// </summary>
        public void Disconnect()
        {
            mState = instrumentactivestates.Found;
            mPort.Close();
        }

        /// <summary>
        /// Each call drains every line the port has ready. Each line goes to LoadLine, and the
        /// actions run only when that line is accepted and the report then reports itself complete.
        /// The actions run in a fixed order: PVC save, CSV, TSV, EMF, RTF, Excel, then print. Each
        /// action has its own try, so a failure shows a message box and the remaining actions still
        /// run. After the loop, the port status decides the final state for this call.
        /// </summary>
        public void Worker()
        {
            // Holds the output path of the action being run. Each action assigns it again before
            // exporting.
            string lfile = "";
            try
            {
                while (mPort.InputAvailable())
                {
                    // Read input from serial port
                    string line = mPort.Read();

                    // Add to the report data
                    if (mReport.LoadLine(line))
                    {
                        // When LoadLine returns false for a line, the completeness check is
                        // skipped for that line and the loop moves on to the next one.
                        if (mReport.IsComplete())
                        {
                            // Add additional user solicited information
                            if ((mInstrumentOptions.Title != null) && (mInstrumentOptions.Title != String.Empty))
                            {
                                mReport.Title = mInstrumentOptions.Title;
                            }

                            if ((mInstrumentOptions.Description != null) && (mInstrumentOptions.Description != String.Empty))
                            {
                                mReport.Description = mInstrumentOptions.Description;
                            }

                            ReportGot = true;

                            // Derive basic filename template
                            string filedt = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                            // The timestamp is taken once per report, so every format of one
                            // report shares the same base name. For example, FileRoot "Lab" and
                            // ApplicationName "Test" give "Lab Test " followed by the date and an
                            // hour-minute-second time joined with hyphens. Using hyphens keeps
                            // colons, which Windows forbids in file names, out of the name. Each
                            // action then appends its own extension.
                            string finalfile = mInstrumentOptions.FileRoot + " " + mReport.ApplicationName + " " + filedt;

                            // Save native format if selected
                            if (mInstrumentOptions.ActionSave == ClassPVCInstrumentParameters.yesno.Yes)
                            {
                                try
                                {
                                    mState = instrumentactivestates.saving;
                                    // Creating a missing directory lets the first save into a new
                                    // folder succeed. DirectoryInfo.Create also creates any
                                    // missing parent folders.
                                    DirectoryInfo di = new DirectoryInfo(mInstrumentOptions.DirectSave);
                                    if (!di.Exists)
                                    {
                                        di.Create();
                                    }

                                    lfile = mInstrumentOptions.DirectSave + @"\" + finalfile + ".pvc";
                                    // The third Export argument is null here. Only the Excel
                                    // exports pass a template path.
                                    mReport.Export(expaction.save, lfile, null);
                                }
                                catch (Exception efail1)
                                {
                                    MessageBox.Show("Problem saving data to PVC file\r\n" + efail1.Message);
                                }
                            }

                            // Save csv format if selected
                            if (mInstrumentOptions.ActionCSV == ClassPVCInstrumentParameters.yesno.Yes)
                            {
                                try
                                {
                                    // The state changes before the directory step, so status
                                    // readers see which export is running even if it then fails.
                                    mState = instrumentactivestates.exporting_csv;
                                    DirectoryInfo di = new DirectoryInfo(mInstrumentOptions.DirectCSV);
                                    if (!di.Exists)
                                    {
                                        di.Create();
                                    }

                                    lfile = mInstrumentOptions.DirectCSV + @"\" + finalfile + ".csv";
                                    mReport.Export(expaction.expcsv, lfile, null);
                                }
                                catch (Exception efail1)
                                {
                                    MessageBox.Show("Problem saving data to CSV file\r\n" + efail1.Message);
                                }
                            }

                            // Save tsv format if selected
                            if (mInstrumentOptions.ActionTSV == ClassPVCInstrumentParameters.yesno.Yes)
                            {
                                try
                                {
                                    mState = instrumentactivestates.exporting_tsv;
                                    DirectoryInfo di = new DirectoryInfo(mInstrumentOptions.DirectTSV);
                                    if (!di.Exists)
                                    {
                                        di.Create();
                                    }

                                    // TSV output is written with a .txt extension, not .tsv.
                                    lfile = mInstrumentOptions.DirectTSV + @"\" + finalfile + ".txt";
                                    mReport.Export(expaction.exptsv, lfile, null);
                                }
                                catch (Exception efail1)
                                {
                                    MessageBox.Show("Problem saving data to CSV file\r\n" + efail1.Message);
                                }
                            }

                            // Save EMF format if selected
                            if ((mInstrumentOptions.ActionEMF == ClassPVCInstrumentParameters.EMFFormat.Complete) ||
                                (mInstrumentOptions.ActionEMF == ClassPVCInstrumentParameters.EMFFormat.Graph_only))
                            {
                                try
                                {
                                    mState = instrumentactivestates.exporting_emf;
                                    DirectoryInfo di = new DirectoryInfo(mInstrumentOptions.DirectEMF);
                                    if (!di.Exists)
                                    {
                                        di.Create();
                                    }

                                    lfile = mInstrumentOptions.DirectEMF + @"\" + finalfile + ".emf";
                                    if (mInstrumentOptions.ActionEMF == ClassPVCInstrumentParameters.EMFFormat.Complete)
                                    {
                                        mReport.Export(expaction.expemf, lfile, null);
                                    }
                                    else
                                    {
                                        mReport.Export(expaction.expemfgraph, lfile, null);
                                    }
                                }
                                catch (Exception efail1)
                                {
                                    MessageBox.Show("Problem saving data to EMF file\r\n" + efail1.Message);
                                }
                            }


                            // Save RTF format if selected
                            if (mInstrumentOptions.ActionRTF == ClassPVCInstrumentParameters.yesno.Yes)
                            {
                                try
                                {
                                    mState = instrumentactivestates.exporting_rtf;
                                    DirectoryInfo di = new DirectoryInfo(mInstrumentOptions.DirectRTF);
                                    if (!di.Exists)
                                    {
                                        di.Create();
                                    }

                                    lfile = mInstrumentOptions.DirectRTF + @"\" + finalfile + ".rtf";
                                    mReport.Export(expaction.exprtf, lfile, null);
                                }
                                catch (Exception efail1)
                                {
                                    MessageBox.Show("Problem saving data to RTF file\r\n" + efail1.Message);
                                }
                            }

                            // Save Excel format if selected
                            if (ClassPVCAppSettings.ExportExcel &&
                                ((mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Report) ||
                                (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Table) ||
                                (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Both)))
                            {
                                // Records which workbook was being written so the catch message
                                // can name it. It stays empty if the failure happens in the
                                // directory step.
                                string msg = "";
                                mState = instrumentactivestates.exporting_xls;
                                try
                                {
                                    DirectoryInfo di = new DirectoryInfo(mInstrumentOptions.DirectXLS);
                                    if (!di.Exists)
                                    {
                                        di.Create();
                                    }

                                    // With Both, the Report workbook is written first and then the
                                    // Table workbook, inside the same try. A failure in the Report
                                    // workbook therefore skips the Table workbook too.
                                    if ((mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Report) ||
                                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Both))
                                    {
                                        msg = "Report";

                                        lfile = mInstrumentOptions.DirectXLS + @"\" + finalfile + ".xls";
                                        // The template path is passed only when template use is
                                        // switched on. Otherwise null is passed, as for the other
                                        // formats.
                                        if (mInstrumentOptions.ExcelEnableXLT == ClassPVCInstrumentParameters.yesno.Yes)
                                        {
                                            mReport.Export(expaction.expxlsReport, lfile, mInstrumentOptions.ExcelFileXLT);
                                        }
                                        else
                                        {
                                            mReport.Export(expaction.expxlsReport, lfile, null);
                                        }
                                    }

                                    if ((mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Table) ||
                                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Both))
                                    {
                                        // The table workbook gets an "X" before the extension, so
                                        // with Both it does not overwrite the report workbook
                                        // written just before it under the same base name.
                                        msg = "Table";

                                        // Need to distinguish file name here!
                                        lfile = mInstrumentOptions.DirectXLS + @"\" + finalfile + "X.xls";
                                        if (mInstrumentOptions.ExcelEnableXLT == ClassPVCInstrumentParameters.yesno.Yes)
                                        {
                                            mReport.Export(expaction.expxlsTable, lfile, mInstrumentOptions.ExcelFileXLT);
                                        }
                                        else
                                        {
                                            mReport.Export(expaction.expxlsTable, lfile, null);
                                        }
                                    }
                                }
                                catch (Exception efail1)
                                {
                                    MessageBox.Show("Problem saving data to Excel (" + msg + ") file\r\n" + efail1.Message);
                                }
                            }
                            
                            // Generate print format if selected
                            if (mInstrumentOptions.ActionPrint == ClassPVCInstrumentParameters.yesno.Yes)
                            {
                                try
                                {
                                    mState = instrumentactivestates.printing;
                                    // Printing passes the application's configured printer where
                                    // the other actions pass a file path, so there is no directory
                                    // step.
                                    mReport.Export(expaction.print, ClassPVCAppSettings.AppPrinter, null);
                                }
                                catch (Exception efail1)
                                {
                                    MessageBox.Show("Problem printing data\r\n" + efail1.Message);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-action handlers, such as errors while reading
                // or loading a line. Draining stops for this call, but the status update below
                // still runs.
                MessageBox.Show("Worker thread failed\r\n" + ex.Message);
            }

            // Update port status
            if (mPort.Status != ClassPVCSerialComms.eComStates.ComClosed)
            {
                if (mState != instrumentactivestates.Connected)
                {
                    mState = instrumentactivestates.Connected;
                }
                else
                {
                    if (!ClassPVCSerialComms.IsPortListed(mPort.GetPortName()))
                    {
                        // Port closed by OS
                        mPort.Close();
                    }
                }
            }
            else
            {
                // With a closed port, the states Loaded, Found and RequiresDongle are kept, so
                // "Not connected" after Disconnect and "Requires access code" after a refused
                // access check stay visible. Any other state drops to Loaded.
                switch (mState)
                {
                    case instrumentactivestates.Loaded:
                    case instrumentactivestates.Found:
                    case instrumentactivestates.RequiresDongle:
                        break;

                    default:
                        mState = instrumentactivestates.Loaded;
                        break;
                }
                // No resetting from a dead port, let show the error status for a while!
            }
        }

        /// <summary>
        /// Shows FormPVCInstrument modally for this instrument, disposes it and returns its dialog
        /// result. OK is the starting value.
        /// </summary>
        public DialogResult Change()
        {
            DialogResult res = DialogResult.OK;

            Form f = new FormPVCInstrument(this);
            if (f != null)
            {
                res = f.ShowDialog();
                f.Dispose();
            }

            return res;
        }

        /// <summary>
        /// Text for each state. Both EMF states read "Exporting EMF", and any value outside the
        /// enumeration reads "Unknown".
        /// </summary>
        [Browsable(false)]
        public string Status
        {
            get
            {
                string res;
                switch (mState)
                {
                    case instrumentactivestates.Loaded:
                        res = "No connection";
                        break;
                    case instrumentactivestates.Found:
                        res = "Not connected";
                        break;
                    case instrumentactivestates.RequiresDongle:
                        res = "Requires access code";
                        break;
                    case instrumentactivestates.Connected:
                        res = "Connected";
                        break;
                    case instrumentactivestates.Collecting:
                        res = "Collecting";
                        break;
                    case instrumentactivestates.saving:
                        res = "Saving";
                        break;
                    case instrumentactivestates.exporting_csv:
                        res = "Exporting CSV";
                        break;
                    case instrumentactivestates.exporting_tsv:
                        res = "Exporting TSV";
                        break;
                    case instrumentactivestates.exporting_emf:
                        res = "Exporting EMF";
                        break;
                    case instrumentactivestates.exporting_emfgraph:
                        res = "Exporting EMF";
                        break;
                    case instrumentactivestates.exporting_rtf:
                        res = "Exporting RTF";
                        break;
                    case instrumentactivestates.exporting_xls:
                        res = "Exporting XLS";
                        break;
                    case instrumentactivestates.printing:
                        res = "Printing";
                        break;
                    default:
                        res = "Unknown";
                        break;
                }
                return res;
            }
        }

        /// <summary>
        /// Exposed as object and hidden from the grid. The setter casts, so a value of any other
        /// type throws InvalidCastException. A null passes the cast and is stored, and Serial,
        /// ProductCode, UniqueID and Connect all read through this field.
        /// </summary>
        [Browsable(false)]
        public object unitinfo
        {
            get
            {
                return mUnit;
            }
            set
            {
                mUnit = (ClassPVCConnection)value;
            }
        }

        /// <summary>
        /// Read-only view of the connection's serial. Connect uses the same value in its access
        /// check.
        /// </summary>
        [Browsable(false)]
        public string Serial
        {
            get { return mUnit.serial; }
        }

        [Browsable(false)]
        public string ProductCode
        {
            get { return mUnit.code; }
        }

        [Browsable(false)]
        public string UniqueID
        {
            get { return mUnit.UniqueID; }
        }

        /// <summary>
        /// Same pattern for every directory property. The getter returns an empty string while the
        /// format is switched off. The setter ignores empty strings and ignores any write while the
        /// format is off, so the format must be enabled before its directory can be changed. The
        /// Editor attribute gives the property grid UiDirectorySelect as the editor for the value.
        /// </summary>
        [Category("Data directories")]
        [Description("PVC format report save directory")]
        [Editor(typeof(UiDirectorySelect), typeof(UITypeEditor))]
        public string Directory_PVC_Data
        {
            get
            {
                return mInstrumentOptions.ActionSave == ClassPVCInstrumentParameters.yesno.Yes ? mInstrumentOptions.DirectSave : "";
            }
            set
            {
                if ((mInstrumentOptions.ActionSave == ClassPVCInstrumentParameters.yesno.Yes) && (value != String.Empty))
                {
                    mInstrumentOptions.DirectSave = value;
                }
            }
        }

        /// <summary>
        /// Tied to ActionCSV in the same way the PVC directory is tied to ActionSave.
        /// </summary>
        [Category("Data directories")]
        [Description("Comma separated variable format report save directory")]
        [Editor(typeof(UiDirectorySelect), typeof(UITypeEditor))]
        public string Directory_CSV_Data
        {
            get
            {
                return mInstrumentOptions.ActionCSV == ClassPVCInstrumentParameters.yesno.Yes ? mInstrumentOptions.DirectCSV : "";
            }
            set
            {
                if ((mInstrumentOptions.ActionCSV == ClassPVCInstrumentParameters.yesno.Yes) && (value != String.Empty))
                {
                    mInstrumentOptions.DirectCSV = value;
                }
            }
        }

        /// <summary>
        /// Tied to ActionTSV. Worker writes the .txt output here.
        /// </summary>
        [Category("Data directories")]
        [Description("Tab separated variable format report save directory")]
        [Editor(typeof(UiDirectorySelect), typeof(UITypeEditor))]
        public string Directory_TSV_Data
        {
            get
            {
                return mInstrumentOptions.ActionTSV == ClassPVCInstrumentParameters.yesno.Yes ? mInstrumentOptions.DirectTSV : "";
            }
            set
            {
                if ((mInstrumentOptions.ActionTSV == ClassPVCInstrumentParameters.yesno.Yes) && (value != String.Empty))
                {
                    mInstrumentOptions.DirectTSV = value;
                }
            }
        }

        /// <summary>
        /// Counts as enabled for either Complete or Graph_only, matching the condition Worker uses
        /// before writing an EMF file.
        /// </summary>
        [Category("Data directories")]
        [Description("Extensible meta format report save directory")]
        [Editor(typeof(UiDirectorySelect), typeof(UITypeEditor))]
        public string Directory_EMF_Data
        {
            get
            {
                return ((mInstrumentOptions.ActionEMF == ClassPVCInstrumentParameters.EMFFormat.Complete) ||
                    (mInstrumentOptions.ActionEMF == ClassPVCInstrumentParameters.EMFFormat.Graph_only)?
                    mInstrumentOptions.DirectEMF : "");
            }
            set
            {
                if (((mInstrumentOptions.ActionEMF == ClassPVCInstrumentParameters.EMFFormat.Complete) ||
                    (mInstrumentOptions.ActionEMF == ClassPVCInstrumentParameters.EMFFormat.Graph_only)) &&
                    (value != String.Empty))
                {
                    mInstrumentOptions.DirectEMF = value;
                }
            }
        }

        /// <summary>
        /// Tied to ActionRTF in the same way as the other single-switch formats.
        /// </summary>
        [Category("Data directories")]
        [Description("Rich text format report save directory")]
        [Editor(typeof(UiDirectorySelect), typeof(UITypeEditor))]
        public string Directory_RTF_Data
        {
            get
            {
                return mInstrumentOptions.ActionRTF == ClassPVCInstrumentParameters.yesno.Yes ? mInstrumentOptions.DirectRTF : "";
            }
            set
            {
                if ((mInstrumentOptions.ActionRTF == ClassPVCInstrumentParameters.yesno.Yes) && (value != String.Empty))
                {
                    mInstrumentOptions.DirectRTF = value;
                }
            }
        }

        /// <summary>
        /// Counts as enabled for Both, Report or Table. It reads ActionXLS directly rather than
        /// through Save_Report_To_Excel_File, so it is not gated by the application-wide
        /// ExportExcel setting.
        /// </summary>
        [Category("Data directories")]
        [Description("Excel spreadsheet format report save directory")]
        [Editor(typeof(UiDirectorySelect), typeof(UITypeEditor))]
        public string Directory_Excel_Data
        {
            get
            {
                return ((mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Both) ||
                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Report) ||
                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Table) ?
                    mInstrumentOptions.DirectXLS : "");
            }
            set
            {
                if (((mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Both) ||
                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Report) ||
                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Table)) &&
                    (value != String.Empty))
                {
                    mInstrumentOptions.DirectXLS = value;
                }
            }
        }

        /// <summary>
        /// The getter first copies the report's current view into the options, so a view changed on
        /// the report side is what the grid shows and what the options keep. When the report is
        /// complete, the getter writes that view back to the report. The setter's chained
        /// assignment updates the options and the report together.
        /// </summary>
        [Category("When report received")]
        [Description("Display report")]
        public ClassPVCInstrumentParameters.DisplayFormat Display_Report
        {
            get 
            {
                mInstrumentOptions.ActionDisplay = mReport.DisplayView;
                if (mReport.IsComplete ())
                {
                    mReport.DisplayView = mInstrumentOptions.ActionDisplay;
                }
                return mInstrumentOptions.ActionDisplay; 
            }
            set 
            { 
                mReport.DisplayView = mInstrumentOptions.ActionDisplay = value; 
            }
        }

        [Category("When report received")]
        [Description("Print report")]
        public ClassPVCInstrumentParameters.yesno Print_Report
        {
            // Worker reads ActionPrint when a report completes and, if it is Yes, sends the report
            // to the application printer.
            get { return mInstrumentOptions.ActionPrint; }
            set { mInstrumentOptions.ActionPrint = value; }
        }

        [Category("When report received")]
        [Description("Save report in PVC format")]
        public ClassPVCInstrumentParameters.yesno Save_Report
        {
            get { return mInstrumentOptions.ActionSave; }
            set { mInstrumentOptions.ActionSave = value; }
        }

        [Category("When report received")]
        [Description("Save report in CSV format")]
        public ClassPVCInstrumentParameters.yesno Save_Report_To_CSV_File
        {
            get { return mInstrumentOptions.ActionCSV; }
            set { mInstrumentOptions.ActionCSV = value; }
        }

        [Category("When report received")]
        [Description("Save report in TSV format")]
        public ClassPVCInstrumentParameters.yesno Save_Report_To_TSV_File
        {
            get { return mInstrumentOptions.ActionTSV; }
            set { mInstrumentOptions.ActionTSV = value; }
        }

        [Category("When report received")]
        [Description("Save report in EMF format")]
        public ClassPVCInstrumentParameters.EMFFormat Save_Report_To_EMF_File
        {
            get { return mInstrumentOptions.ActionEMF; }
            set { mInstrumentOptions.ActionEMF = value; }
        }

        [Category("When report received")]
        [Description("Save report in RTF format")]
        public ClassPVCInstrumentParameters.yesno Save_Report_To_RTF_File
        {
            get { return mInstrumentOptions.ActionRTF; }
            set { mInstrumentOptions.ActionRTF = value; }
        }

        /// <summary>
        /// Gated by the application-wide ExportExcel setting. While that is off, the getter reads
        /// No and the setter ignores writes, leaving the stored ActionXLS unchanged.
        /// </summary>
        [Category("When report received")]
        [Description("Save report in XLS format")]
        public ClassPVCInstrumentParameters.excelFormat Save_Report_To_Excel_File
        {
            get { return ClassPVCAppSettings.ExportExcel ? mInstrumentOptions.ActionXLS : ClassPVCInstrumentParameters.excelFormat.No; }
            set { if (ClassPVCAppSettings.ExportExcel) mInstrumentOptions.ActionXLS = value; }
        }

        /// <summary>
        /// Template use can be seen and edited only while an Excel format is chosen. Otherwise the
        /// getter reads No and writes are ignored, keeping the stored value. Worker reads
        /// ExcelEnableXLT directly, not through this property.
        /// </summary>
        [Category("Excel export templates")]
        [Description("Enable use of Excel template")]
        public ClassPVCInstrumentParameters.yesno Excel_Use_Template
        {
            get
            {
                return ((Save_Report_To_Excel_File == ClassPVCInstrumentParameters.excelFormat.Both) ||
                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Report) ||
                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Table) ?
                    mInstrumentOptions.ExcelEnableXLT : ClassPVCInstrumentParameters.yesno.No);
            }
            set
            {
                if ((Save_Report_To_Excel_File == ClassPVCInstrumentParameters.excelFormat.Both) ||
                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Report) ||
                    (mInstrumentOptions.ActionXLS == ClassPVCInstrumentParameters.excelFormat.Table))
                {
                    mInstrumentOptions.ExcelEnableXLT = value;
                }
            }
        }

        /// <summary>
        /// Depends on Excel_Use_Template: the path reads empty and writes are ignored unless
        /// template use is Yes. Empty strings are also ignored. Worker passes this path to both
        /// Excel exports when templates are enabled.
        /// </summary>
        [Category("Excel export templates")]
        [Description("Excel template to use")]
        [Editor(typeof(UiFileSelect), typeof(UITypeEditor))]
        public string Excel_Template
        {
            get
            {
                return Excel_Use_Template == ClassPVCInstrumentParameters.yesno.Yes ? mInstrumentOptions.ExcelFileXLT : "";
            }
            set
            {
                if ((Excel_Use_Template == ClassPVCInstrumentParameters.yesno.Yes) && (value != String.Empty))
                {
                    mInstrumentOptions.ExcelFileXLT = value;
                }
            }
        }

        /// <summary>
        /// First part of the base file name that Worker builds for every output, followed by the
        /// report's application name and the timestamp.
        /// </summary>
        [Category("Report related properties")]
        [Description("Root name used to create report filenames")]
        public string Root_File_Name
        {
            get { return mInstrumentOptions.FileRoot; }
            set { mInstrumentOptions.FileRoot = value; }
        }

        /// <summary>
        /// Copied into a completed report only when it is non-empty.
        /// </summary>
        [Category("Report related properties")]
        [Description("Title added to report data")]
        public string Report_Title
        {
            get { return mInstrumentOptions.Title; }
            set { mInstrumentOptions.Title = value; }
        }

        [Category("Report related properties")]
        [Description("Description added to report data")]
        public string Report_Description
        {
            // Copied into a completed report only when it is non-empty, like the title.
            get { return mInstrumentOptions.Description; }
            set { mInstrumentOptions.Description = value; }
        }
    }
}
