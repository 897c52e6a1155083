using System;
using System.Collections;
using System.Drawing;

namespace PVCReportClassLibrary
{
	public class ClassPVCReportTable : ClassPVCReportElement
	{
		int			mRow;
		int			mColumn;
		ArrayList	mColumns;
		ArrayList	mCells;
		int			mDisplayRow;
		int			mPrintRow;
		int			mDisplayPageIndex;
		ArrayList	mDisplayPageStartRow;

		public ClassPVCReportTable() : base(ClassPVCReportElement.ereportelementtype.table)
		{
			mColumns	= new ArrayList();
			mCells		= new ArrayList();
			mDisplayPageStartRow	= new ArrayList();
			this.Reset();
		}
		// return a table which mimics this table but with the data reset
		//	to be used for split tables to avoid repeating formatting in munging classes
		public	ClassPVCReportTable Continue()
		{
			ClassPVCReportTable	cont = new ClassPVCReportTable();
            for (int i = 0; i < mColumns.Count; i++)
			{
                ClassPVCReportTableColumn Col = (ClassPVCReportTableColumn)mColumns[i];
				cont.ColumnWidthSet(i, Col.Width);
                // The split call follows the plain width call so WidthLeft and WidthRight are
                // copied too; the total it derives never shrinks a column.
                cont.ColumnWidthSet(i, Col.WidthLeft, Col.WidthRight);
			 }
			 return cont;
		}

		// Reset defaults
		public void Reset()
		{
			mPrintRow = mDisplayRow = mColumn = mRow = mDisplayPageIndex = 0;
			mColumns.Clear();
			mCells.Clear();
			mDisplayPageStartRow.Clear();
            // Page 0 always starts at row 0; the list must never be empty, because display reads
            // entry mDisplayPageIndex.
            mDisplayPageStartRow.Add(0);
		}
		// disply the first page
		public void DisplayPageFirst()
		{
			mDisplayPageIndex = mDisplayRow = 0;
		}
		// disply a previous page
		public void DisplayPagePrevious()
		{
			if (mDisplayPageIndex > 0)
			{
				mDisplayPageIndex--;
			}
		}
		// disply a next page
		public void DisplayPageNext()
		{
			// mDisplayRow is above 0 only after a draw ran out of room, so Next moves only when a
			// further page start is recorded.
			if (mDisplayRow > 0 && mDisplayPageStartRow.Count - 1 > mDisplayPageIndex)
			{
				mDisplayPageIndex++;
			}
		}

		public bool	IsValid()
		{
			return mCells.Count > 0;
		}

		//	return row count
		public	int	Rows
		{
			get
			{
				return mRow;
			}
		}
		//	return column count
		public	int	Columns
		{
			get
			{
				return mColumns.Count;
			}
		}

