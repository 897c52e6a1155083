/*
 * Parses a line-based report description into a report definition, then renders that definition as
 * a saved file, CSV or TSV, a metafile, RTF, Excel, print output or paged screen output. LoadLine
 * does the parsing: each line's leading tag picks a branch, and a small state machine (none,
 * loading, table, graph, complete) decides which tags are accepted. TableStart, TableComplete,
 * GraphStart, GraphComplete and ReportComplete move between those states and append finished
 * tables and graphs to the item list. $X tags fill a separate spreadsheet cell list and are also
 * recorded so the save format can write them back. Export runs only once $PED, EnsureComplete or
 * Fill has marked the definition complete, and Copy and Fill pass a definition between instances
 * that then share its elements and spreadsheet lists.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using System.Globalization;

using DorteVex;

using PVCSettingsClassLibrary;
using PVCSVClassLibrary;
using PVCExcelClassLibrary;
using ZenlaVan;
using PVCPrinterClassLibrary;

namespace PVCReportClassLibrary
{
	/// <summary>
	/// Class to handle formatting and generating report data
	/// 
	/// Notes:-
	/// Supports header/footer of left, centre, right aligned text
	/// Gives title and description of report
    /// Can provide report data as an ordered list of text boxes
    /// Supports Plain text, Table, Graph for report items
    /// Can export report data to csv, tsv, excel
    /// Can export report to printer or draw to screen
    /// 
    /// Received report data format:-
	/// Line of $PHF text 1{"text 1"} text2{"text 2"} text3{"text 3"}
    /// Line of $PSD major minor "product" "name" "version" "serial number" "line length" *optional* "language"
	/// Line of $PTS "Date" "Time"
    /// Repeating following blocks as required. (within "" seperator may be char ',' as required)
    /// $PST ${"value1"}{"value2"}{"value3"} ... modifier string "Text description of report". Modifier 1 = B, 2 = I, 3 = U, 4 = BI, 5 = BU, 6 = IU, 7 = BIU
    /// $PCT ${"value1"}{"value2"}{"value3"} ... modifier string
    /// $PC ${"value1"}{"value2"}{"value3"} modifier string
    /// $PR *no more data* then next new row
    /// $PET
    /// $PAXscaleType "Title" tickGapSet high low "colour" showtick realTick realOrigin
    /// $PBR ${"leftColumn"}{"rightColumn"} then column data
    /// $PPT{"Line of text"}{"modifier"}
	/// $PPY{pvcfindArgs(0)->Data}{2* pvcfindArgs(0)->Gap}{pvcfindArgs(0)->dataSet colour}{point count} then up to 400 readings
	/// $PPX{Start 2*Time}{2*Gap}{pvcfindArgs(0)->dataSet colour}{point count} then up to 400 readings
    /// $PUR *next cell empty* *no more data* then next new row
	/// $PED
    /// </summary>
    public class ClassPVCReportData
    {

		/// <summary>
		/// Value type holding a whole report definition. Assigning it copies only the references,
		/// so two copies share the header, footer, item list, title and description objects until
		/// Reset or Fill gives one of them new ones.
		/// </summary>
		public struct ReportData
		{
		 public ClassPVCReportHeader mHeader;
 		 public ClassPVCReportFooter mFooter;
		 /// <summary>
		 /// Set from the clock when $PSD is read, in "dd MMMM yyyy" form, and replaced by the first
		 /// field of a later $PTS line.
		 /// </summary>
		 public string mDate;
		 public string mTime;
		 /// <summary>
		 /// Report elements in output order: tables, graphs, plain text and new-page markers. Each
		 /// element draws or writes itself through its own Export, and the exporters only walk this
		 /// list.
		 /// </summary>
		 public ArrayList  mItems;
         /// <summary>
         /// Looked up from mCode when $PSD is read, then used on the right of the footer and in the
         /// product and serial row of the text, RTF and Excel exports.
         /// </summary>
         public string mProduct;
         /// <summary>
         /// Second field of $PSD. A $PHF line replaces it with the header's left text when the
         /// product name contains it.
         /// </summary>
         public string mApplication;
		 public string mSerial;
         /// <summary>
         /// Third field of $PSD, which is also the key for the product lookup and the access check.
         /// </summary>
         public string mCode;
         /// <summary>
         /// First field of $PSD, converted to a short; a value that does not fit throws out of
         /// LoadLine.
         /// </summary>
         public short mFlags;
         /// <summary>
         /// Fifth field of $PSD, kept so that ExportSave can write it back.
         /// </summary>
         public short mLineLength;
         /// <summary>
         /// Optional sixth field of $PSD; it stays empty when the line has only five fields.
         /// </summary>
         public string mLanguage;

         public ClassPVCReportTitle mTitle;
         public ClassPVCReportDescription mDescription;
         /// <summary>
         /// Spreadsheet cells collected from $XC lines, plus the header and footer cells that $PED
         /// adds.
         /// </summary>
         public List<xlsCellData> xlsData;
         /// <summary>
         /// Width in spreadsheet cells that ExportExcelTable uses to merge title, description and
         /// long text cells; it starts at 1 and only grows while loading.
         /// </summary>
         public int xlsCellLength;
         /// <summary>
         /// $X lines in the order they were read, so ExportSave can write them back after the
         /// report items.
         /// </summary>
         public List<string> xCmd;

		 /// <summary>
		 /// Reset allocates any missing reference members and clears them in place, so the existing
		 /// objects are reused. The spreadsheet cell list, which Fill may share with another
		 /// report, is replaced by a new one instead. The footer centre defaults to "%P".
		 /// </summary>
		 public void Reset()
		 {
			 if(mHeader == null) {
				 mHeader = new ClassPVCReportHeader();
			 }
			 mHeader.Left = "";
			 mHeader.Centre = "";
			 mHeader.Right = "";

			 if(mFooter == null) {
				 mFooter = new ClassPVCReportFooter();
			 }
			 mFooter.Left = "";
			 mFooter.Centre = "%P";
			 mFooter.Right = "";

             if (mItems == null)
             {
                 mItems = new ArrayList();
             }
             mItems.Clear();

             mProduct = "";
             mApplication = "";
             mSerial = "";
             mCode = "";
             mFlags = 0;
             mLineLength  = 0;
             mLanguage  = "";

             if (mTitle == null)
             {
                 mTitle = new ClassPVCReportTitle();
             }
             mTitle.setting = "";

             if (mDescription == null)
             {
                 mDescription = new ClassPVCReportDescription();
             }
             mDescription.setting = "";

             xlsData = new List<xlsCellData>();
             xlsCellLength = 1;
         }

         /// <summary>
         /// Copies the text into this instance's own header, footer, title and description objects,
         /// so Reset must have allocated them first or the first assignment throws. Item references
         /// are appended to the existing list, so the element objects themselves are shared with
         /// data rather than duplicated.
         /// </summary>
         public void Fill(ReportData data)
		 {
			 // Fill
			 mHeader.Left = data.mHeader.Left;
			 mHeader.Centre = data.mHeader.Centre;
			 mHeader.Right = data.mHeader.Right;

			 mFooter.Left = data.mFooter.Left;
			 mFooter.Centre = data.mFooter.Centre;
			 mFooter.Right = data.mFooter.Right;

			 mDate= data.mDate;
			 mTime= data.mTime;
			
			 foreach(object o in data.mItems)
			 {
				 mItems.Add(o);
			 }

			 mProduct = data.mProduct;
			 mApplication = data.mApplication;
			 mSerial = data.mSerial;
             mCode = data.mCode;
             mFlags = data.mFlags;
             mLineLength = data.mLineLength;
             mLanguage = data.mLanguage;

             mTitle.setting = data.mTitle.setting;
             mDescription.setting = data.mDescription.setting;

             xlsCellLength = data.xlsCellLength;
             // The spreadsheet cell list and the $X commands are shared with the source rather
             // than copied.
             xlsData = data.xlsData;
             xCmd = data.xCmd;
		 }
    
     }

		/// <summary>
		/// Loader states. none means no $PSD line has been accepted, loading accepts top-level
		/// tags, table and graph accept only their own tags, and complete is set once by $PED.
		/// </summary>
		private enum ereportstates
		{
			none = 0,
			loading,
			table,
			graph,
			complete,
		}

		
		/// <summary>
		/// The definition being built by LoadLine or copied in by Fill; every export and display
		/// method reads only this.
		/// </summary>
		private ReportData mReportDefinition;

		/// <summary>
		/// Cell-width counter used while $XCD and $XPT lines are read; $PED copies it into the
		/// definition, and Fill takes it back from a copied one.
		/// </summary>
		private int xlsCellLength = 1;
        /// <summary>
        /// Row and column cursor for the next spreadsheet cell. $XBR, $XR and $XUR move to the next
        /// row's first column, and $XC moves one column right.
        /// </summary>
        private int xlsRowIndex = 0;
        private int xlsColIndex = 0;
        /// <summary>
        /// Spreadsheet cells read from $XC and $XPT lines, in arrival order; ExportExcelTable
        /// writes them at their row and column, offset by the rows used for the title and
        /// description.
        /// </summary>
        public List<xlsCellData> xlsTable = new List<xlsCellData>();
        /// <summary>
        /// Per-column cell formats from the most recent $XCD line, indexed by column; it is null
        /// until the first $XCD line.
        /// </summary>
        private xlsDataType[] xlsColumnFormat;
        /// <summary>
        /// Scratch cell that the $X branches fill before adding it to the lists.
        /// </summary>
        private xlsCellData cellData;
        /// <summary>
        /// Header and footer text from $XHF; $PED turns them into a Header cell at row 0 and a
        /// Footer cell at the last row.
        /// </summary>
        private string xlsHeader;
        private string xlsFooter;

		/// <summary>
		/// Table or graph currently being built. These are valid only while the state is table or
		/// graph, and mTable is also kept afterwards so that $PCT can continue it.
		/// </summary>
		private ClassPVCReportTable mTable;
		private ClassPVCReportGraph mGraph;
		/// <summary>
		/// Number of tables chained to the first one by $PCT or by plain text inside a table;
		/// TableComplete copies the latest column widths back to that many earlier tables.
		/// </summary>
		private int mRelatedTables;
		private ereportstates mState;
        /// <summary>
        /// The list that LoadLine appends $X lines to. Reset also hands the same list to the
        /// definition, so Copy passes on the recorded commands.
        /// </summary>
        private List<string> xCmd = new List<string>();

		/// <summary>
		/// Index of the next item to print. It lives across PrintPage calls, because each call
		/// prints one page and continues from where the last one stopped.
		/// </summary>
		private int mPrintItemIndex;

		/// <summary>
		/// Current screen page, counted from 0, and the index of the first item on each page found
		/// so far; DisplayPageReset seeds the list and DisplayPageCurrent extends it.
		/// </summary>
		private int mDisplayItemPageIndex;
		private ArrayList mDisplayItemFirstOnPage;

		/// <summary>
		/// Constructor
		/// </summary>
		public ClassPVCReportData()
		{
			// The struct starts with null members; Reset allocates the header, footer, items,
			// title and description before any property can read them.
			mReportDefinition = new ReportData();
			mDisplayItemFirstOnPage = new ArrayList();
			Reset();
		}

		/// <summary>
		/// Reset the report and prepare for load of new definition
		/// </summary>
		public void  Reset()
		{
			// The state returns to none, so nothing exports until a new $PSD is accepted and a
			// $PED completes the new report.
			mState = ereportstates.none;
			mReportDefinition.Reset();
			// A new report starts with no chained tables, so a leading $PCT is treated like $PST.
			mRelatedTables = 0;

            xlsHeader = "";
            xlsFooter = "";
            xlsRowIndex = 0;
            xlsColIndex = 0;
            xlsColumnFormat = null;
            xlsCellLength = 1;
            // A new list, as Fill may have shared the old one with another report.
            xlsTable = new List<xlsCellData>();

            // A new list, which the definition carries to a report filled from a copy.
            xCmd = new List<string>();
            mReportDefinition.xCmd = xCmd;
        }

		/// <summary>
		/// Returns the title of current report
		/// </summary>
		public string Title
		{
			get
			{
				// Reads through the title object, which Reset allocates, so the property works
				// straight after construction.
				return mReportDefinition.mTitle.setting;
			}
			set
			{
				mReportDefinition.mTitle.setting = value;
			}
		}

		/// <summary>
		/// Returns the description of current report
		/// </summary>
		public string Description
		{
			get
			{
				return mReportDefinition.mDescription.setting;
			}
            set
            {
                mReportDefinition.mDescription.setting = value;
            }
		}

		/// <summary>
		/// Returns the application of current report
		/// </summary>
		public string ApplicationName
		{
			get
			{
				return mReportDefinition.mApplication;
			}
		}

		/// <summary>
		/// Returns the language of current report
		/// </summary>
		public string Language
		{
			get
			{
				return mReportDefinition.mLanguage;
			}
		}

		/// <summary>
		/// Handle report export action
		/// </summary>
		/// <param name="action">Selects type of data export</param>
        /// <param name="destination">Filename or printer name to be used</param>
        /// <param name="extrainfo">a bit more info to supply task required</param>
        public bool Export(expaction action, string destination, object extrainfo)
        {
            // Returns false when the report is incomplete or the chosen exporter fails; each
            // exporter except print reports its exception in a message box instead of throwing.
            bool done = false;
            // Nothing is exported until $PED, EnsureComplete or Fill has set the complete state.
            if (IsComplete() == true)
            {
                switch (action)
                {
                    case expaction.save:
                        try 
                        { 
                            done = ExportSave(destination);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Problem saving data to PVC file\r\n" + ex.Message);
                        }
                        break;

                    case expaction.expcsv:
                        try
                        {
                            done = ExportSV(destination, action);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Problem saving data to CSV file\r\n" + ex.Message);
                        }
                        break;

                    case expaction.exptsv:
                        try
                        {
                            done = ExportSV(destination, action);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Problem saving data to TSV file\r\n" + ex.Message);
                        }
                        break;

                    case expaction.expemf:
                        try
                        {
                            done = ExportEMF(destination, action);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Problem saving data to EMF file\r\n" + ex.Message);
                        }
                        break;

                    case expaction.expemfgraph:
                        try
                        {
                            done = ExportEMF(destination, action);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Problem saving data to EMF graph file\r\n" + ex.Message);
                        }
                        break;

                    case expaction.exprtf:
                        try
                        {
                            done = ExportRTF(destination);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Problem saving data to RTF file\r\n" + ex.Message);
                        }
                        break;

                    case expaction.expxlsReport:
                    case expaction.expxlsTable:
                        // The thread culture is switched to en-US only while the Excel exporters
                        // run, and it is put back even after a caught exception, so number and
                        // date formatting there does not depend on the user's locale.
                        CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                        try 
                        {
                            if (action == expaction.expxlsReport)
                            {
                                // extrainfo must be the template file name as a string; any other
                                // type throws an invalid cast, which is caught and shown like any
                                // other Excel failure.
                                done = ExportExcel(destination, (string)extrainfo);
                            }
                            else
                            {
                                done = ExportExcelTable(destination, (string)extrainfo);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Excel not loaded on PC or Problem saving data to Excel file\r\n" + ex.Message);
                        }
                        Thread.CurrentThread.CurrentCulture = previousCulture;
                        break;

                    case expaction.print:
                        // Printing has no try block here, so printer exceptions reach the caller.
                        done = Print(destination);
                        break;
                }
            }

			return done;
		}

		/// <summary>
		/// Saves the currently loaded report in standard pvc file format
        /// <param name="destination">Filename to be used</param>
		private bool  ExportSave(string destination)
		{
			string str;
			bool done;

			// Space-separated output reproduces the load format, so a saved file can be read back
			// through LoadFile.
			ClassPVCSV o = new ClassPVCSV(ClassPVCSV.separators.space);

			done = o.Open(destination);
			if(done == true)
			{
				exportinfo info = new exportinfo(o);

				// The $PSD fields are written in the order LoadLine reads them: flags, quoted
				// application, quoted code, serial and line length.
				o.Cell("$PSD");
				o.CellNext();
				o.Cell(Convert.ToString(mReportDefinition.mFlags));
				o.CellNext();
				o.Cell("\"" + mReportDefinition.mApplication + "\"");
				o.CellNext();
				o.Cell("\"" + mReportDefinition.mCode + "\"");
				o.CellNext();
				o.Cell(mReportDefinition.mSerial);
				o.CellNext();
				o.Cell(Convert.ToString(mReportDefinition.mLineLength));
                o.CellNext();
                // The sixth field, which LoadLine stores as the language, is always written as
                // "utf-8".
                o.Cell("\"utf-8\"");

				o.RowNext();
				// The stored date and time are written quoted as $PTS, so reloading keeps them
				// instead of taking the load time.
				o.Cell("$PTS");
				o.CellNext();
				o.Cell("\"" + mReportDefinition.mDate + "\"");
				o.CellNext();
				o.Cell("\"" + mReportDefinition.mTime + "\"");
				
				o.RowNext();
				o.Cell("$PHF");
                o.CellNext();

                // The header and footer each write their own cells onto the $PHF row, header
                // first, matching the order in which LoadLine hands args[0] to the header and
                // args[1] to the footer.
                mReportDefinition.mHeader.Export(expaction.save, info);
				o.CellNext();

				mReportDefinition.mFooter.Export(expaction.save, info);
				o.RowNext();

				// The title, description and every item write their own tag lines, so the item
				// order on reload is the same as now.
				mReportDefinition.mTitle.Export(expaction.save, info);
				mReportDefinition.mDescription.Export(expaction.save, info);

				foreach(ClassPVCReportElement element in mReportDefinition.mItems)
				{
					element.Export(expaction.save, info);
				}

                // Recorded $X lines are written after the items, which rebuilds the spreadsheet
                // cells when the file is loaded again.
                foreach (string cmd in xCmd)
                {
                    str = cmd;
                    if (cmd.StartsWith("\"$") == true)
                    {
                        str = cmd.Remove(0, 1);
                        str = cmd.Remove(cmd.Length-1, 1);
                    }
                    o.Cell(str);
                    o.RowNext();
                }

                // Without this final $PED a reload would never reach the complete state and could
                // not be exported.
                o.Cell("$PED");
                o.RowNext();

				o.Close();
			}
		
			return done;
		}

		/// <summary>
		/// Saves the currently loaded report in special format
        /// <param name="destination">Filename or printer name to be used</param>
        /// <param name="action">Determines format; csv for comma seperated value; otherwise tab seperated value</param>
        private bool ExportSV(string destination, expaction action)
		{
			ClassPVCSV o;
			bool done;
			
			// Only exptsv selects tabs; every other action, including expcsv, gives commas.
			if(action == expaction.exptsv)
			{
				o = new ClassPVCSV(ClassPVCSV.separators.tab);
			}
			else
			{
				o = new ClassPVCSV(ClassPVCSV.separators.comma);
			}

			done = o.Open(destination);
			if(done == true)
			{
				exportinfo info = new exportinfo(o);
				bool anything = false;
				
				// Page counters are set to 0 before the first header is written, so page numbers
				// restart with each export.
				mReportDefinition.mHeader.PageSet(action, 0);
				mReportDefinition.mFooter.PageSet(action, 0);

				mReportDefinition.mHeader.Export(action, info);
				o.Cell(mReportDefinition.mProduct);
				o.CellNext();
				o.Cell(mReportDefinition.mSerial);
				o.RowNext();
				o.Cell(mReportDefinition.mDate);
				o.CellNext();
				o.Cell(mReportDefinition.mTime);
				o.RowNext();

				mReportDefinition.mTitle.Export(action, info);
				mReportDefinition.mDescription.Export(action, info);
	
				foreach(ClassPVCReportElement element in mReportDefinition.mItems)
				{
					// A new-page marker becomes a footer followed by a fresh header, which
					// reproduces the page break in flat text.
					if(element.ReportElement == ClassPVCReportElement.ereportelementtype.newpage)
					{
						mReportDefinition.mFooter.Export(action, info);
						mReportDefinition.mHeader.Export(action, info);
					}
					else
					{
						element.Export(action, info);
					}
					anything = true;
				}

				// An empty item list still writes a placeholder line, so the output is never just
				// a header and footer.
				if(anything == false)
				{
					ClassPVCReportDummy nothing = new ClassPVCReportDummy();
					nothing.setting = "No more report data";
					nothing.Export(action, info);
				}
				mReportDefinition.mFooter.Export(action, info);
				
				o.Close();
			}
			return done;
		}
					
		/// <summary>
		/// Saves the currently loaded report in enhanced metafile format
        /// <param name="destination">Filename to be used</param>
        /// <param name="action">Determines whether the whole report is exported, or just the graph</param>
        private bool ExportEMF(string destination, expaction action)
		{
			bool done = false;
			
			// The panel serves only as a screen device context for the metafile and, once sized,
			// as the rectangle to fill white.
			Panel mCanvas = new Panel();
			
			if(mCanvas != null)
			{
				Graphics mScreen = mCanvas.CreateGraphics();

				if(mScreen != null)
				{
					IntPtr mScreenHandle = mScreen.GetHdc();

					// The metafile is created on the destination file and uses the screen context
					// as its reference device.
					Metafile meta = new Metafile(destination , mScreenHandle); 

					if(meta != null)
					{
						Graphics mGraphics = Graphics.FromImage(meta);

						if(mGraphics != null)
						{
							// Measuring pass. The width starts at the graph block width and widens
							// to the widest part, and the heights add up. For example, a 40-high
							// header, a 30-high title, a 20-high description, one 300-high graph
							// and a 40-high footer give a canvas 430 high.
							SizeF required = new SizeF(ClassPVCReportGraphScale.BlockSize.Width, 0);
							SizeF graphsize;
							ClassPVCReportDummy nothing = new ClassPVCReportDummy();
							nothing.setting = "No more report data";
							bool anything = false;

							graphsize = mReportDefinition.mHeader.DrawSize(mGraphics, required.Width);
							if(graphsize.Width > required.Width)
							{
								required.Width = graphsize.Width;
							}
							required.Height += graphsize.Height;

							graphsize = mReportDefinition.mTitle.DrawSize(mGraphics, required.Width);
							if(graphsize.Width > required.Width)
							{
								required.Width = graphsize.Width;
							}
							required.Height += graphsize.Height;

							graphsize = mReportDefinition.mDescription.DrawSize(mGraphics, required.Width);
							if(graphsize.Width > required.Width)
							{
								required.Width = graphsize.Width;
							}
							required.Height += graphsize.Height;

                            foreach (ClassPVCReportElement element in mReportDefinition.mItems)
							{
								// For expemfgraph only graph items are measured and drawn, so the
								// file holds the header, title, description, graphs and footer.
								if((action != expaction.expemfgraph) || (element.ReportElement == ClassPVCReportElement.ereportelementtype.graph))
								{
									graphsize = element.DrawSize(mGraphics, required.Width);
									if(graphsize.Width > required.Width)
									{
										required.Width = graphsize.Width;
									}
									required.Height += graphsize.Height;
									anything = true;
								}
							}
							
							// If no item was measured, the placeholder's size is added instead, so
							// the drawing pass can give it room.
							if(anything == false)
							{
								graphsize = nothing.DrawSize(mGraphics, required.Width);
								if(graphsize.Width > required.Width)
								{
									required.Width = graphsize.Width;
								}
								required.Height += graphsize.Height;
							}
							
							graphsize = mReportDefinition.mFooter.DrawSize(mGraphics, required.Width);
							if(graphsize.Width > required.Width)
							{
								required.Width = graphsize.Width;
							}
							required.Height += graphsize.Height;

							// The canvas is sized to the measured total, rounded up, and then
							// filled white as the background.
							mCanvas.Height = (int)Math.Ceiling(required.Height);
							mCanvas.Width = (int)Math.Ceiling(required.Width);

							mGraphics.FillRectangle(Brushes.White, mCanvas.ClientRectangle);

							PointF origin = new PointF(0, 0);
							float width =  Convert.ToSingle(mCanvas.Width);
							float height = Convert.ToSingle(mCanvas.Height);
							// Drawing pass. Each part draws at drawOrigin, and its Export advances
							// the origin by the height it used.
							expdraw dc = new expdraw(mGraphics, ref origin, width, height);
							exportinfo export = new exportinfo(ref dc);

							mReportDefinition.mHeader.PageSet(action, 0);
							mReportDefinition.mFooter.PageSet(action, 0);

							mReportDefinition.mHeader.Export(action, export);
							// Before each part, drawHeight is reset to the space left between the
							// current origin and the bottom of the canvas.
							export.drawInfo.drawHeight = mCanvas.Height - export.drawInfo.drawOrigin.Y;

							mReportDefinition.mTitle.Export(action, export);
							export.drawInfo.drawHeight = mCanvas.Height - export.drawInfo.drawOrigin.Y;

							mReportDefinition.mDescription.Export(action, export);

							foreach(ClassPVCReportElement element in mReportDefinition.mItems)
							{
								if((action != expaction.expemfgraph) || (element.ReportElement == ClassPVCReportElement.ereportelementtype.graph))
								{
									export.drawInfo.drawHeight = mCanvas.Height - export.drawInfo.drawOrigin.Y;
									element.Export(action, export);
								}
							}

							if(anything == false)
							{
								export.drawInfo.drawHeight = mCanvas.Height - export.drawInfo.drawOrigin.Y;
								nothing.Export(action, export);
							}
							
							export.drawInfo.drawHeight = mCanvas.Height - export.drawInfo.drawOrigin.Y;
							mReportDefinition.mFooter.Export(action, export);
							
							// done is set only once every part has been drawn; a null graphics or
							// metafile returns false.
							done = true;

							mGraphics.Dispose();
						}
						meta.Dispose();
					}
					// The device context is released before the screen graphics is disposed,
					// because GetHdc locks that graphics object.
					mScreen.ReleaseHdc();
                    mScreen.Dispose();
				}

				mCanvas.Dispose();
			}

			return done;
		}

		/// <summary>
		/// Saves the currently loaded report in rich text format
        /// <param name="destination">Filename to be used</param>
        private bool ExportRTF(string destination)
		{
			// The RTF document is built in memory and written to the file only by Save at the end.
			ClassPVCRTF rtf = new ClassPVCRTF();
			exportinfo info = new exportinfo(rtf);
			bool anything = false;

			// Page counters restart at 0, as in the other file exports.
			mReportDefinition.mHeader.PageSet(expaction.exprtf, 0);
			mReportDefinition.mFooter.PageSet(expaction.exprtf, 0);

			mReportDefinition.mHeader.Export(expaction.exprtf, info);
			// AttributeReset stops any header styling from carrying into the product and serial
			// row.
			rtf.RowNext();
			rtf.AttributeReset();
			rtf.Cell(mReportDefinition.mProduct);
			rtf.CellNext();
			rtf.Cell(mReportDefinition.mSerial);
			rtf.RowNext();
			rtf.Cell(mReportDefinition.mDate);
			rtf.CellNext();
			rtf.Cell(mReportDefinition.mTime);
			rtf.RowNext();
			rtf.RowNext();

			mReportDefinition.mTitle.Export(expaction.exprtf , info);
			rtf.RowNext();

			mReportDefinition.mDescription.Export(expaction.exprtf, info);
			rtf.RowNext();
			rtf.RowNext();
	
			// Each item is followed by a row break, so consecutive elements do not run together.
			foreach(ClassPVCReportElement element in mReportDefinition.mItems)
			{
				element.Export(expaction.exprtf, info);
				rtf.RowNext();
				anything = true;
			}


			// As in the other exports, an empty report gets a placeholder line.
			if(anything == false)
			{
				ClassPVCReportDummy nothing = new ClassPVCReportDummy();
				nothing.setting = "No more report data";
				nothing.Export(expaction.exprtf, info);
				rtf.RowNext();
			}
			rtf.RowNext();
			mReportDefinition.mFooter.Export(expaction.exprtf, info);

			rtf.Save(destination);

			// Returns true whenever no exception escapes; failures reach Export as exceptions.
			return true;
		}

		/// <summary>
		/// Saves the currently loaded report in Excel format
        /// <param name="destination">Filename to be used</param>
        /// <param name="wbtemplate">Template filename to use</param>
        private bool ExportExcel(string destination, string wbtemplate)
		{
			// Each write goes to the workbook opened from the template; done stays false and
			// nothing is written if the template cannot be opened.
			PVCExcelClassLibrary.ClassPVCExcel o = new PVCExcelClassLibrary.ClassPVCExcel();

			exportinfo info = new exportinfo(o);
			int resultsheetcount = 1;
			bool done = o.Open(wbtemplate);
			
			if(done == true)
			{
				bool anything = false;

				mReportDefinition.mHeader.PageSet(expaction.expxlsReport, 0);
				mReportDefinition.mFooter.PageSet(expaction.expxlsReport, 0);

				mReportDefinition.mHeader.Export(expaction.expxlsReport, info);
				o.RowNext();
				// The product and serial pair, and then the date and time pair, are each written
				// as a one-row, two-column table.
				o.TableStart(1, 2);
				o.AttributeReset();
				o.Cell(mReportDefinition.mProduct);
				o.CellNext();
				o.Cell(mReportDefinition.mSerial);
				o.RowNext();
				o.TableDone();

				o.TableStart(1, 2);
				o.Cell(mReportDefinition.mDate);
				o.CellNext();
				o.Cell(mReportDefinition.mTime);
				o.RowNext();
				o.TableDone();
				o.RowNext();

				mReportDefinition.mTitle.Export(expaction.expxlsReport, info);
				mReportDefinition.mDescription.Export(expaction.expxlsReport, info);
                o.RowNext();

				foreach(ClassPVCReportElement element in mReportDefinition.mItems)
				{
					// A new-page marker ends the current sheet with the footer and starts a new
					// result sheet with its own header, so each printed page becomes a sheet.
					if(element.ReportElement == ClassPVCReportElement.ereportelementtype.newpage)
					{
						o.RowNext();
						mReportDefinition.mFooter.Export(expaction.expxlsReport, info);
						resultsheetcount++;
						o.ResultSheetAdd();
						mReportDefinition.mHeader.Export(expaction.expxlsReport, info);
						o.RowNext();
					}
					else
					{
						element.Export(expaction.expxlsReport, info);
						o.RowNext();
					}
					anything = true;
				}


				if(anything == false)
				{
					ClassPVCReportDummy nothing = new ClassPVCReportDummy();
					nothing.setting = "No more report data";
					nothing.Export(expaction.expxlsReport, info);
					o.RowNext();
				}
				// A blank row separates the last item from the closing footer.
				o.RowNext();
				mReportDefinition.mFooter.Export(expaction.expxlsReport, info);

				// Save writes the workbook to destination before Close, so the template file
				// itself is left unchanged.
				o.Save(destination);
				o.Close();
            }

            return done;
        }

		/// <summary>
		/// Print the currently loaded report
		/// </summary>
		/// <param name="printer">Name of printer to use</param>
		private bool Print(string printer)
		{
			bool done = false;
			// A new PrintDocument is made for each call, so the page handler is attached only once
			// per print job.
			PrintDocument mPrintDoc = new PrintDocument();

			if(mPrintDoc != null)
			{
				mPrintDoc.PrinterSettings.PrinterName = printer;
				// An unknown printer name leaves IsValid false; nothing is printed and false is
				// returned.
				if(mPrintDoc.PrinterSettings.IsValid == true)
				{
					done = true;

					// Page counters and the item cursor restart here, because PrintPage carries
					// both over from page to page.
					mReportDefinition.mHeader.PageSet(expaction.print, 0);
					mReportDefinition.mFooter.PageSet(expaction.print, 0);
					mPrintItemIndex = 0;

					mPrintDoc.PrintPage += new PrintPageEventHandler(mPrintDoc_PrintPage);
				
					// Print raises PrintPage once per page until the handler sets HasMorePages to
					// false.
					mPrintDoc.Print();
				}
			}
		
			return done;
		}
		
        /// <summary>
        /// Print a page of currently loaded report.
        /// Called multiple times until all data printed
        /// </summary>
        /// <param name="sender">Printer driver sender passback</param>
        /// <param name="ev">Physical page and printable area</param>
        private void mPrintDoc_PrintPage(object sender, PrintPageEventArgs ev)
        {
            bool again = true;
            // The printable area is the page's margin rectangle in printer units.
            RectangleF printarea = new RectangleF(ev.MarginBounds.Left, ev.MarginBounds.Top, ev.MarginBounds.Right - ev.MarginBounds.Left, ev.MarginBounds.Bottom - ev.MarginBounds.Top);

            // The header font's line height is measured only to position the header; the font is
            // disposed straight after.
            Font mFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.header, FontStyle.Regular);
            float fontheight = mFont.GetHeight(ev.Graphics);
            mFont.Dispose();

            // The header starts two header lines above the top margin and may use the whole top
            // margin as its height. With a top margin of 100 and a line height of 15, it starts at
            // 70.
            PointF origin = new PointF(printarea.X, printarea.Y - (2 * fontheight));
            expdraw dc = new expdraw(ev.Graphics, ref origin, printarea.Width, Convert.ToSingle(printarea.Top - ev.PageBounds.Top));
            exportinfo export = new exportinfo(ref dc);

            mReportDefinition.mHeader.Export(expaction.print, export);

            // The title and description are drawn only on page 1; Header.Export is relied on to
            // advance the page counter that PageGet reads.
            if (mReportDefinition.mHeader.PageGet(expaction.print) == 1)
            {
                export.drawInfo.drawHeight = printarea.Bottom - export.drawInfo.drawOrigin.Y;
                mReportDefinition.mTitle.Export(expaction.print, export);

                export.drawInfo.drawHeight = printarea.Bottom - export.drawInfo.drawOrigin.Y;
                mReportDefinition.mDescription.Export(expaction.print, export);
            }

            // Items are drawn until one reports that it did not finish on this page or the list
            // ends; each gets the height left down to the bottom margin.
            while ((again == true) && (mPrintItemIndex < mReportDefinition.mItems.Count))
            {
                ClassPVCReportElement element = (ClassPVCReportElement)mReportDefinition.mItems[mPrintItemIndex];
                export.drawInfo.drawHeight = printarea.Bottom - export.drawInfo.drawOrigin.Y;
                again = element.Export(expaction.print, export);
                // An item that returned false is tried again on the next page, so a long table
                // continues there. A new-page marker is skipped even though it ended the page, or
                // it would repeat on every page.
                if ((again == true) || (element.ReportElement == ClassPVCReportElement.ereportelementtype.newpage))
                {
                    mPrintItemIndex++;
                }
            }
            // The footer is drawn in the bottom margin, from the bottom of the printable area to
            // the bottom of the page.
            export.drawInfo.drawOrigin.Y = printarea.Bottom;
            export.drawInfo.drawHeight = ev.PageBounds.Bottom - printarea.Bottom;
            mReportDefinition.mFooter.Export(expaction.print, export);

            // More pages are requested while any item is still waiting to be printed.
            if (mPrintItemIndex < mReportDefinition.mItems.Count)
            {
                ev.HasMorePages = true;
            }
            else
            {
                ev.HasMorePages = false;
            }
        }


        /// <summary>
        /// Prepare to display next or previous pages
        /// Uses entire draw height area for whole page
        /// Not to be used for printing
        /// </summary>
        /// <param name="drawInfo">Panel onto which to draw</param>
        /// <param name="viewstyle">Specify trend or xy display style</param>
        public void DisplayPageFirst(expdraw drawInfo, ClassPVCInstrumentParameters.DisplayFormat viewstyle)
        {
            // Does nothing when already on the first page. Otherwise, in Complete view, every
            // table is rewound to its first page before page 0 is redrawn.
            if (this.mDisplayItemPageIndex != 0)
            {
                if (viewstyle == ClassPVCInstrumentParameters.DisplayFormat.Complete)
                {
                    foreach (ClassPVCReportElement element in mReportDefinition.mItems)
                    {
                        if (element.ReportElement == ClassPVCReportElement.ereportelementtype.table)
                        {
                            ClassPVCReportTable table = (ClassPVCReportTable)element;
                            table.DisplayPageFirst();
                        }
                    }
                }
                mDisplayItemPageIndex = 0;
                this.DisplayPageCurrent(drawInfo, viewstyle);
            }
        }

		/// <summary>
		/// Display next page 
		/// Uses entire draw height area for whole page
		/// Not to be used for printing
		/// </summary>
        /// <param name="drawInfo">Panel onto which to draw</param>
        /// <param name="viewstyle">Specify trend or xy display style</param>
        public void DisplayPageNext(expdraw drawInfo, ClassPVCInstrumentParameters.DisplayFormat viewstyle)
        {
            // Moves forward only to a page whose starting item DisplayPageCurrent has already
            // found; pages are discovered one at a time as they are drawn.
            if ((this.mDisplayItemPageIndex + 1) < this.mDisplayItemFirstOnPage.Count)
            {
                this.mDisplayItemPageIndex++;
                if (viewstyle == ClassPVCInstrumentParameters.DisplayFormat.Complete)
                {
                    // A table that starts the next page is advanced to its own next page, so a
                    // table spread over several screens continues where it stopped.
                    ClassPVCReportElement element = (ClassPVCReportElement)mReportDefinition.mItems[(int)mDisplayItemFirstOnPage[this.mDisplayItemPageIndex]];
                    if (element.ReportElement == ClassPVCReportElement.ereportelementtype.table)
                    {
                        ClassPVCReportTable table = (ClassPVCReportTable)element;
                        table.DisplayPageNext();
                    }
                }
                this.DisplayPageCurrent(drawInfo, viewstyle);
            }
		}
		
		/// <summary>
		/// Display previous page 
		/// Uses entire draw height area for whole page
		/// Not to be used for printing
		/// </summary>
        /// <param name="drawInfo">Panel onto which to draw</param>
        /// <param name="viewstyle">Specify trend or xy display style</param>
        public void DisplayPagePrevious(expdraw drawInfo, ClassPVCInstrumentParameters.DisplayFormat viewstyle)
        {
            // Does nothing on page 0.
            if (this.mDisplayItemPageIndex > 0)
            {
                if (viewstyle == ClassPVCInstrumentParameters.DisplayFormat.Complete)
                {
                    // The table starting the current page is moved back before the page index is,
                    // mirroring the forward step in DisplayPageNext.
                    ClassPVCReportElement element = (ClassPVCReportElement)mReportDefinition.mItems[(int)mDisplayItemFirstOnPage[this.mDisplayItemPageIndex]];
                    if (element.ReportElement == ClassPVCReportElement.ereportelementtype.table)
                    {
                        ClassPVCReportTable table = (ClassPVCReportTable)element;
                        table.DisplayPagePrevious();
                    }
                }
                this.mDisplayItemPageIndex--;
                this.DisplayPageCurrent(drawInfo, viewstyle);
            }
		}

        /// <summary>
        /// Reset display position to first page
        /// </summary>
        /// <param name="viewstyle">Specify trend or xy display style</param>
        public void DisplayPageReset(ClassPVCInstrumentParameters.DisplayFormat viewstyle)
        {
            // Clears all known page starts. Complete view seeds only page 0, at item 0, and finds
            // later pages while drawing. Graph_only view makes one page for each graph item. Any
            // other view leaves the list empty, so nothing is drawn after the header.
            mDisplayItemPageIndex = 0;
            mDisplayItemFirstOnPage.Clear();

            if (viewstyle == ClassPVCInstrumentParameters.DisplayFormat.Complete)
            {
                // Every table is rewound as well, so paging starts from the top of each table.
                mDisplayItemFirstOnPage.Add(0);
                for (int iIndex = 0; iIndex < mReportDefinition.mItems.Count; iIndex++)
                {
                    ClassPVCReportElement element = (ClassPVCReportElement)mReportDefinition.mItems[iIndex];
                    if (element.ReportElement == ClassPVCReportElement.ereportelementtype.table)
                    {
                        ClassPVCReportTable table = (ClassPVCReportTable)element;
                        table.DisplayPageFirst();
                    }
                }
            }
            else if (viewstyle == ClassPVCInstrumentParameters.DisplayFormat.Graph_only)
            {
                // Each graph's item index becomes a page start, which gives one graph per screen.
                int iIndex=0;
                while(iIndex < mReportDefinition.mItems.Count)
                {
                    ClassPVCReportElement element = (ClassPVCReportElement)mReportDefinition.mItems[iIndex];
                    if (element.ReportElement == ClassPVCReportElement.ereportelementtype.graph)
                    {
                        this.mDisplayItemFirstOnPage.Add(iIndex);
                    }
                    iIndex++;
                }
            }
        }

		/// <summary>
		/// Report if there are more pages to display
		/// </summary>
        public bool DisplayHasPages()
        {
            // True when more than one page is known; in Complete view this can become true only
            // after the first page has been drawn.
            return (this.mDisplayItemFirstOnPage.Count > 1);
		}
		
		/// <summary>
		/// Report if there are more pages to display
		/// </summary>
        public bool DisplayHasNextPage()
        {
            // True only when the next page's start is already known, which matches the test
            // DisplayPageNext uses.
            return (this.mDisplayItemFirstOnPage.Count > (this.mDisplayItemPageIndex + 1));
		}

        /// <summary>
        /// Report if there are more pages to display
        /// </summary>
        public bool DisplayHasPreviousPage()
        {
            return (this.mDisplayItemPageIndex > 0);
        }

        /// <summary>
        /// Updates the display
        /// Displays as many items as possible on the current page, within size limits
        /// Adds a new page if required
        /// </summary>
        /// <param name="drawInfo">Panel onto which to draw</param>
        /// <param name="viewstyle">Specify trend or xy display style</param>
        public void DisplayPageCurrent(expdraw drawInfo, ClassPVCInstrumentParameters.DisplayFormat viewstyle)
        {
            // The view No draws nothing at all.
            if (viewstyle != ClassPVCInstrumentParameters.DisplayFormat.No)
            {
                // drawInfo is passed by reference into the export info, so each Export moves its
                // origin down the panel.
                exportinfo export = new exportinfo(ref drawInfo);

                // The starting height is taken as the bottom of the panel; after each part, the
                // room left is that height minus the current origin.
                float initialHeight = drawInfo.drawHeight;
                // firstPage stays true only while nothing but the header has been drawn on this
                // page. It lets an oversized graph be drawn anyway rather than deferred forever.
                bool firstPage = true;

                //header
                mReportDefinition.mHeader.Export(expaction.display, export);
                export.drawInfo.drawHeight = initialHeight - export.drawInfo.drawOrigin.Y;

                //title and description
                if (mDisplayItemPageIndex == 0)
                {
                    if (export.drawInfo.drawHeight > 0)
                    {
                        mReportDefinition.mTitle.Export(expaction.display, export);
                        export.drawInfo.drawHeight = initialHeight - export.drawInfo.drawOrigin.Y;
                        firstPage = false;

                        if (export.drawInfo.drawHeight > 0)
                        {
                            mReportDefinition.mDescription.Export(expaction.display, export);
                            export.drawInfo.drawHeight = initialHeight - export.drawInfo.drawOrigin.Y;
                        }
                    }
                }

                // Skips the items when the list is empty or when the page index has no known
                // start, as in views that seed no pages.
                if ((mReportDefinition.mItems.Count > 0) && (mDisplayItemFirstOnPage.Count > mDisplayItemPageIndex))
                {
                    int elementIndex = (int)mDisplayItemFirstOnPage[mDisplayItemPageIndex];
                    if (viewstyle == ClassPVCInstrumentParameters.DisplayFormat.Complete)
                    {
                        bool more = true;
                        // A graph is given half the block's height-to-width ratio of the panel
                        // width, capped at the room left. For example, if the block were 400 by
                        // 300, an 800-wide panel would give 800 × 300 / 800 = 300.
                        float graphHeight = export.drawInfo.drawWidth * ClassPVCReportGraphScale.BlockSize.Height / (2 * ClassPVCReportGraphScale.BlockSize.Width);
                        if (graphHeight > export.drawInfo.drawHeight)
                        {
                            graphHeight = export.drawInfo.drawHeight;
                        }

                        // Items are drawn until one reports that it did not finish or the list
                        // ends; new-page markers and unfinished items end the page.
                        while ((elementIndex < mReportDefinition.mItems.Count) && (more == true))
                        {
                            ClassPVCReportElement element = (ClassPVCReportElement)mReportDefinition.mItems[elementIndex];
                            if (element.ReportElement == ClassPVCReportElement.ereportelementtype.graph)
                            {
                                if (graphHeight < export.drawInfo.drawHeight)
                                {
                                    // try to render as much as graph as possible onscreen
                                    export.drawInfo.drawHeight = graphHeight;
                                    more = element.Export(expaction.display, export);
                                }
                                else if (firstPage == true)
                                {
                                    // if only graph is larger than screen, do our best with that
                                    element.Export(expaction.display, export);
                                }
                                else
                                {
                                    // otherwise save graph for new a page
                                    more = false;
                                }
                            }
                            else
                            {
                                more = element.Export(expaction.display, export);
                            }

                            firstPage = false;
                            export.drawInfo.drawHeight = initialHeight - export.drawInfo.drawOrigin.Y;
                            // The index advances past finished items and past a new-page marker,
                            // so the marker ends this page and the next page starts with the
                            // following item.
                            if ((more == true) || (element.ReportElement == ClassPVCReportElement.ereportelementtype.newpage))
                            {
                                elementIndex++;
                            }
                        }
                        // Don't bother to remember page breaks for items we didn't get to draw
                        while (mDisplayItemFirstOnPage.Count > (mDisplayItemPageIndex + 1))
                        {
                            mDisplayItemFirstOnPage.RemoveAt(mDisplayItemPageIndex + 1);
                        }
                        // add final page index
                        if (elementIndex < mReportDefinition.mItems.Count)
                        {
                            this.mDisplayItemFirstOnPage.Add(elementIndex);
                        }
                    }
                    else
                    {
                        // Outside Complete view, each page shows only the single item at its start
                        // index, such as one graph in Graph_only view.
                        ClassPVCReportElement element = (ClassPVCReportElement)mReportDefinition.mItems[elementIndex];
                        element.Export(expaction.display, export);
                    }
                }
            }
        }
        #region Excel export
        public bool ExportExcelTable(string filename, string wbtemplate)
        {
            // The workbook is built from the template given; title and description are placed
            // first, and the cells follow below them.
            PVCExcel export = new PVCExcel(wbtemplate);
            int tablestart;
            int rowcount;
            
            // Table content starts at row 2 and is pushed down by each merged title or description
            // block and by each wrapping general cell.
            tablestart = 2;
            //title
            if (mReportDefinition.mTitle.setting.Length > 0)
            {
                rowcount = 0;
                // Text is counted at ten characters per cell, and rowcount becomes the extra rows
                // needed beyond the first at xlsCellLength cells per row. For example, 75
                // characters give 7 cells, and with xlsCellLength 3 that gives 2 extra rows; 60
                // characters give 6 cells and only 1 extra row, because 6 % 3 is 0.
                int characters = mReportDefinition.mTitle.setting.Length / 10;
                if (characters > xlsCellLength)
                {
                    rowcount = characters / xlsCellLength;
                    if (characters % xlsCellLength == 0)
                    {
                        rowcount--;
                    }
                }
                export.Title(mReportDefinition.mTitle.setting, tablestart, xlsCellLength, rowcount);
                // The title takes rowcount + 1 rows, so the next block starts below it.
                tablestart += rowcount + 1;
            }

            //description
            if (mReportDefinition.mDescription.setting.Length > 0)
            {
                rowcount = 0;
                int characters = mReportDefinition.mDescription.setting.Length / 10;
                if (characters > xlsCellLength)
                {
                    rowcount = characters / xlsCellLength;
                    if (characters % xlsCellLength == 0)
                    {
                        rowcount--;
                    }
                }
                export.Description(mReportDefinition.mDescription.setting, tablestart, xlsCellLength, rowcount);
                tablestart += rowcount + 1;
            }
            // An empty cell list still produces a workbook, with "No report data" in the header.
            if (xlsTable.Count > 0)
            {
                foreach (xlsCellData cell in xlsTable)
                {
                    switch (cell.format)
                    {
                        case xlsDataType.General:
                            // General cells are merged over MergeCells columns and wrapped at
                            // xlsCellLength columns.
                            export.Add(cell.value,
                                       cell.row + tablestart,
                                       cell.column,
                                       xlsCellLength,
                                       cell.MergeCells);
                            // Every later cell moves down by the whole rows a wide general cell
                            // spans. For example, MergeCells 20 with xlsCellLength 9 adds 2 rows.
                            if (cell.MergeCells > xlsCellLength)
                                tablestart += (int)Math.Floor((double)cell.MergeCells / (double)xlsCellLength);
                            break;
                        case xlsDataType.String:
                            export.Add(cell.value, cell.row + tablestart, cell.column);
                            break;
                        case xlsDataType.Number:
                            {
                                double dValue;
                                CultureInfo uk = CultureInfo.CreateSpecificCulture("en-GB");
                                CultureInfo fr = CultureInfo.CreateSpecificCulture("fr-FR");
                                // Thousands separators are not allowed. That way "3,5" fails the
                                // en-GB parse and is read as 3.5 by the fr-FR parse, while "3.5"
                                // is taken by en-GB first.
                                NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;

                                try
                                {
                                    if (double.TryParse(cell.value.ToString(), styles, uk, out dValue) == true)
                                    {
                                        export.Add(dValue, cell.row + tablestart, cell.column);
                                    }
                                    else if (double.TryParse(cell.value.ToString(), styles, fr, out dValue) == true)
                                    {
                                        export.Add(dValue, cell.row + tablestart, cell.column);
                                    }
                                    else
                                    {
                                        // Text that neither culture accepts as a number is written
                                        // as it stands instead of being dropped.
                                        export.Add(cell.value, cell.row + tablestart, cell.column);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.ToString());
                                }
                            }
                            break;
                        case xlsDataType.Time:
                            export.Add(cell.value, cell.row + tablestart, cell.column);
                            break;
                        case xlsDataType.Header:
                            // The header and footer cells come from $XHF, added at $PED; the
                            // footer is placed one row below the last table row.
                            export.Header(cell.value, xlsCellLength);
                            break;
                        case xlsDataType.Footer:
                            export.Footer(cell.value, xlsCellLength, cell.row + tablestart + 1);
                            break;
                    }
                }

            }
            else
            {
                export.Header("No report data", 2);
            }

            export.Save(filename);
            export.Close();

            return true;
        }
        #endregion

        #region pvc data file loading and generation
        /// <summary>
        /// Returns status of report definition
        /// </summary>
        public bool IsComplete()
		{
			// Only $PED, EnsureComplete or Fill sets this state; Reset and a new $PSD clear it.
			return (mState == ereportstates.complete) ? true : false;
		}

		/// <summary>
		/// Returns the data structure containing the current report definition
		/// </summary>
		public ReportData Copy()
		{
			// The returned struct shares its header, footer, items, title, description and
			// spreadsheet lists with this instance, so changes made through it show here.
			return mReportDefinition;
		}
		
		/// <summary>
		/// Loads the data structure containing a report definition
		/// </summary>
		/// <param name="copydata">Supply required report definition here</param>
		public void Fill(ReportData copydata)
		{
			// The state is cleared before the reset and fill, so no export can see a half-filled
			// report. Complete is set only after the copy. The definition starts from new objects,
			// as copydata may share this instance's own.
			mState = ereportstates.none;
			// A fresh struct and Reset give this instance its own header, footer, title and
			// description objects before copydata's text is copied in.
			mReportDefinition = new ReportData();
			mReportDefinition.Reset();
			mRelatedTables = 0;
			mReportDefinition.Fill(copydata);
			mState = ereportstates.complete;
            // The spreadsheet cells, cell width and $X commands are taken from the copy, not from
            // this instance's own load, and they stay shared with it.
            xlsTable = copydata.xlsData;
            xlsCellLength = copydata.xlsCellLength;
            xCmd = copydata.xCmd;
        }

        /// <summary>
        /// Loads a PVC report definition file
        /// </summary>
        /// <param name="filename">Required filename to load</param>
		public void LoadFile(string filename , Encoding encode)
		{
			// An empty name does nothing and keeps the current report. A missing file still clears
			// the definition and leaves the state at none.
			if(filename != string.Empty)
			{
				mState = ereportstates.none;
                // Only the definition is cleared here; the $PSD line later runs the full Reset,
                // which also clears the spreadsheet state.
                mReportDefinition.Reset();

                if (File.Exists(filename) == true)
                {
                    try
                    {
                        // The encoding decides how the file's bytes are read as text.
                        string[] lines = File.ReadAllLines(filename, encode);
                        if (lines.Length > 0)
                        {
                            bool loading = true;
                            // Lines are fed in order until one fails or $PED completes the report;
                            // lines after $PED are never read.
                            for (int line = 0; (loading == true) && (line <= lines.GetUpperBound(0)); line++)
                            {
                                loading = LoadLine(lines[line]);
                                if (IsComplete() == true)
                                {
                                    break;
                                }
                            }
                            // A failed line, such as a refused access check on $PSD or an unknown
                            // tag, is reported once, and the state then shows how far loading got.
                            if (loading == false)
                            {
                                MessageBox.Show("Access code not supplied or\r\nFile contents parsing error\r\n");
                            }
                        }
                    }
                    catch (System.Exception exc)
                    {
                        MessageBox.Show("File handling parsing error\r\n" + exc.Message);
                    }
                }
			}
        }

        /// <summary>
        /// Use when no log file end data supplied
        /// </summary>
        public bool EnsureComplete()
        {
            if (IsComplete() == true)
                return true;

            // Feeding a synthetic $PED closes any open table or graph and completes the report; it
            // returns false if no $PSD line was accepted.
            LoadLine("$PED");

            if (IsComplete() == true) 
                return true;

            return false;
        }

        /// <summary>
        /// Load a formatted line of text into report structure
        /// </summary>
        /// <param name="line">pvc report formatted text line</param>
        public bool LoadLine(string line)
		{
			bool loading = false;
			// Surrounding whitespace is removed first, so indented lines match their tags and
			// blank lines count as success.
			line = line.Trim();
			if(string.IsNullOrEmpty(line) == false)
			{
				ArrayList args;
				if(line.StartsWith("$PSD") == true)
				{
					// $PSD starts a new report from scratch, clearing any items, tables, graphs
					// and spreadsheet cells from an earlier one.
					Reset();

                    // The load time is the default date and time; a later $PTS line replaces both.
                    DateTime now = DateTime.Now;
                    string fmt = "dd MMMM yyyy";
					mReportDefinition.mDate = now.ToString(fmt);
                    fmt = "HH:mm:ss";
					mReportDefinition.mTime = now.ToString(fmt);

					// With the example line $PSD 1 "App" "Code" 123 80, args become 1, App, Code,
					// 123 and 80; the tag itself is dropped.
					loading = this.pvcfindArgs(out args, line);
					if(loading == true)
					{
						// With fewer than five fields the line still returns true, but the state
						// stays none, so every later tag except $X ones is ignored and $PED does
						// not complete.
						if(args.Count >= 5)
						{
							mReportDefinition.mFlags = Convert.ToInt16(args[0]);
							mReportDefinition.mApplication = args[1].ToString();
							mReportDefinition.mCode = args[2].ToString();
                            mReportDefinition.mProduct = ProductsClassLibrary.ClassProducts.CodeToName(mReportDefinition.mCode);
							mReportDefinition.mSerial = args[3].ToString();
							mReportDefinition.mLineLength = Convert.ToInt16(args[4]);

                            string AccessCode = "Not Used";
                            ClassPVCInstrumentSettings InstrumentSettings = new ClassPVCInstrumentSettings();
                            // Stored instrument parameters are looked up by an ID built from the
                            // code and serial; the access code defaults to "Not Used" when none is
                            // stored.
                            ClassPVCInstrumentParameters InstrumentParameters = InstrumentSettings.Recover(ClassPVCInstrumentParameters.MakeUniqueID(mReportDefinition.mCode, mReportDefinition.mSerial));
                            if (InstrumentParameters != null)
                            {
                                AccessCode = InstrumentParameters.AccessCode;
                            }

                            // The access check may change AccessCode through ref. The result is
                            // then stored: a new record is made for an unknown instrument, and a
                            // known one is updated only when its code changed.
                            if (PVCDongleClassLibrary.ClassPVCAccess.IsAllowed(mReportDefinition.mCode, mReportDefinition.mSerial, ref AccessCode) == true)
                            {
                                if (InstrumentParameters == null)
                                {
                                    InstrumentParameters = new ClassPVCInstrumentParameters();
                                    InstrumentParameters.UniqueID = ClassPVCInstrumentParameters.MakeUniqueID(mReportDefinition.mCode, mReportDefinition.mSerial);
                                    InstrumentParameters.AccessCode = AccessCode;
                                    InstrumentSettings.Update(InstrumentParameters);
                                }
                                else
                                {
                                    if (InstrumentParameters.AccessCode != AccessCode)
                                    {
                                        InstrumentParameters.AccessCode = AccessCode;
                                        InstrumentSettings.Update(InstrumentParameters);
                                    }
                                }

                                // Only a passed access check moves the state to loading, which
                                // every later report tag requires.
                                mState = ereportstates.loading;

                                // Default header and footer: date and time on the right of the
                                // header; serial, page number and product across the footer. A
                                // later $PHF can overwrite them.
                                mReportDefinition.mHeader.Right = mReportDefinition.mDate + " " + mReportDefinition.mTime;
                                mReportDefinition.mFooter.Left = "serial:" + mReportDefinition.mSerial;
                                mReportDefinition.mFooter.Centre = "%P";
                                mReportDefinition.mFooter.Right = mReportDefinition.mProduct;

                                if (args.Count > 5)
                                {
                                    mReportDefinition.mLanguage = args[5].ToString();
                                }
                            }
                            else
                            {
                                // A refused access check returns false, which stops LoadFile and
                                // leaves the report unloaded.
                                loading = false;
                            }
						}
					}
				}
				else if(line.StartsWith("$PTS") == true)
				{
					// $PTS is taken only at the top level, not inside a table or graph.
					if(mState == ereportstates.loading)
					{
						loading = this.pvcfindArgs(out args, line);
						if(args.Count >= 2)
						{
							mReportDefinition.mDate = args[0].ToString();
							mReportDefinition.mTime = args[1].ToString();
							mReportDefinition.mHeader.Right = mReportDefinition.mDate + " " + mReportDefinition.mTime;
						}
					}
				}
				else if(line.StartsWith("$PED") == true)
				{
                    // The spreadsheet header and footer cells are added only when $X data or $XHF
                    // text exists. The footer row is the current row cursor, so it lands below the
                    // last cell.
                    if ((xlsTable.Count > 0) || (xlsHeader.Length > 0) || (xlsFooter.Length > 0))
                    {
                        cellData.value = xlsHeader;
                        cellData.row = 0;
                        cellData.column = 0;
                        cellData.format = xlsDataType.Header;
                        xlsTable.Add(cellData);
                        mReportDefinition.xlsData.Add(cellData);
                        cellData.value = xlsFooter;
                        cellData.row = xlsRowIndex;
                        cellData.column = 0;
                        cellData.format = xlsDataType.Footer;
                        xlsTable.Add(cellData);
                        mReportDefinition.xlsData.Add(cellData);
                        // The definition takes the final cell width, so a copy made from Copy
                        // gives Fill the same width.
                        mReportDefinition.xlsCellLength = xlsCellLength;
                    }
					// ReportComplete closes any open table or graph and returns false if no $PSD
					// was accepted or the report was already complete.
					loading = this.ReportComplete();
				}
				else if(line.StartsWith("$PNP") == true)
				{
					if(mState == ereportstates.loading)
					{
						loading = true;
						ClassPVCReportNewPage newpage = new ClassPVCReportNewPage();
						mReportDefinition.mItems.Add(newpage);
					}
				}
				else if(line.StartsWith("$PHF") == true)
				{
					if(mState == ereportstates.loading)
					{
						loading = this.pvcfindArgs(out args, line);
						if(loading == true)
						{
							if(args.Count > 0)
							{
								// The header parses its own left, centre and right parts from the
								// first quoted field, and the footer from the second.
								mReportDefinition.mHeader.Update(args[0].ToString());
                                // If name is product name, use company name for report header
                                if (mReportDefinition.mProduct.Contains(mReportDefinition.mApplication))
                                {
                                    mReportDefinition.mApplication = mReportDefinition.mHeader.Left;
                                }
                            }
							if(args.Count > 1)
							{
								mReportDefinition.mFooter.Update(args[1].ToString());
							}
						}
					}
				}
				else if(line.StartsWith("$PPT") == true)
				{
					if((mState == ereportstates.loading)	|| 
						(mState == ereportstates.table))
					{
						loading = this.pvcfindArgs(out args, line);
						if(args.Count >= 2)
						{
							// The state is saved because TableComplete resets it to loading, and a
							// text line inside a table should not end the table for good.
							ereportstates mTestState = mState;
							TableComplete();

							short style = Convert.ToInt16(args[1]);
							ClassPVCReportPlainText plain = new ClassPVCReportPlainText(args[0].ToString(), style);
							// The text goes into the item list after the closed table, so it
							// appears between that table and the part that follows.
							mReportDefinition.mItems.Add(plain);

							if(mTestState == ereportstates.table)
							{
								// An empty table is not added, so the state is put back to table
								// and TableStart keeps the same table. A non-empty one is
								// continued through TableStart(false), which links the new part to
								// it for column widths.
								if(mTable.IsValid() == false)
								{
									mState = ereportstates.table;
								}
								TableStart(false);
							}
						}
					}
				}
				else if(line.StartsWith("$PDESCRIPTION") == true)
				{
					if(mState == ereportstates.loading)
					{
						loading = this.pvcfindArgs(out args, line);
						if(args.Count > 0)
						{
							// Style 0 is given; only the parsed text is kept as the description.
							ClassPVCReportText data = new ClassPVCReportText(args[0].ToString(), 0);
							mReportDefinition.mDescription.setting = data.text;
						}
					}
				}
				else if(line.StartsWith("$PTITLE") == true)
				{
					if(mState == ereportstates.loading)
					{
						loading = this.pvcfindArgs(out args, line);
						if(args.Count > 0)
						{
							ClassPVCReportText mData = new ClassPVCReportText(args[0].ToString(), 0);
							mReportDefinition.mTitle.setting = mData.text;
						}
					}
				}
				else if(line.StartsWith("$PST") == true)
				{
					// $PST starts a fresh table; $PCT continues the last one, which sets
					// mRelatedTables so that column widths are shared.
					loading = this.TableStart(true);
				}
				else if(line.StartsWith("$PCT") == true)
				{
					loading = this.TableStart(false);
				}
				else if(line.StartsWith("$PET") == true)
				{
					loading = this.TableComplete();
				}
				else if(line.StartsWith("$PCD") == true)
				{
					// $PCD is accepted but stored nowhere.
					loading = true;
				}
				else if(line.StartsWith("$PCW") == true)
				{
					// $PCW, $PCD and $PCT are tested before $PC, because StartsWith("$PC") would
					// also match them.
					if(mState == ereportstates.table)
					{
						loading = this.pvcfindArgs(out args, line);
						if(args.Count >= 3)
						{
							short first;
							short last;

							first = Convert.ToInt16(args[0]);
							last = Convert.ToInt16(args[1]);
							short width = Convert.ToInt16(args[2]);
							
							// Sets the same width on every column from first to last inclusive.
							// For example, 0 2 40 gives columns 0, 1 and 2 a width of 40.
							for(int iIndex=first; iIndex <= last; iIndex++)
							{
								mTable.ColumnWidthSet(iIndex, width);
							}
						}
					}
				}
				else if(line.StartsWith("$PC") == true)
				{
					if(mState == ereportstates.table)
					{
						loading = this.pvcfindArgs(out args, line);
						if(args.Count >= 2)
						{
							short style = Convert.ToInt16(args[1]);
							// Adds a cell with the given style to the table's current row.
							mTable.CellAdd(args[0].ToString(), style);
						}
					}
				}
				else if(line.StartsWith("$PR") == true)
				{
					if(mState == ereportstates.table)
					{
						loading = true;
						mTable.RowAdd();
					}
				}
				else if(line.StartsWith("$PBR") == true)
				{
					if(mState == ereportstates.table)
					{
						loading = true;

						// $PBR ends the current row and boxes the columns from first to last on
						// the new one; $PUR ends the row without boxes.
						mTable.RowAdd();
						mTable.ColumnBoxClear();
						this.pvcfindArgs(out args, line);
						if(args.Count >= 2)
						{
							short first;
							short last;

							first = Convert.ToInt16(args[0]);
							last = Convert.ToInt16(args[1]);
							
							for(int iIndex=first; iIndex <= last; iIndex++)
							{
								mTable.ColumnBox(iIndex);
							}
						}
					}
				}
				else if(line.StartsWith("$PUR") == true)
				{
					if(mState == ereportstates.table)
					{
						loading = true;
						mTable.RowAdd();
						mTable.ColumnBoxClear();
					}
				}
				else if(line.StartsWith("$PSG") == true)
				{
					// Starting a graph closes any open table or graph first; GraphStart fails
					// unless that leaves the state at loading.
					loading = this.GraphStart();
				}
				else if(line.StartsWith("$PEG") == true)
				{
					loading = this.GraphComplete();
				}
				else if(line.StartsWith("$PAX") == true)
				{
					if(mState == ereportstates.graph)
					{
						loading = this.pvcfindArgs(out args, line);
						if(loading == true)
						{
							if(args.Count >= 8)
							{
								// Fields are positional: 0 text, 1 enabled flag (1 is true), 2 and
								// 3 numbers, 4 text, 5 tick flag (1 is true), 6 tick gap and 7
								// origin. Fewer than eight fields leaves the line unused but still
								// successful.
								bool enabled = (Convert.ToInt16(args[1]) == 1) ? true : false;
								float first = this.pvcargsingle(args[2].ToString());
								float second = this.pvcargsingle(args[3].ToString());
								bool vistick = (Convert.ToInt16(args[5]) == 1) ? true : false;
								float realtickgap = this.pvcargsingle(args[6].ToString());
								float origin = this.pvcargsingle(args[7].ToString());
								
								loading = mGraph.AddPaper(args[0].ToString(), enabled , first , second , args[4].ToString() , vistick , realtickgap , origin);
							}
						}
					}
				}
				else if(line.StartsWith("$PMG") == true)
				{
					if(mState == ereportstates.graph)
					{
						loading = this.pvcfindArgs(out args, line);
						if(loading == true)
						{
							if(args.Count >= 8)
							{
								// All eight fields are numbers and are passed to the numeric
								// AddPaper overload in the same order.
								short type = Convert.ToInt16(args[0]);
								short state = Convert.ToInt16(args[1]);
								short flags = Convert.ToInt16(args[2]);
								short plotcount = Convert.ToInt16(args[3]);
								float first = this.pvcargsingle(args[4].ToString());
								float second = this.pvcargsingle(args[5].ToString());
								float realstep = this.pvcargsingle(args[6].ToString());
								float realorigin = this.pvcargsingle(args[7].ToString());
                            
								loading = mGraph.AddPaper(type , state , flags , plotcount , first , second , realstep , realorigin);
							}
						}
					}
				}
				else if(line.StartsWith("$PPY") == true)
				{
					if(mState == ereportstates.graph)
					{
						int first;
						int step;
						int colour;
						int count;
						int valuestart;

						first = 0;
						step = 1;
						colour = 2;
						count = 3;
						// Readings start at field 4, after the start, step, colour and count
						// fields, and the line is used only if it carries at least count readings.
						valuestart = count + 1;

						loading = this.pvcfindArgs(out args, line);

						if((loading == true) && 
							(args.Count >= valuestart) && 
							(args.Count >= (Convert.ToInt32(args[count]) + valuestart)))
						{
							float data = this.pvcargsingle(args[first].ToString());
							float delta = this.pvcargsingle(args[step].ToString());
							short ndex = 0;
							short total = Convert.ToInt16(args[count]);

							loading = mGraph.AddPlot(0 , Convert.ToInt16(args[colour]));

							// Each reading is paired with a running value that starts at the first
							// field and grows by the step. For example, start 0, step 0.5 and
							// readings 10 20 30 give (0, 10), (0.5, 20) and (1, 30). Loading stops
							// at the first point AddPlotPoint refuses.
							while((loading == true) && (ndex < total))
							{
								loading = mGraph.AddPlotPoint(data , this.pvcargsingle(args[valuestart + ndex].ToString()));
								ndex++;
								data += delta;
							}
						}
					}
				}
				else if(line.StartsWith("$PPX") == true)
				{
					if(mState == ereportstates.graph)
					{
						int first;
						int step;
						int colour;
						int count;
						int valuestart;

						first = 0;
						step = 1;
						colour = 2;
						count = 3;

						valuestart = count + 1;

						loading = this.pvcfindArgs(out args, line);

						if((loading == true) && 
							(args.Count >= valuestart) && 
							(args.Count >= (Convert.ToInt32(args[count]) + valuestart)))
						{
							float data = this.pvcargsingle(args[first].ToString());
							float delta = this.pvcargsingle(args[step].ToString());
							short ndex = 0;
							short total = Convert.ToInt16(args[count]);

							loading = mGraph.AddPlot(0, Convert.ToInt16(args[colour]));

							while((loading == true) && (ndex < total))
							{
								// The same as $PPY, but each reading is passed first and the
								// running value second.
								loading = mGraph.AddPlotPoint(this.pvcargsingle(args[valuestart + ndex].ToString()) , data);
								ndex++;
								data += delta;
							}
						}
					}
				}
				else if(line.StartsWith("$PXY") == true)
				{
					if(mState == ereportstates.graph)
					{
						int index;
						int slope;
						int colour;
						int count;
						int valuestart;
						
						index = 0;
						slope = 1;
						colour = 2;
						count = 3;
						valuestart = count + 1;
						
						loading = this.pvcfindArgs(out args, line);
						
						if((loading == true) && 
							(args.Count >= valuestart) && 
							(args.Count >= (2 * Convert.ToInt32(args[count]) + valuestart)))
						{
							short ndex = 0;
							short total = Convert.ToInt16(args[count]);
							total *= 2;
							
							loading = mGraph.AddPlot(Convert.ToInt16(args[index]) , Convert.ToInt16(args[slope]));
							
							// Values are taken two at a time. With count 2, fields 4 and 5 form
							// the first point and fields 6 and 7 the second.
							while((loading == true) && (ndex < total))
							{
								loading = mGraph.AddPlotPoint(this.pvcargsingle(args[valuestart + ndex].ToString()) , this.pvcargsingle(args[valuestart + ndex + 1].ToString()));
								ndex += 2;
							}
						}
					}
				}
				else if(line.StartsWith("$PDM") == true)
				{
					if(mState == ereportstates.graph)
					{
						int yindex;
						int xindex;
						int colour;
						int count;

						yindex = 0;
						xindex = 1;
						colour = 2;
						count = 3;                        

						loading = this.pvcfindArgs(out args, line);

						if((loading == true) && 
							(args.Count >= (count + 1)))
						{
							// Fields 0 and 1 are read as numbers and fields 2 and 3 as shorts.
							loading = mGraph.AddMarker(this.pvcargsingle(args[yindex].ToString()) , this.pvcargsingle(args[xindex].ToString()) , Convert.ToInt16(args[colour]) , Convert.ToInt16(args[count]));
						}
					}
				}
				else if(line.StartsWith("$PDT") == true)
				{
					if(mState == ereportstates.graph)
					{
						int yindex;
						int xindex;
						int text;
						int colour;

						yindex = 0;
						xindex = 1;
						text = 2;
						colour = 3;

						loading = this.pvcfindArgs(out args, line);

						if((loading == true) && 
							(args.Count >= (colour + 1)))
						{
							// The annotation text is field 2, placed at the numbers from fields 0
							// and 1 with the colour from field 3.
							loading = mGraph.AddAnnotation(this.pvcargsingle(args[yindex].ToString()) , this.pvcargsingle(args[xindex].ToString()) , args[text].ToString() , Convert.ToInt16(args[colour]));
						}
					}
				}
				else if(line.StartsWith("$XCD") == true)
				{
					loading = this.pvcfindArgs(out args, line);
					if(args.Count > 0)
					{
						// $XCD starts a new column layout, so the next cell goes to column 0 of
						// the current row.
						xlsColIndex = 0;
						// The cell width grows to at least the number of format letters and never
						// shrinks.
						if (xlsCellLength < args[0].ToString().Length)
							xlsCellLength = args[0].ToString().Length;
                        
                        if (xlsColumnFormat != null)
                        {
                            xlsColumnFormat = null;
                        }
                        // One format per letter: S is String, N is Number, T is Time and any other
                        // letter is General. "SNX", for example, gives String, Number, General.
                        xlsColumnFormat = new xlsDataType[args[0].ToString().Length];
                        for (int i = 0; i < args[0].ToString().Length; i++)
                        {
                            switch (args[0].ToString().Substring(i, 1))
                            {
                                case "S":
                                    xlsColumnFormat[i] = xlsDataType.String;
                                    break;
                                case "N":
                                    xlsColumnFormat[i] = xlsDataType.Number;
                                    break;
                                case "T":
                                    xlsColumnFormat[i] = xlsDataType.Time;
                                    break;
                                default:
                                    xlsColumnFormat[i] = xlsDataType.General;
                                    break;
                            }
                        }
                    }
                    // Every $X line is recorded as it was read, after any processing, so
                    // ExportSave can write it back.
                    xCmd.Add(line);
				}
                else if (line.StartsWith("$XHF") == true)
                {
                    loading = this.pvcfindArgs(out args, line);
                    if (args.Count > 0)
                    {
                        // The first field becomes the spreadsheet header and the optional second
                        // field the footer; both are turned into cells only at $PED.
                        xlsHeader = args[0].ToString();
                        if (args.Count > 1)
                        {
                            xlsFooter = args[1].ToString();
                        }
                    }
                    xCmd.Add(line);
                }
                else if (line.StartsWith("$XCW") == true)
                {
                    loading = true;
                    xCmd.Add(line);
                }
                else if (line.StartsWith("$XBR") == true)
				{
                    // $XBR moves the cursor to the start of the next row, as $XR and $XUR do.
                    xlsRowIndex++;
					xlsColIndex = 0;
					loading = true;
                    xCmd.Add(line);
				}
                else if (line.StartsWith("$XST") == true)
                {
                    loading = true;
                    xCmd.Add(line);
                }
				else if(line.StartsWith("$XCT") == true)
				{
                    loading = true;
                    xCmd.Add(line);
				}
                else if (line.StartsWith("$XET") == true)
				{
                    loading = true;
                    xCmd.Add(line);
				}
				else if(line.StartsWith("$XPT") == true)
				{
					// $XPT is tested before $XC; as text of any length, it is sized in cells of
					// ten characters each.
					loading = this.pvcfindArgs(out args, line);
					if(args.Count > 0)
					{
                        cellData.row = xlsRowIndex;
                        cellData.column = xlsColIndex;
                        cellData.value = args[0].ToString();
                        cellData.format = xlsDataType.General;
                        cellData.MergeCells = cellData.value.Length / 10;
                        // Text more than nine cells wide, and wider than the current cell width,
                        // is wrapped at nine cells: wrapRows extra rows are reserved and the width
                        // becomes 9. For example, 250 characters give 25 cells and 2 extra rows,
                        // since 25 % 9 is not 0.
                        if ((cellData.MergeCells > xlsCellLength) && (cellData.MergeCells > 9))
                        {
                            int wrapRows = cellData.MergeCells / 9;
                            if (cellData.MergeCells % 9 == 0)
                            {
                                wrapRows--;
                            }
                            xlsColIndex = xlsCellLength = 9;
                            xlsRowIndex += wrapRows;
                        }
                        else
                        {
                            // Narrower text widens the cell width if needed and moves to the next
                            // row; the column is set to the number of cells used.
                            if (cellData.MergeCells > xlsCellLength)
                            {
                                xlsCellLength = cellData.MergeCells;
                            }
                            xlsColIndex = cellData.MergeCells;
                            xlsRowIndex++;
                        }
                        xlsTable.Add(cellData);
					}
                    xCmd.Add(line);
				}
                else if (line.StartsWith("$XC") == true)
				{
					loading = this.pvcfindArgs(out args, line);
					if(args.Count > 0)
					{
                        try
                        {
                            // The cell takes the current cursor position, and its format comes
                            // from the $XCD layout for that column, or General when no layout
                            // covers it.
                            cellData.row = xlsRowIndex;
                            cellData.column = xlsColIndex;
                            cellData.value = args[0].ToString();
                            cellData.MergeCells = 0;
                            if ((xlsColumnFormat != null) && (xlsColIndex<xlsColumnFormat.Length))
                            {
                                cellData.format = xlsColumnFormat[xlsColIndex];
                            }
                            else
                            {
                                cellData.format = xlsDataType.General;
                            }
                            xlsColIndex++;
                            xlsTable.Add(cellData);
                            // The cell goes into both this instance's list and the definition's
                            // list; the definition's list is the one Copy hands to other
                            // instances.
                            mReportDefinition.xlsData.Add(cellData);
                        }
                        catch (Exception ex)
                        {
                            // A failure is shown with the line and the current cell count, and
                            // loading continues with the result already taken from the argument
                            // parse.
                            MessageBox.Show("Command: " + line + "\n\rxlsTable count: " + xlsTable.Count.ToString() + "\n\r" + ex.Message);
                        }

                    }
                    xCmd.Add(line);
				}
                else if (line.StartsWith("$XR") == true)
				{
                    xlsRowIndex++;
					xlsColIndex = 0;
					loading = true;
                    xCmd.Add(line);
				}
                else if (line.StartsWith("$XUR") == true)
				{
                    xlsRowIndex++;
					xlsColIndex = 0;
					loading = true;
                    xCmd.Add(line);
                }
                else if (line.StartsWith("$X") == true)
                {
                    loading = true;
                    // An unknown $X tag is still accepted and recorded, with a note added so the
                    // saved file shows it was not understood.
                    xCmd.Add(line+" *not recognised!*");
                }
                else if (loading == false)
                    //Unknown line
					MessageBox.Show("Unknown line! line = "+ line);
			}
            //Empty line
			else
			{
				// Blank lines are skipped and count as success.
				loading = true;
			}
			return loading;
        }

        /// <summary>
        /// Finds double quoted strings in string
        /// </summary>
        /// <param name="pvcargs">arraylist to put substrings</param>
        /// <param name="line">pvc report formatted text line</param>
        private bool pvcfindArgs(out ArrayList pvcargs, string line)
        {
            // passed is never set to false, so callers depend on the argument count checks rather
            // than on this result.
            bool passed = true;
            bool pvcneedsep = false;
            bool pvcquotation = false;
            string next = line;
            int index = 0;
            char[] quote = new char[1];
            quote[0] = '\"';
            // Outside quotes, both space and quote mark end a token; inside quotes only the
            // closing quote does, so quoted text keeps its spaces.
            char[] seps = { ' ', '\"' };
            pvcargs = new ArrayList();
            pvcargs.Clear();
            char[] sep = seps;
            // Trace of `$PSD 1 "App"`: the unquoted $PSD is skipped because pvcneedsep is still
            // false, 1 is added, and App is added at its closing quote. The result is 1 and App.
            while ((next.Length > 0) && (index != -1))
            {
                index = next.IndexOfAny(sep);
                if (index != -1)
                {
                    if (next[index] == '\"')
                    {
                        // An opening quote switches to quote-only matching and sets pvcneedsep, so
                        // even a first field that is quoted is kept.
                        if (!pvcquotation)
                        {
                            pvcquotation = true;
                            pvcneedsep = true;
                            sep = quote;
                        }
                        else
                        {
                            // A closing quote right after the opening one adds an empty string, so
                            // "" still takes its place in the field order.
                            string part = "";
                            if (index > 0)
                            {
                                part = next.Substring(0, index);
                            }
                            pvcargs.Add(part);
                            pvcquotation = false;
                            sep = seps;
                        }
                    }
                    else
                    {
                        // Unquoted text before a space is kept only after the first token. A run
                        // of spaces gives index 0 and adds nothing.
                        if (index > 0)
                        {
                            if (pvcneedsep)
                            {
                                pvcargs.Add(next.Substring(0, index));
                            }
                            else
                            {
                                pvcneedsep = true;
                            }
                        }
                    }
                    next = next.Substring(index + 1);
                }
                else
                {
                    // Text left after the last separator is always added, even before pvcneedsep
                    // is set. A line with no space or quote, such as "$PNP", therefore returns the
                    // whole line as its only argument.
                    if (next.Length > 0)
                    {
                        pvcargs.Add(next);
                    }
                }
            }
            return passed;
        }

        /// <summary>
        /// Handle conversion of string data to single argument
        /// </summary>
        /// <param name="field">string containing float</param>
        private float pvcargsingle(string field)
        {
            // The number is read with "." as the decimal separator whatever the thread culture, so
            // "2.5" gives 2.5 under a culture that uses commas; text that is not a number throws.
            NumberFormatInfo format = new NumberFormatInfo();
            format.NumberDecimalSeparator = ".";
            format.NumberGroupSeparator = " ";
            return Convert.ToSingle(field, format);
        }

        /// <summary>
        /// Start or continue a table if possible
        /// </summary>
        /// <param name="reset">false = continue table</param>
        private bool TableStart(bool reset)
        {
            bool done = false; ;

            // Starting a table closes any open graph first, so graph and table tags cannot mix.
            GraphComplete();

            if (mState == ereportstates.table)
            {
                // While a table is open, a table with content is closed and added, and the code
                // below then starts the next one. An empty table is reused in place: cleared for
                // $PST, or kept as it is for a continuation.
                if (mTable.IsValid() == true)
                {
                    TableComplete();
                }
                else
                {
                    if (reset == true)
                    {
                        mTable.Reset();
                    }
                    done = true;
                }
            }

            if (mState == ereportstates.loading)
            {
                // $PST, or $PCT with no earlier table, starts a new unlinked table. Otherwise $PCT
                // continues the last table and counts one more linked part.
                if ((reset == true) || (mTable == null))
                {
                    mRelatedTables = 0;
                    mTable = new ClassPVCReportTable();
                }
                else
                {
                    mRelatedTables++;
                    mTable = mTable.Continue();
                }
                mState = ereportstates.table;
                done = true;
            }

            return done;
        }

        /// <summary>
        /// complete a  table if possible and add to report items
        /// </summary>
        private bool TableComplete()
        {
            bool done = false;

            if (mState == ereportstates.table)
            {
                if (mTable.IsValid() == true)
                {
                    // The open row is finished before the table is added to the items.
                    mTable.RowCompletion(false);

                    int index = mReportDefinition.mItems.Count;
                    int left = mRelatedTables;

                    // The latest column widths are copied back into the mRelatedTables nearest
                    // earlier tables, skipping other items, so every linked part lines up. After
                    // $PST, $PCT and $PCT, the third part has two linked tables and both earlier
                    // ones get its widths.
                    while ((left > 0) && (index > 0))
                    {
                        index--;
                        ClassPVCReportElement previous = (ClassPVCReportElement)mReportDefinition.mItems[index];
                        if (previous.ReportElement == ClassPVCReportElement.ereportelementtype.table)
                        {
                            ClassPVCReportTable related = (ClassPVCReportTable)mReportDefinition.mItems[index];
                            left--;

                            for (int iIndex = 0; iIndex < mTable.Columns; iIndex++)
                            {
                                related.ColumnWidthSet(iIndex, mTable.ColumnWidthGet(iIndex));
                                related.ColumnWidthSet(iIndex, mTable.ColumnWidthLeftGet(iIndex), mTable.ColumnWidthRightGet(iIndex));
                            }
                        }
                    }
                    // Only a table with content is added, but the state returns to loading either
                    // way.
                    mReportDefinition.mItems.Add(mTable);
                }
                mState = ereportstates.loading;
                done = true;
            }

            return done;
        }

        /// <summary>
        /// Start a graph if possible
        /// </summary>
        private bool GraphStart()
        {
            bool done = false;

            // Any open table or graph is closed first, so the new graph appears after it in the
            // item list.
            TableComplete();
            GraphComplete();

            if (mState == ereportstates.loading)
            {
                mGraph = new ClassPVCReportGraph();
                mState = ereportstates.graph;
                done = true;
            }

            return done;
        }

        /// <summary>
        /// complete a graph if possible and add to report items
        /// </summary>
        private bool GraphComplete()
        {
            bool done = false;
            if (mState == ereportstates.graph)
            {
                // An empty graph is not added, but the state still returns to loading.
                if (mGraph.IsValid() == true)
                {
                    mReportDefinition.mItems.Add(mGraph);
                }
                mState = ereportstates.loading;
                done = true;
            }
            return done;
        }

        /// <summary>
        /// Complete the report definition
        /// </summary> 
        private bool ReportComplete()
        {
            bool done = false;
            // Fails when no $PSD was accepted or the report is already complete. Otherwise any
            // open table or graph is closed and added before the state becomes complete.
            if ((mState != ereportstates.none) && (mState != ereportstates.complete))
            {
                TableComplete();
                GraphComplete();
                mState = ereportstates.complete;
                done = true;
            }

            return done;
        }
		#endregion
	}
}
