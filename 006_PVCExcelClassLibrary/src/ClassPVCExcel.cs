/*
 * Drives an Excel instance through COM to build a workbook of results and XY charts. Open starts
 * Excel and a workbook, optionally from a template. A zero-based row and column cursor, together
 * with the current font and alignment attributes, decides where and how each Cell call writes.
 * Graph blocks group papers: each paper gets its own data sheet, where points, markers and
 * annotations are laid out in column pairs, and GraphPaperEnd turns that data into a scatter chart
 * sheet. The graph calls run in the order GraphBlockStart, GraphPaperStart, GraphPaperAxis,
 * points, GraphPaperPlotPointsDone, GraphPaperEnd, GraphBlockEnd, and Close or Dispose then quits
 * Excel.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Globalization;
using Excel = Microsoft.Office.Interop.Excel;

namespace PVCExcelClassLibrary
{
	/// <summary>
	/// Excel processor class.
	/// </summary>
	public class ClassPVCExcel: IDisposable
	{
		#region Public methods and properties

		/// <summary>
		/// Returns true only when Excel, the workbook and the first sheet are all obtained, and
		/// otherwise calls Close and returns false. mExcel must be set before TemplateCheck runs,
		/// because it reads the Excel version for .xltx files.
		/// </summary>
		public bool Open(string WorkBookTemplate)
		{	bool ok = false;
			// The times taken just before and just after starting Excel bound the window that
			// Close uses to pick out this program's Excel process.
			StartExcelWindowStart = System.DateTime.Now;
			mExcel = new Excel.ApplicationClass();
			StartExcelWindowEnd = System.DateTime.Now;

			if (mExcel != null)
			{	mExcelBooks = mExcel.Workbooks;

				if (mExcelBooks != null)
				{	if (TemplateCheck(WorkBookTemplate) != xltemplates.none)
						mExcelBook = mExcelBooks.Add(WorkBookTemplate);
					else
						mExcelBook = mExcelBooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);

					if (mExcelBook != null)
					{	mExcelWorkSheets = mExcelBook.Worksheets;

						if (mExcelWorkSheets != null)
						{	if (this.xltemp != xltemplates.none)
							{	mExcelWorkSheets.Add(mExcelWorkSheets.get_Item(1),
									System.Reflection.Missing.Value, 1,
									System.Reflection.Missing.Value);
							}

							// With a template, a new sheet is inserted before the first one, so the
							// sheet at index 1 that gets renamed to the results name is the new
							// one and the template's sheets are left alone, whichever was active.
							mExcelSheet = (Excel.Worksheet) mExcelWorkSheets.get_Item(1);

							if (mExcelSheet != null)
							{	mExcelSheet.Name = mResultsSheetName;
								mExcelSheet.StandardWidth = stdcolumnwidth;
								mExcelSheet.Cells.ClearFormats();

								ok = true;
							}
						}
					}
				}
			}

			if (!ok) this.Close();
			return ok;
		}

		/// <summary>
		/// Releases each worksheet wrapper and the chart, then closes every workbook without saving
		/// before quitting Excel. DisplayAlerts is turned off first so no prompt waits for an
		/// answer. mExcel is set to null at the end, so a later call only clears the graph data
		/// list.
		/// </summary>
		public void Close()
		{   this.mGraphPaperInfo.Dispose();
			if (mExcel != null)
			{   mExcel.DisplayAlerts = false;

        		if (mExcelWorkSheets != null)
				{	for (int i = 1; i <= mExcelWorkSheets.Count; i++)
					{	mExcelSheet = (Excel.Worksheet) mExcelWorkSheets[i];

						if (mExcelSheet != null)
						{	System.Runtime.InteropServices.Marshal.ReleaseComObject(mExcelSheet);
							mExcelSheet = null;
						}
					}

					System.Runtime.InteropServices.Marshal.ReleaseComObject(mExcelWorkSheets);
					mExcelWorkSheets = null;
				}

				if (mExcelChart != null)
				{	System.Runtime.InteropServices.Marshal.ReleaseComObject(mExcelChart);
					mExcelChart = null;
				}

				if (mExcelBooks != null)
				{
					for (int i = 1; i <= mExcelBooks.Count; i++)
					{	mExcelBook = mExcelBooks[i];

						if (mExcelBook != null)
						{	mExcelBook.Close(false, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
							System.Runtime.InteropServices.Marshal.ReleaseComObject(mExcelBook);
							mExcelBook = null;
						}
					}

					mExcelBooks.Close();
					System.Runtime.InteropServices.Marshal.ReleaseComObject(mExcelBooks);
					mExcelBooks = null;
				}

				mExcel.Quit();

				// Clean up any instance of Excel created by this program which may have
				// not terminated even though the Quit function has been called with Excel.

				Process[] processes = Process.GetProcessesByName("Excel");

				for (int i = 0; i < processes.Length; i++)
				{	Process process = (Process) processes[i];

					// Kills the first Excel process whose start time lies inside the window
					// recorded by Open, with both ends included, and stops looking.
					if (StartExcelWindowStart.CompareTo(process.StartTime) <= 0
						&& StartExcelWindowEnd.CompareTo(process.StartTime) >= 0)
					{	process.Kill();
						break;
					}
		    	}

		    	mExcel = null;
		 	}
		}

		public void Dispose()
		{   this.Close();
		}

		/// <summary>
		/// Does nothing when no workbook is open. For example, on Excel 12.0 with no .xlt template,
		/// "out.xls" is saved as "out.xlsx".
		/// </summary>
		public void Save(string destination)
		{	if (mExcelBook != null)
			{
				// Version 12.0 and later save in the newer format unless the workbook came from an
				// .xlt template, so an ".xls" destination is turned into ".xlsx". The version reads
				// the same in every culture.
				if (Convert.ToSingle(mExcel.Version, CultureInfo.InvariantCulture) >= 12.0 && xltemp != xltemplates.xlt
					&& destination.EndsWith(".xls"))
				{	destination += "x";
				}

				// Any file already at the destination is removed first, so SaveAs writes a fresh
				// file.
				System.IO.File.Delete(destination);

				mExcelBook.SaveAs(destination,
					System.Reflection.Missing.Value,
					System.Reflection.Missing.Value,
					System.Reflection.Missing.Value,
					System.Reflection.Missing.Value,
					System.Reflection.Missing.Value,
					Excel.XlSaveAsAccessMode.xlNoChange,
					System.Reflection.Missing.Value,
					System.Reflection.Missing.Value,
					System.Reflection.Missing.Value,
					System.Reflection.Missing.Value );
			}
		}

		/// <summary>
		/// Extra results pages are numbered from 2, because the first results sheet has no number.
		/// The first call creates "Results 2", and GraphBlockEnd looks for that same name while
		/// mResultspage is above 1.
		/// </summary>
		public bool ResultSheetAdd()
		{	mResultspage++;
			return WorksheetAdd(mResultsSheetName + " " + mResultspage.ToString());
		}

		public void RowNext()
		{	mRow++;
			mColumn = 0;
		}

		/// <summary>
		/// Row and column are zero-based; CellName adds one to the row and maps column 0 to "A".
		/// </summary>
		public void CellLocate(int row, int column)
		{	mRow = row;
			mColumn = column;
		}

		public void CellNext() {mColumn++;}

		/// <summary>
		/// Restores plain black 10-point text with near alignment and no border. The graph methods
		/// call this before writing their headers, so any attributes the caller set are gone after
		/// those calls.
		/// </summary>
		public void AttributeReset()
		{	mFontBold = false;
			mFontColour = Color.Black;
			mFontItalic = false;
			mFontSize = mFontSizeDefault;
			mFontUnderline = false;
			mCellAlign = StringAlignment.Near;
			mCellBorder = false;
		}

		public bool AttributeFontBold
		{	get {return mFontBold;}
			set {mFontBold = value;}
		}

		public Color AttributeFontColour
		{	get {return mFontColour;}
			set {mFontColour = value;}
		}

		public bool AttributeFontItalic
		{	get {return mFontItalic;}
			set {mFontItalic = value;}
		}

		public int AttributeFontSize
		{	get {return mFontSize;}
			set {mFontSize = value;}
		}

		public bool AttributeFontUnderline
		{	get {return mFontUnderline;}
			set {mFontUnderline = value;}
		}

		public StringAlignment AttributeCellAlign
		{	get {return mCellAlign;}
			set {mCellAlign = value;}
		}

		public bool AttributeCellBorder
		{	get {return mCellBorder;}
			set {mCellBorder = value;}
		}

		/// <summary>
		/// Picks a number type for the text. "42" is written as an integer, and "3.5" parses with
		/// the en-GB culture. "3,5" fails there but parses with fr-FR as 3.5. Anything else, such
		/// as "abc", is written with the text format "@".
		/// </summary>
		public void Cell(string text)
		{	int val;

			CultureInfo engCult = CultureInfo.CreateSpecificCulture("en-GB");
			CultureInfo frCult = CultureInfo.CreateSpecificCulture("fr-FR");
			NumberStyles numberStyles = NumberStyles.Integer;

			if (Int32.TryParse(text, numberStyles, engCult, out val))
			{	Cell(val);
			}
			else
			{	numberStyles |= NumberStyles.AllowDecimalPoint;
				float fval;

				if (Single.TryParse(text, numberStyles, engCult, out fval))
				{	Cell(fval);
				}
				else if (Single.TryParse(text, numberStyles, frCult, out fval))
				{	Cell(fval);
				}
				else
				{	CellValue(text,"@");
				}
			}
		}

		/// <summary>
		/// The format adds no thousands separator and no decimals, so 12345 is written as "12345".
		/// </summary>
		public void Cell(int number)
		{	const string fmt = "####0";
			string s = number.ToString(fmt);
			CellValue(s,fmt);
		}

		/// <summary>
		/// The format keeps at least one and at most five decimals: 2 becomes "2.0" and 3.14159265
		/// becomes "3.14159".
		/// </summary>
		public void Cell(float number)
		{	const string fmt = "####0.0####";
			string s = number.ToString(fmt);
			CellValue(s,fmt);
		}

		/// <summary>
		/// Writes to the single cell at the cursor without moving the cursor. A null format leaves
		/// the cell's number format as it is, and so does near alignment for the alignment.
		/// </summary>
		public void CellValue(string text, string format)
		{	Excel.Range range = mExcelSheet.get_Range(CellName(mRow, mColumn), CellName(mRow, mColumn));
			Excel.Font font = range.Font;

			if (format != null) range.NumberFormat = (string) format;

			font.Bold = this.mFontBold;
			font.Italic = this.mFontItalic;
			font.Underline = this.mFontUnderline;
			font.Size = this.mFontSize;
			// Excel takes colours with blue in the high byte and red in the low byte, so pure red
			// (255,0,0) becomes 255 and pure blue becomes 16711680.
			font.Color = (this.mFontColour.B << 16) + (this.mFontColour.G << 8) + this.mFontColour.R;

			if (this.mCellAlign == StringAlignment.Center)
			{	range.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			}
			else if (this.mCellAlign == StringAlignment.Far)
			{	range.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
			}

			range.Value2 = text;

			if (this.mCellBorder)
			{	range.BorderAround(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,
					Excel.XlColorIndex.xlColorIndexAutomatic, 0);
			}

			// The range and font wrappers are released after each cell so they do not keep Excel's
			// objects referenced.
			if (range != null)
			{	Marshal.ReleaseComObject(range);}

			if (font != null)
			{	Marshal.ReleaseComObject(font);}
		}

		/// <summary>
		/// Starts the block on a fresh row if the cursor is mid-row, and saves that row so
		/// GraphBlockEnd can return to it. Block numbers start at 1 and appear in the chart and
		/// data sheet names.
		/// </summary>
		public void GraphBlockStart(int numpapers)
		{	if (mColumn != 0) this.RowNext();
			mGraphBlockInfo.savedresultrow = mRow;
			mGraphBlockInfo.block++;
			mGraphBlockInfo.npapers = numpapers;
			mGraphBlockInfo.paper = 0;
		}

		/// <summary>
		/// Paper sheets become current while a block is drawn. This method finds the results sheet
		/// by name ("Results" on page 1, "Results N" later), makes it current again and puts the
		/// cursor back at the saved row in column 0.
		/// </summary>
		public void GraphBlockEnd()
		{	string sheetname = mResultsSheetName;

			if (mResultspage > 1)
				sheetname += " " + mResultspage.ToString();

			for (int i = 1; i <= mExcelWorkSheets.Count; i++)
			{	mExcelSheet = (Excel.Worksheet) mExcelWorkSheets.get_Item(i);

				if (mExcelSheet.Name == sheetname)
					break;
			}

			CellLocate(mGraphBlockInfo.savedresultrow, 0);
		}

		/// <summary>
		/// Adds a data sheet for the paper, named for example "Chart data 2", or "Chart data 2.3"
		/// for paper 3 when block 2 has more than one paper. WorksheetAdd moves the cursor to the
		/// top left, so the bold title lands in A1 and start becomes 0. If the sheet cannot be
		/// added, the paper count is stepped back and false is returned.
		/// </summary>
		public bool GraphPaperStart(string title)
		{	bool ok = false;
			mGraphBlockInfo.paper++;
			mGraphPaperInfo.Reset();
			mGraphPaperInfo.title = title;

			string sheetname = this.mGraphDataSheetName + " " + this.mGraphBlockInfo.block.ToString();

			if (mGraphBlockInfo.npapers > 1)
			{	sheetname += "." + mGraphBlockInfo.paper.ToString();
			}

			ok = WorksheetAdd(sheetname);

			if (ok)
			{	mGraphPaperInfo.start = mRow;
				this.AttributeReset();
				this.AttributeFontBold = true;
				Cell(title);
				this.AttributeFontBold = false;
				this.RowNext();
			}
			else
			{	this.mGraphBlockInfo.paper--;
			}

			return ok;
		}

		/// <summary>
		/// Needs an open paper with at least one point plotted, which shows as datastart lying
		/// below start. For series i, counted from 1, the pair sits in columns 2(i-1) and 2(i-1)+1.
		/// The second column is given as the series values and the first as its X values, each over
		/// that series' own row count. The first series comes from ChartWizard and the rest from
		/// NewSeries.
		/// </summary>
		public bool GraphPaperEnd()
		{	bool ok = false;

			if ((this.mGraphPaperInfo.start >= 0 && this.mGraphPaperInfo.start <= this.mRow)
				&& this.mGraphPaperInfo.datastart > this.mGraphPaperInfo.start)
			{	ok = true;

				mExcelChart = (Excel._Chart) mExcelBook.Charts.Add(System.Reflection.Missing.Value,
					System.Reflection.Missing.Value, 1, System.Reflection.Missing.Value);

				string graphname = this.mGraphSheetName + " " + this.mGraphBlockInfo.block.ToString();

				if (this.mGraphBlockInfo.npapers > 1)
				{	graphname += "." + mGraphBlockInfo.paper.ToString();
				}

				mExcelChart.Name = graphname;

				int rowby2 = this.mGraphPaperInfo.datastart;
				int maxrows = 0;
				Excel.SeriesCollection seriesCollection = (Excel.SeriesCollection) this.mExcelChart.SeriesCollection(System.Reflection.Missing.Value);

				for (int seriesindex = 1; seriesindex <= this.mGraphPaperInfo.datalengths.Count; seriesindex++)
				{	int rows = (int) this.mGraphPaperInfo.datalengths[seriesindex - 1];

					if (rows > maxrows) maxrows = rows;

					int columnby2 = (seriesindex - 1) * 2;
					Excel.Range rangex = this.mExcelSheet.get_Range(this.CellName(rowby2, columnby2 + 1),
						this.CellName(rowby2 + rows - 1, columnby2 + 1));

					Excel.Series series = null;

					if (seriesindex == 1)
					{	this.mExcelChart.ChartWizard(rangex, Excel.XlChartType.xlXYScatter, System.Reflection.Missing.Value,
								Excel.XlRowCol.xlColumns, 0, 0, true, System.Reflection.Missing.Value,
								this.mGraphPaperInfo.Xaxislabel, this.mGraphPaperInfo.Yaxislabel,
								System.Reflection.Missing.Value);

						series = (Excel.Series) seriesCollection.Item(1);
					}
					else
					{	series = seriesCollection.NewSeries();
						series.Values = rangex;
					}

					Excel.Range rangey = this.mExcelSheet.get_Range(this.CellName(rowby2, columnby2),
						this.CellName(rowby2 + rows - 1, columnby2));
					series.XValues = rangey;

					// Series names join block, title and index, for example "2.Voltage.1", or
					// "2.1" when there is no title.
					series.Name = mGraphBlockInfo.block.ToString();

					if (mGraphPaperInfo.title != string.Empty)
					{	series.Name += "." + mGraphPaperInfo.title;
					}

					series.Name += "." + seriesindex.ToString();
				}

				this.mExcelChart.ChartType = Excel.XlChartType.xlXYScatterLines;

				// Column widths are fitted over the header row and the longest series, two columns
				// per series. The cursor then moves past the data and past any marker and
				// annotation blocks.
				this.mRow = this.mGraphPaperInfo.datastart - 1;
				this.TableStart(maxrows + 1, this.mGraphPaperInfo.datalengths.Count * 2);
				this.TableDone();

				this.mRow = this.mGraphPaperInfo.datastart + maxrows;

				if (this.mGraphPaperInfo.markerstart > 0)
				{	this.mRow += this.mGraphPaperInfo.markerlength + 1;
				}

				if (this.mGraphPaperInfo.annotatestart > 0)
				{	this.mRow += this.mGraphPaperInfo.annotatelength + 1;
				}

				this.mColumn = 0;

				Marshal.ReleaseComObject(seriesCollection);
			}

			return ok;
		}

		/// <summary>
		/// The labels are used for the chart axes and as the headers of every series written after
		/// this call, so it belongs before the first point.
		/// </summary>
		public bool GraphPaperAxis(string Xlabel, string Ylabel)
		{	bool ok = false;

			// start stays -1 until GraphPaperStart succeeds, so this test checks that a paper is
			// open.
			if (!(this.mGraphPaperInfo.start < 0 || this.mGraphPaperInfo.start > this.mRow))
			{	ok = true;

				this.mGraphPaperInfo.Xaxislabel = Xlabel;
				this.mGraphPaperInfo.Yaxislabel = Ylabel;
			}

			return ok;
		}

		/// <summary>
		/// Writes one point into the current series' column pair. The first point of a paper places
		/// the data on the row after the cursor and forces a new series. startset true begins
		/// another series beside the previous one and stores the finished series' length. Example:
		/// with datastart 2 (zero-based), the second series puts its headers in C2 and D2 and its
		/// first point in C3 and D3.
		/// </summary>
		public bool GraphPaperPlotPoint(PointF position, bool startset)
		{	bool ok = false;

			if (!(this.mGraphPaperInfo.start < 0 || this.mGraphPaperInfo.start > this.mRow))
			{	ok = true;

				if (mGraphPaperInfo.datastart <= 0)
				{	if (mColumn != 0) this.RowNext();
					mGraphPaperInfo.datastart = mRow + 1;
					startset = true;
				}

				if (startset)
				{	if (mGraphPaperInfo.dataset > 0)
					{	mGraphPaperInfo.datalengths.Add(mGraphPaperInfo.datalength);
						mGraphPaperInfo.datalength = 0;
					}

					mGraphPaperInfo.dataset++;
					mRow = mGraphPaperInfo.datastart - 1;
					mColumn = (mGraphPaperInfo.dataset - 1) * 2;
					this.AttributeReset();
					this.AttributeFontBold = true;
					this.AttributeFontUnderline = true;
					Cell(mGraphPaperInfo.Xaxislabel);
					CellNext();
					Cell(mGraphPaperInfo.Yaxislabel);
					this.AttributeFontBold = false;
					this.AttributeFontUnderline = false;
				}

				mRow++;
				mColumn = (mGraphPaperInfo.dataset - 1) * 2;
				Cell(position.X);
				CellNext();
				Cell(position.Y);
				mGraphPaperInfo.datalength++;
			}

			return ok;
		}

		/// <summary>
		/// Stores the length of the last series; PlotPoint only stores a length when the next
		/// series starts, and GraphPaperEnd needs every length.
		/// </summary>
		public bool GraphPaperPlotPointsDone()
		{	bool ok = false;

			if ((this.mGraphPaperInfo.start >= 0 && this.mGraphPaperInfo.start <= this.mRow)
				&& this.mGraphPaperInfo.datastart > this.mGraphPaperInfo.start)
			{	ok = true;

				mGraphPaperInfo.datalengths.Add(mGraphPaperInfo.datalength);
			}

			return ok;
		}

		/// <summary>
		/// Length in rows of the longest stored series; zero before any series is stored.
		/// </summary>
		int GraphPaperPlotPointsMaxLength()
		{	int maxrows = 0;

			for (int seriesindex = 1; seriesindex <= this.mGraphPaperInfo.datalengths.Count; seriesindex++)
			{	int rows = (int) this.mGraphPaperInfo.datalengths[seriesindex - 1];

				if (rows > maxrows) maxrows = rows;
			}

			return maxrows;
		}

		/// <summary>
		/// The first marker writes a bold underlined "Markers" heading below the longest series,
		/// after one blank row. Each marker then takes one row, with X and Y in the first two
		/// columns.
		/// </summary>
		public bool GraphPaperMarker(PointF position)
		{	bool ok = false;

			if (!(this.mGraphPaperInfo.start < 0 || this.mGraphPaperInfo.start > this.mRow))
			{	ok = true;

				if (mGraphPaperInfo.markerstart < 0)
				{	this.mRow = mGraphPaperInfo.datastart + GraphPaperPlotPointsMaxLength();
					this.RowNext();

					this.AttributeReset();
					this.AttributeFontBold = true;
					this.AttributeFontUnderline = true;
					Cell("Markers");
					this.AttributeFontBold = false;
					this.AttributeFontUnderline = false;

					this.RowNext();
					mGraphPaperInfo.markerstart = mRow;
				}

				Cell(position.X);
				CellNext();
				Cell(position.Y);
				this.RowNext();
				mGraphPaperInfo.markerlength++;
			}

			return ok;
		}

		/// <summary>
		/// Annotations go below the longest series and below the marker block if there is one. Each
		/// takes one row: X, Y and the text in three columns.
		/// </summary>
		public bool GraphPaperAnnotate(string annotation, PointF position)
		{	bool ok = false;

			if (!(this.mGraphPaperInfo.start < 0 || this.mGraphPaperInfo.start > this.mRow))
			{	ok = true;

				if (mGraphPaperInfo.annotatestart < 0)
				{	this.mRow = mGraphPaperInfo.datastart + GraphPaperPlotPointsMaxLength();

					if (mGraphPaperInfo.markerstart > 0)
					{	this.mRow += mGraphPaperInfo.markerlength + 1;
					}

					this.RowNext();

					this.AttributeReset();
					this.AttributeFontBold = true;
					this.AttributeFontUnderline = true;
					Cell("Annotations");
					this.AttributeFontBold = false;
					this.AttributeFontUnderline = false;

					this.RowNext();
					mGraphPaperInfo.annotatestart = mRow;
				}

				Cell(position.X);
				CellNext();
				Cell(position.Y);
				CellNext();
				Cell(annotation);
				this.RowNext();
				mGraphPaperInfo.annotatelength++;
			}

			return ok;
		}

		/// <summary>
		/// Records the table area starting at the current row, for TableDone to use.
		/// </summary>
		public void TableStart(int rows, int columns)
		{	mTableinfo.srow = mRow;
			mTableinfo.nrows = rows;
			mTableinfo.ncols = columns;
		}

		/// <summary>
		/// Autofits each table column over the table rows only, but never narrows it: a column 15
		/// wide whose content fits in 8 stays at 15.
		/// </summary>
		public void TableDone()
		{	for (int column = 0; column < mTableinfo.ncols; column++)
			{	Excel.Range range = mExcelSheet.get_Range(CellName(mTableinfo.srow, column),
					CellName(mTableinfo.srow + mTableinfo.nrows - 1, column));

				Excel.Range collection = range.Columns;

				double colwidth = (double) collection.ColumnWidth;

				collection.AutoFit();

				if ((double) collection.ColumnWidth < colwidth)
				{	collection.ColumnWidth = colwidth;
				}
			}
		}

		#endregion

		#region Private and protected variables

		/// <summary>
		/// Template kind found by TemplateCheck; Save uses it to decide the file extension.
		/// </summary>
		private enum xltemplates {none, xlt, xltx};
		xltemplates xltemp;

		private Excel.Application mExcel = null;
		private Excel.Workbooks mExcelBooks = null;
		private Excel.Workbook mExcelBook = null;
		private Excel.Sheets mExcelWorkSheets = null;
		private Excel.Worksheet mExcelSheet = null;
		private int mRow = 0;
		private int mColumn = 0;

		private string mResultsSheetName = "Results";
		private int mResultspage = 1;

		private string mGraphSheetName = "Chart";
		private string mGraphDataSheetName = "Chart data";
		private Excel._Chart mExcelChart = null;
		private const double stdcolumnwidth = 15.0;

		private bool mFontBold;
		private Color mFontColour;
		private bool mFontItalic;

		private const int mFontSizeDefault = 10;
		private int mFontSize;

		private bool mFontUnderline;
		private bool mCellBorder;
		private StringAlignment mCellAlign;

		/// <summary>
		/// Set by Open and read by Close to pick out the Excel process.
		/// </summary>
		DateTime StartExcelWindowStart;
		DateTime StartExcelWindowEnd;

		/// <summary>
		/// Block counter, paper count, current paper number, and the results row to return to.
		/// </summary>
		struct graphblockinfo
		{
			public int block;
			public int npapers;
			public int paper;
			public int savedresultrow;

			public void Init()
			{	block = 0;
			}
		}

		private graphblockinfo mGraphBlockInfo;

		/// <summary>
		/// Row layout of the paper being drawn on its data sheet. Reset sets the row positions to
		/// -1, meaning not yet written.
		/// </summary>
		struct graphpaperinfo
		{
			public int start;
			public string title;
			public int annotatestart;
			public int annotatelength;
			public int markerstart;
			public int markerlength;
			public string Xaxislabel;
			public string Yaxislabel;
			public int datastart;
			public int datalength;
			public int dataset;
			/// <summary>
			/// Row count of each stored series, in series order, held as boxed ints.
			/// </summary>
			public ArrayList datalengths;

			/// <summary>
			/// Must run before Reset, Dispose or any stored length, since the list is null in a new
			/// struct.
			/// </summary>
			public void Init()
			{	datalengths = new ArrayList();
			}

			public void Dispose()
			{	datalengths.Clear();
			}

			public void Reset()
			{	dataset = datalength = markerlength = annotatelength = 0;
				datastart = markerstart = annotatestart = start = -1;
				datalengths.Clear();
				Xaxislabel = "";
				Yaxislabel = "";
				title = "";
			}
		}

		private graphpaperinfo mGraphPaperInfo;

		struct tabledatainfo
		{
			public int srow;
			public int ncols;
			public int nrows;
		}

		private tabledatainfo mTableinfo;

		#endregion

		#region General methods

		/// <summary>
		/// The constructor calls Init so the series list exists, then sets the default attributes
		/// and "no template".
		/// </summary>
		public ClassPVCExcel()
		{	mGraphBlockInfo.block = 0;
			mGraphPaperInfo.Init();
			this.AttributeReset();
			xltemp = xltemplates.none;
		}

		/// <summary>
		/// Starts and quits a whole Excel instance each time it is read; any exception while doing
		/// so gives false.
		/// </summary>
		public static bool ExcelFound
		{	get
			{	Excel.Application xlApp = null;
				try
				{	xlApp = new Excel.ApplicationClass();
					xlApp.Quit();
					return true;
				}
				catch
				{	return false;
				}
			}
		}

		/// <summary>
		/// Returns none for a null, empty or missing path. Only all-lower or all-upper extensions
		/// match, so "book.Xlt" gives none, and .xltx also needs Excel 12.0 or later.
		/// </summary>
		private xltemplates TemplateCheck(string WorkBookTemplate)
		{	xltemp = xltemplates.none;

			if (!(WorkBookTemplate == null || WorkBookTemplate == System.String.Empty
				|| !System.IO.File.Exists(WorkBookTemplate)))
			{	if ( WorkBookTemplate.EndsWith(".xlt") || WorkBookTemplate.EndsWith(".XLT") )
				{	xltemp = xltemplates.xlt;
				}
				else if ( (WorkBookTemplate.EndsWith(".xltx") || WorkBookTemplate.EndsWith(".XLTX") )
					&& Convert.ToSingle(mExcel.Version, CultureInfo.InvariantCulture) >= 12.0 )
				{	xltemp = xltemplates.xltx;
				}
			}

			return xltemp;
		}

		/// <summary>
		/// Builds an A1 reference from a zero-based row and column: (0,0) gives "A1", (4,27) gives
		/// "AB5", and column 701 gives "ZZ".
		/// </summary>
		private string CellName(int row, int column)
		{	string cname = "";

			char col1 = (char) ('A' + column % 26);
			int row1 = row + 1;

			if (column > 701) column = 701;

			if (column >= 26)
			{	char col0 = (char) ('A' + column / 26 - 1);
				cname = col0.ToString();
			}

			cname += col1.ToString() + row1.ToString();

			return cname;
		}

 		/// <summary>
 		/// Returns false when there is no worksheets collection. Otherwise the sheet at index 1
 		/// after the Add is renamed, given the standard width and made current, and the cursor
 		/// moves to its top left.
 		/// </summary>
 		private bool WorksheetAdd(string name)
		{	bool ok = false;

			if (mExcelWorkSheets != null)
			{	mExcelWorkSheets.Add(System.Reflection.Missing.Value,
					System.Reflection.Missing.Value, 1, System.Reflection.Missing.Value);

				mExcelSheet = (Excel.Worksheet) mExcelWorkSheets.get_Item(1);
				mExcelSheet.Name = name;
				mExcelSheet.StandardWidth = stdcolumnwidth;
				this.CellLocate(0, 0);

				ok = true;
			}

			return ok;
		}

		#endregion
	}
}