		//	Add a cell to the current row	
		public void CellAdd(string text, short attribs)
		{
            ClassPVCReportTableCell cell = new ClassPVCReportTableCell(text, attribs);
            while (mColumn >= mColumns.Count)
			{
				ColumnAdd();
			}

			// get column attributes
            ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[mColumn];

			// record box status in cell
			cell.boxed = column.Boxing;

			// update column info if required
			// upate is required if width of cell is greater that stored width
			// and it is not clipped and there is no ignore width flag
            if (cell.IsIgnoreWidth == false && cell.IsClipFormat == false)
			{
                // Split cells size the text either side of the first space; "12 mg" gives left 2,
                // right 2 and total width 5.
                if (cell.IsSplitFormat == true)
				{
					int split = text.IndexOf(' ');
					if (split != -1)
					{
						string left = text.Substring(0, split);
						string right = text.Substring(split + 1);
						ColumnWidthSet(mColumn, left.Length, right.Length);
					}
					else
					{
						ColumnWidthSet(mColumn, 0, text.Length);
					}
				}
                else if (cell.IsDecimalPointFormat == true)
				{
                    // Decimal cells align on the first '.' or else ','; "3.25" gives left 1, right
                    // 2 and total 4, and text without either counts wholly as left.
                    int split = text.IndexOf('.');
					if (split < 0)
					{
						// try look for decimal _comma_
						split = text.IndexOf(',');
					}
					if (split >= 0)
					{
                        string left = text.Substring(0, split);
                        string right = text.Substring(split + 1);
						ColumnWidthSet(mColumn, left.Length, right.Length);
					}
					else
					{
						// no decimal point/comma: Right align text
						ColumnWidthSet(mColumn, text.Length, 0);
					}
				}
				else
				{
					ColumnWidthSet(mColumn, text.Length);
				}
			}
			// add cell to row
			mCells.Add(cell);
			// move to next column 
			mColumn++;
		}
		// Add a new column
		public void ColumnAdd()
		{
			ClassPVCReportTableColumn	column = new ClassPVCReportTableColumn();
			mColumns.Add(column);
			// Earlier rows must get a blank cell at the new column to keep the row-major layout;
			// each insert moves later cells, hence the step of Columns.Count.
			if (mRow > 0)
			{
				// One blank cell instance is shared by every inserted position.
				ClassPVCReportTableCell	Cell = new ClassPVCReportTableCell("", 0);
				int	cellindex = mColumns.Count - 1;
				for (int row = 0; row < mRow; row++)
				{
					mCells.Insert(cellindex, Cell);
					cellindex += mColumns.Count;
				}
			}
		}
		// Update the table width
		public void ColumnWidthSet(int col, int width)
		{
			while (mColumns.Count <= col)
			{
				ColumnAdd();
			}
            ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
            // Widths only grow, so a column ends as wide as its widest cell.
            if (column.Width < width)
			{
                column.Width = width;
				mColumns[col] = column;
			}
		}
		// Update the table widths for a split column
		public void ColumnWidthSet(int col, int widthleft, int widthright)
		{
			// The extra 1 leaves room for the separator between the two parts.
			int width = widthleft + widthright + 1;
			ColumnWidthSet(col, width);
            ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
            bool updated = false;
            if (widthleft > column.WidthLeft)
			{
                column.WidthLeft = widthleft;
				updated = true;
			}
            if (widthright > column.WidthRight)
			{
                column.WidthRight = widthright;
				updated = true;
			}
            if (updated == true) mColumns[col] = column;
		}
		// Get column width in chars
		public int ColumnWidthGet(int col)
		{
			int width = 0;
			if (mColumns.Count > col)
			{
                ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
                width = column.Width;
			}
			return width;
		}
		// Get column width in chars left of split
		public int ColumnWidthLeftGet(int col)
		{
			int width = 0;
			if (mColumns.Count > col)
			{
                ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
                width = column.WidthLeft;
			}
			return width;
		}
		// Get column width in chars right of split
		public int ColumnWidthRightGet(int col)
		{
			int width = 0;
			if (mColumns.Count > col)
			{
                ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
                width = column.WidthRight;
			}
			return width;
		}
		// Update the table to box col	
		public void ColumnBox(int col)
		{
			while (mColumns.Count <= col)
			{
				ColumnAdd();
			}
            ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
            column.Boxing = true;
			mColumns[col] = column;
		}
		// Update the table to unbox all columns
		public void ColumnBoxClear()
		{
			for (int col = 0; col < mColumns.Count; col++)
			{
                ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
                column.Boxing = false;
				mColumns[col] = column;
			}
		}
		
		// add empty cells until columns are completed
		public void RowCompletion(bool AllowEmpty)
		{
			// A row with no cells yet is counted only when AllowEmpty is set; otherwise the call
			// leaves the row count unchanged.
			if (mColumn > 0 || AllowEmpty == true)
			{
				while (mColumn < mColumns.Count)
				{
					CellAdd("", 0);
				}
				mRow++;
			}
		}
		// prepare for new row
		public void RowAdd()
		{
			// Before the first cell exists nothing is completed, so a leading RowAdd does not
			// create an empty row.
			if (IsValid() == true)
			{
				RowCompletion(true);
			}
			mColumn = 0;
		}

		// local print function
		private bool Draw(expaction action, ref expdraw drawInfo)
		{
			bool	OK = true;
			bool	ComleteExport = true;

			int i;
			int cols = mColumns.Count;
			bool	boxing;
			RectangleF	box = new RectangleF();
			RectangleF	cell = new RectangleF();

			
			Font font = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, System.Drawing.FontStyle.Regular);	
			
