/*
 * Holds the left, centre and right texts of a header or footer and turns them into drawn text or
 * export rows. Raw splits tab-separated input into the three fields, and the header and footer
 * subclasses call baseDraw and baseExport to write them out. Each export action has its own page
 * counter. Every draw or export of a header or footer raises that counter once, and only then is
 * any %P in a field replaced by its value.
 */
using System;
using System.Drawing;

namespace PVCReportClassLibrary
{
	// Common handling of the left, centre and right fields of headers and footers
	//	and of the page numbers tracked per export action
	public class ClassPVCReportHeaderFooter
	{
		private string[]	mFields;
		/// <summary>
		/// One page counter per export action, stored at index (int)action - 1. The counters last
		/// as long as the object and change only through PageSet and the draw or export paths.
		/// </summary>
		private int[]		mPages;
		private int			mPagesTotal = 9;

		public ClassPVCReportHeaderFooter()
		{
			mFields = new string[] { "", "", "" };
			mPages = new int[mPagesTotal];
			for (int page = 0; page < mPagesTotal; page++)
			{
				mPages[page] = 0;
			}
		}

		// split tab separated raw text into left, centre and right fields
		protected string Raw
		{
			set
			{
				ClassPVCReportText raw = new ClassPVCReportText(value, 0);
				if (raw.text.Length > 0)
				{
					// Example: "Date\tTitle\tPage %P" sets Left to "Date", Centre to "Title" and
					// Right to "Page %P". An empty segment, as in "\tTitle", leaves that field at
					// its previous value, and empty input changes nothing.
					int tab = raw.text.IndexOf('\t');
					if (tab < 0)
					{
						Left = raw.text;
					}
					else
					{
						if (tab > 0)
						{
							Left = raw.text.Substring(0, tab);
						}
						raw.text = raw.text.Substring(tab + 1);
						tab = raw.text.IndexOf('\t');
						if (tab < 0)
						{
							Centre = raw.text;
						}
						else
						{
							if (tab > 0)
							{
								Centre = raw.text.Substring(0, tab);
							}
							// Everything after the second tab becomes Right, including any further
							// tabs.
							Right = raw.text.Substring(tab + 1);
						}
					}
				}
			}
		}

		public string Left
		{
			get
			{
				return mFields[0];
			}
			set
			{
				mFields[0] = value;
			}
		}
		public string Centre
		{
			get
			{
				return mFields[1];
			}
			set
			{
				mFields[1] = value;
			}
		}
		public string Right
		{
			get
			{
				return mFields[2];
			}
			set
			{
				mFields[2] = value;
			}
		}

		// get page number tracked for the export action
		public int PageGet(expaction id)
		{
			// Actions numbered 1 to 9 map to counters 0 to 8. For any other value the numeric
			// action itself is returned.
			int page = (int)id;
			if (page > 0 && page <= mPagesTotal) page = mPages[page - 1];
			return page;
		}
		// set page number tracked for the export action
		public void PageSet(expaction id, int value)
		{
			int page = (int)id;
			if (page > 0 && page <= mPagesTotal) mPages[page - 1] = value;
		}

		//	Draw the fields at current position
		protected void baseDraw(expaction action, ref expdraw drawInfo, Font drawFont)
		{
			SizeF size = new SizeF();
			RectangleF area = new RectangleF();
			SolidBrush brush = new SolidBrush(Color.Black);
			StringFormat format = new StringFormat();
			area.Y = drawInfo.drawOrigin.Y;
			area.Height = drawInfo.drawHeight;
			string text;
			int pageindex = (int)action;
			if (pageindex > 0 && pageindex <= mPagesTotal) pageindex--;
			// The counter is incremented before formatting, so a counter that starts at 0 shows
			// page 1 on the first draw for that action.
			mPages[pageindex]++;
			if (Right != string.Empty)
			{
				text = FieldUpdatePage(Right, pageindex);
				format.Alignment = StringAlignment.Far;
				size = drawInfo.gdi.MeasureString(text, drawFont);
				// Right text sits flush with the right edge: with drawWidth 600 and a measured
				// width of 120, it starts at origin X + 480.
				area.X = drawInfo.drawOrigin.X + drawInfo.drawWidth - size.Width;
				area.Width = size.Width;
				drawInfo.gdi.DrawString(text, drawFont, brush, area, format);
			}
			if (Left != string.Empty)
			{
				text = FieldUpdatePage(Left, pageindex);
				format.Alignment = StringAlignment.Near;
				size = drawInfo.gdi.MeasureString(text, drawFont);
				area.X = drawInfo.drawOrigin.X;
				area.Width = size.Width;
				drawInfo.gdi.DrawString(text, drawFont, brush, area, format);
			}
			if (Centre != string.Empty)
			{
				text = FieldUpdatePage(Centre, pageindex);
				format.Alignment = StringAlignment.Center;
				size = drawInfo.gdi.MeasureString(text, drawFont);
				// A 100-wide text in a 600-wide area starts at origin X + 250.
				area.X = drawInfo.drawOrigin.X + (drawInfo.drawWidth - size.Width) / 2f;
				area.Width = size.Width;
				drawInfo.gdi.DrawString(text, drawFont, brush, area, format);
			}
			brush.Dispose();
			format.Dispose();
		}