			float lineheight = Convert.ToSingle(font.Height);

			int printrow = 0;
			switch (action)
			{
				case	expaction.display:	printrow = mDisplayRow;		break;
				case	expaction.print:	printrow = mPrintRow;		break;	
			}

			cell.X = drawInfo.drawOrigin.X;
			cell.Y = drawInfo.drawOrigin.Y;
			cell.Height = lineheight;

			for (int col = 0; col < mColumns.Count && OK == true; col++)
			{
				boxing = false;
				try
				{
	                ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
	                // One extra character per column gives a gap between columns.
	                cell.Width = DrawWidth(drawInfo.gdi, font, column.Width + 1).Width;
					i = col + printrow * cols;
					for (int row = printrow; row < mRow && OK == true; row++, i += cols)
					{
						// A row is drawn only if a full line still fits above the bottom of the
						// area.
						if (cell.Y < drawInfo.drawOrigin.Y + drawInfo.drawHeight - lineheight)
						{
							ClassPVCReportTableCell CCell = (ClassPVCReportTableCell)mCells[i];
							OK = CCell.Draw(drawInfo.gdi, cell, column.WidthLeft, column.WidthRight);

							if (CCell.boxed == true)
							{
								if (boxing == false)
								{
									boxing = true;
									box.X = cell.X;
									box.Y = cell.Y;
									box.Width = cell.Width;
								}
								// A box still open at the last row is closed there, including that
								// row's height.
								if (row + 1 == mRow)
								{
									box.Height = cell.Y + lineheight - box.Y;
									drawInfo.gdi.DrawRectangle(Pens.Black, box.X, box.Y, box.Width, box.Height);
								}
							}
							else
							{
								if (boxing == true)
								{
									box.Height = cell.Y - box.Y;
									drawInfo.gdi.DrawRectangle(Pens.Black, box.X, box.Y, box.Width, box.Height);
									boxing = false;
								}
							}
						}
						else		// no more rows can fit into remaining height
						{
							// set flag to indicate deferring export
							ComleteExport = false;

							// record index of next row to display
							if (row > 0)
							{
								if (action == expaction.display)
								{
									mDisplayRow = row;			// row to be shown on next/this page
									// Start rows are kept per display page so Previous can return
									// to a page without redrawing earlier ones.
									if (mDisplayPageIndex + 1 >= mDisplayPageStartRow.Count)
									{
										mDisplayPageStartRow.Add(mDisplayRow);
									}
									else
									{
										mDisplayPageStartRow[mDisplayPageIndex + 1] = mDisplayRow;
									}
								}
								else if (action == expaction.print)
								{
									mPrintRow = row;
								}
								if (boxing == true)
								{
									box.Height = cell.Y - box.Y;
									drawInfo.gdi.DrawRectangle(Pens.Black, box.X, box.Y, box.Width, box.Height);
								}
							}
							break;
						}
						cell.Y += lineheight;
					}
				}
				catch
				{
					break;
				}
				cell.X += cell.Width;
				cell.Y = drawInfo.drawOrigin.Y;
			}