		// replace %P in field by the page number
		private string FieldUpdatePage(string field, int pageindex)
		{
			string result;
			// Only the first %P is replaced, so "Page %P" with a counter of 3 gives "Page 3".
			int pos = field.IndexOf("%P");
			if (pos >= 0)
			{
				result = field.Substring(0, pos) + mPages[pageindex].ToString() + field.Substring(pos + 2);
			}
			else
			{
				result = field;
			}
			return result;
		}

		//	Export the fields for non drawing actions
		protected bool baseExport(expaction action, exportinfo exportInfo)
		{
			bool OK = false;
			ClassPVCReportText text;
			int pageindex;
			switch (action)
			{
				// Save writes the fields as one quoted cell in pvctext form and uses no page
				// counter.
				case	expaction.save:
					text = new ClassPVCReportText(" ", 0);
					text.text = Left;
					if (Centre != string.Empty || Right != string.Empty)
					{
						// Fields are joined with tabs, which save as \09; Right is omitted when
						// empty, Centre only when both are.
						text.text = text.text + "\t" + Centre;
						if (Right != string.Empty)
						{
							text.text = text.text + "\t" + Right;
						}
					}
					exportInfo.mSV.Cell("\"" + text.pvctext + "\"");
					OK = true;
					break;
				case	expaction.expcsv:
				case	expaction.exptsv:
					pageindex = (int)action;
					// Each of these export branches raises its own action's counter once per
					// header or footer written, so %P numbers successive exported headers or
					// footers.
					pageindex--;
					mPages[pageindex]++;
					exportInfo.mSV.Cell(FieldUpdatePage(Left, pageindex));
					exportInfo.mSV.CellNext();
					exportInfo.mSV.Cell(FieldUpdatePage(Centre, pageindex));
					exportInfo.mSV.CellNext();
					exportInfo.mSV.Cell(FieldUpdatePage(Right, pageindex));
					exportInfo.mSV.RowNext();
					OK = true;
					break;
				case	expaction.exprtf:
					pageindex = (int)action;
					pageindex--;
					mPages[pageindex]++;
					exportInfo.mRTF.AttributeReset();
					exportInfo.mRTF.Cell(FieldUpdatePage(Left, pageindex));
					exportInfo.mRTF.CellNext();
					exportInfo.mRTF.Cell(FieldUpdatePage(Centre, pageindex));
					exportInfo.mRTF.CellNext();
					exportInfo.mRTF.Cell(FieldUpdatePage(Right, pageindex));
					exportInfo.mRTF.RowNext();
					OK = true;
					break;
				case	expaction.expxlsReport:
					pageindex = (int)action;
					pageindex--;
					mPages[pageindex]++;
					// Excel output is its own one-row, three-column table with bold, bordered
					// cells.
					exportInfo.mExcel.TableStart(1, 3);
					exportInfo.mExcel.AttributeReset();
					exportInfo.mExcel.AttributeFontBold = true;
					exportInfo.mExcel.AttributeCellBorder = true;
					exportInfo.mExcel.Cell(FieldUpdatePage(Left, pageindex));
					exportInfo.mExcel.CellNext();
					exportInfo.mExcel.Cell(FieldUpdatePage(Centre, pageindex));
					exportInfo.mExcel.CellNext();
					exportInfo.mExcel.Cell(FieldUpdatePage(Right, pageindex));
					exportInfo.mExcel.RowNext();
					exportInfo.mExcel.TableDone();
					OK = true;
					break;
				// These actions write nothing and return false, and so does any action not listed
				// here.
				case	expaction.expxlsTable:
					break;
				case	expaction.print:
					break;
				case	expaction.display:
					break;
			}
			return OK;
		}

		//	Return size required to draw the fields given maximum width of Width
		protected SizeF baseDrawSize(System.Drawing.Graphics gdi, float Width, Font drawFont)
		{
			string line;
			SizeF size;
			line = string.Concat(new string[] { Left, " ", Centre, " ", Right });
			// The line is measured wrapped at Width rounded up. Its height is doubled to cover the
			// spacing and separator line that the Header and Footer Draw methods add.
			size = gdi.MeasureString(line, drawFont, (int)Math.Ceiling((double)Width));
			size.Height *= 2f;
			return size;
		}
	}
}