			// update output co-ordinates to new position below table
			if (ComleteExport == true)
			{
				if (action == expaction.print)
				{
					mPrintRow = 0;
				}
                // The rows drawn from printrow, and an extra line that leaves a blank line under the
                // table.
                drawInfo.drawOrigin.Y += (mRow - printrow + 1) * lineheight;
            }
			else
			{
				// update origin by drawable area
				drawInfo.drawOrigin.Y += drawInfo.drawHeight;
			}
			font.Dispose();
			return ComleteExport;
		}
		/// <summary>Export method of ClassPVCReportTable</summary>
		/// <param name="action">Parameter of type expaction</param>
		/// <param name="exportInfo">Parameter of type exportinfo</param>
		/// <returns>Return value of type bool</returns>
		/// <remarks>
		/// Function which overrides ClassPVCReportElement::Export
		///	action save:	format and write table to SV, PVC format handles boxes and borders
		///	action expcsv:	write table cells to SV, seperated by commas
		///	action exptsv:	write table cells to SV, separated by tabs
		///	action expemf:	Render table to emf
		///	action expemfgraph:	Render table to emf
		///	action print:	print page
		///	action display:	display page
		/// exportinfo structure
		///	saveSV		Object required for save: $PC cell separated data 
		///	expSV		Object required for CSV export
		///	mRTF		Object required for RTF format file
		///	mExcel		Object required for Excel report export
		///	expemf		Original size of graphics canvas
		/// display		print parameters
		/// print		print parameters
		/// </remarks>
		/// <example>CellOuter.Export(expaction.save, XL);</example>
		public override	bool Export(expaction action, exportinfo exportInfo)
		{
			bool	OK = true;
			switch (action)
			{
				case	expaction.save:
					exportInfo.mSV.Cell("$PST");
					exportInfo.mSV.RowNext();
					// Box ranges are carried from row to row so a box marker is written only when
					// the boxed column span changes or ends.
					int lastbstart = -1;
					int lastbend = -1;
					ArrayList cells = new ArrayList();
					for (int row = 0; row < mRow; row++)
					{
						cells.Clear();
						int bstart = lastbstart;
						int bend = lastbend;
						lastbstart = -1;
						lastbend = -1;
						for (int col = 0; col < mColumns.Count; col++)
						{
							if (row == 0)
							{
                                ClassPVCReportTableColumn column = (ClassPVCReportTableColumn)mColumns[col];
                                int width = column.Width;
								exportInfo.mSV.Cell("$PCW");
								exportInfo.mSV.CellNext();
								// The column index is written twice, as a start and end of a
								// one-column range.
								exportInfo.mSV.Cell(col.ToString());
								exportInfo.mSV.CellNext();
								exportInfo.mSV.Cell(col.ToString());
								exportInfo.mSV.CellNext();
								exportInfo.mSV.Cell(width.ToString());
								exportInfo.mSV.RowNext();
							}
							ClassPVCReportTableCell cell = (ClassPVCReportTableCell)mCells[row * mColumns.Count + col];
							if (cell.boxed == true)
							{
								if (lastbstart == -1)
								{
									lastbstart = col;
								}
								lastbend = col;
							}
							cells.Add(cell);
						}
						if (lastbstart != -1)
						{
                            //	row contains boxed cells
							if (bstart != lastbstart || bend != lastbend)
							{
								exportInfo.mSV.Cell("$PBR");
								exportInfo.mSV.CellNext();
								exportInfo.mSV.Cell(lastbstart.ToString());
								exportInfo.mSV.CellNext();
								exportInfo.mSV.Cell(lastbend.ToString());
							}
							else
							{
								exportInfo.mSV.Cell("$PR");
							}
							exportInfo.mSV.RowNext();
						}
						else
						{
							if (bstart != -1)
							{
								exportInfo.mSV.Cell("$PUR");
								exportInfo.mSV.RowNext();
							}
							else
							{
								// The first unboxed row gets no row marker because the table start
								// marker precedes it.
								if (row != 0)
								{
									exportInfo.mSV.Cell("$PR");
									exportInfo.mSV.RowNext();
								}
							}
						}
                        foreach (ClassPVCReportTableCell cell in cells)
						{
							exportInfo.mSV.Cell("$PC");
							exportInfo.mSV.CellNext();
							// The text is quoted; quotes inside pvctext are not escaped here.
							exportInfo.mSV.Cell("\"" + cell.pvctext + "\"");
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(cell.PVCattributes.ToString());
							exportInfo.mSV.RowNext();
						}
					}
					if (lastbstart != -1)
					{
						exportInfo.mSV.Cell("$PUR");
						exportInfo.mSV.RowNext();
					}
					else
					{
						exportInfo.mSV.Cell("$PR");
						exportInfo.mSV.RowNext();
					}
					exportInfo.mSV.Cell("$PET");
					exportInfo.mSV.RowNext();
					break;
				case	expaction.expcsv:
				case	expaction.exptsv:
					for (int row = 0; row < mRow; row++)
					{
						for (int col = 0; col < mColumns.Count; col++)
						{
							if (col > 0)
							{
								exportInfo.mSV.CellNext();
							}
							ClassPVCReportTableCell cell = (ClassPVCReportTableCell)mCells[row * mColumns.Count + col];
							exportInfo.mSV.Cell(cell.text);
						}
						exportInfo.mSV.RowNext();
					}
					break;
				case	expaction.expemf:
				case	expaction.expemfgraph:
					OK = Draw(action, ref exportInfo.drawInfo);
					break;
				case	expaction.exprtf:
					for (int row = 0; row < mRow; row++)
					{
						for (int col = 0; col < mColumns.Count; col++)
						{
							if (col > 0)
							{
								exportInfo.mRTF.CellNext();
							}
							ClassPVCReportTableCell cell = (ClassPVCReportTableCell)mCells[row * mColumns.Count + col];
							exportInfo.mRTF.AttributeReset();
							exportInfo.mRTF.AttributeFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, cell.Style);
							exportInfo.mRTF.AttributeColour = cell.Colour;
							exportInfo.mRTF.Cell(cell.text);
						}
						exportInfo.mRTF.RowNext();
					}
					break;
				case	expaction.expxlsReport:
					exportInfo.mExcel.TableStart(mRow,mColumns.Count);
					for (int row = 0; row < mRow; row++)
					{
						for (int col = 0; col < mColumns.Count; col++)
						{
							if (col > 0)
							{
								exportInfo.mExcel.CellNext();
							}
							ClassPVCReportTableCell cell = (ClassPVCReportTableCell)mCells[row * mColumns.Count + col];
							exportInfo.mExcel.AttributeReset();
							exportInfo.mExcel.AttributeFontBold = cell.FontBold;
							exportInfo.mExcel.AttributeFontItalic = cell.FontItalic;
							exportInfo.mExcel.AttributeFontUnderline = cell.FontUnderline;
							exportInfo.mExcel.AttributeFontColour = cell.Colour;
							exportInfo.mExcel.AttributeCellBorder = cell.boxed;
							exportInfo.mExcel.AttributeCellAlign = cell.Align;
							exportInfo.mExcel.Cell(cell.text);
						}
						exportInfo.mExcel.RowNext();
					}
					exportInfo.mExcel.TableDone();
					break;
				case	expaction.print:
					OK = Draw(action, ref exportInfo.drawInfo);
					break;
				case	expaction.display:
					// An out-of-range page index falls back to the first page.
					if (mDisplayPageStartRow.Count > mDisplayPageIndex)
					{
                        mDisplayRow = (int)mDisplayPageStartRow[mDisplayPageIndex];
					}
					else
					{
						mDisplayRow = mDisplayPageIndex = 0;
					}
                    OK = Draw(action, ref exportInfo.drawInfo);
					break;
			}
			return OK;
		}
		// 
		//	Return size required to draw table given maximum width of Width
		//		Width is not used - table will reject print in all circumstances
		//		if it cannot fit in the declared size.
		public override SizeF DrawSize(System.Drawing.Graphics gdi, float Width)
		{
			Font	font = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, System.Drawing.FontStyle.Regular);	
			int	cols = 0;
			foreach (ClassPVCReportTableColumn col in mColumns)
			{
				// Each column is counted two characters wider than its text, one more than Draw
				// uses.
				cols += col.Width + 2;
			}
			SizeF	colSize = DrawWidth(gdi, font, cols);
			// One extra line height matches the blank line Draw leaves under the table.
			colSize.Height = Convert.ToSingle(font.Height * (mRow + 1));
			font.Dispose();
			return colSize;
		}
		private SizeF DrawWidth(System.Drawing.Graphics gdi, Font colFont, int colchars)
		{
			// Widths are measured as the wider of digit '8' and a CJK character string of the same
			// length, so columns hold either kind of text.
			string	template1 = new string('8', colchars);
			SizeF widthinchars = gdi.MeasureString(template1, colFont);

			string template2 = new string('\u4e2f', colchars);
            SizeF widthinhalfwidthchars = gdi.MeasureString(template2, colFont);
            if (widthinchars.Width >= widthinhalfwidthchars.Width)
            {
                return widthinchars;
            }
            else
            {
                return widthinhalfwidthchars;
            }
		}
	}
}
