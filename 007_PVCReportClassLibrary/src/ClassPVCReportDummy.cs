/*
 * Implements a report element that holds one optional string and renders it in 10-point sans-serif
 * italic, or as the nearest equivalent in each export format. Export sends each action to the
 * matching writer in the export info: separated-value rows, RTF cells, Excel cells at 8-point
 * italic, or GDI drawing through Draw, which measures with DrawSize first. Empty text writes and
 * draws nothing but is still reported as success, except for save, which always returns false.
 */
using System;
using System.Drawing;
using ZenlaVan;
using DorteVex;
using PVCExcelClassLibrary;
using PVCSVClassLibrary;

namespace PVCReportClassLibrary
{
    public class ClassPVCReportDummy : InterfacePVCReportElement
    {
        /// <summary>
        /// Text read and replaced through setting; it starts empty, and empty text turns every
        /// export action into a no-op.
        /// </summary>
        string mText;

        public ClassPVCReportDummy()
        {
            mText = "";
        }
        public string setting
        {
            get{ return mText; }
            set { mText = value; }
        }

        public bool Export(PVCReportClassLibrary.expaction action, exportinfo exportInfo)
		{
			bool res = false;
			switch (action)
				{
				// Save writes nothing and leaves res false, so it is the one handled action that
				// reports failure.
				case expaction.save:
					break;
				case expaction.expcsv:
				case expaction.exptsv:
                    if (mText != string.Empty)
                    {
                        exportInfo.mSV.Cell(mText);
                        // The row is only advanced when a cell was written, so empty text leaves
                        // no blank row in the output.
                        exportInfo.mSV.RowNext();
                    }
					res = true;
					break;
                case expaction.exprtf:
                    if (mText != string.Empty)
                    {
                        exportInfo.mRTF.AttributeReset();
                        exportInfo.mRTF.AttributeFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, FontStyle.Italic);
                        exportInfo.mRTF.Cell(mText);
                    }
                    res = true;
					break;
                case expaction.expxlsReport:
                    if (mText != string.Empty)
                    {
                        exportInfo.mExcel.AttributeReset();
                        exportInfo.mExcel.AttributeFontSize = 8;
                        exportInfo.mExcel.AttributeFontItalic = true;
                        exportInfo.mExcel.Cell(mText);
                        exportInfo.mExcel.RowNext();
                    }
                    res = true;
					break;
				case expaction.expemf:
				case expaction.expemfgraph:
				case expaction.print:
					res = true;
                    if (mText != string.Empty)
                        res = this.Draw(ref exportInfo.drawInfo);
					break;
                case expaction.display:
                    // Display discards Draw's result, so text that does not fit still counts as
                    // exported.
                    this.Draw(ref exportInfo.drawInfo);
                    res = true;
					break;
				}
			return res;
		}

        public SizeF DrawSize(Graphics gdi,  float Width)
		{
			Font font = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, FontStyle.Italic);
			// The width is rounded up to a whole number for wrapping, e.g. 120.2 becomes 121; the
			// font is disposed once measured.
			SizeF size = gdi.MeasureString(mText, font, (int)Math.Ceiling(Width));
			font.Dispose();
			return size;
		}

        private bool Draw(ref expdraw drawInfo)
        {
			bool res = false;
			if (mText != string.Empty)
				{
                    SolidBrush cBrush = new SolidBrush(Color.Black);
                    Font normalf = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, FontStyle.Italic);
                    // Measured with the same font and width used below, so the height test matches
                    // what is drawn.
                    SizeF msize = this.DrawSize(drawInfo.gdi, drawInfo.drawWidth);
                    if (msize.Height <= drawInfo.drawHeight)
					    {
						    res = true;
						    RectangleF rect = new RectangleF();
						    StringFormat strFormat = new StringFormat();
						    strFormat.Alignment = StringAlignment.Near;

						    rect.Y = drawInfo.drawOrigin.Y;
						    rect.X = drawInfo.drawOrigin.X;
						    // The rectangle is only as wide as the measured text, not the full
						    // drawWidth.
						    rect.Width = msize.Width;
						    rect.Height = msize.Height;
						    drawInfo.gdi.DrawString(mText, normalf, cBrush, rect, strFormat);
					    }
                    // The origin moves down by the text height even when the text did not fit and
                    // nothing was drawn.
                    drawInfo.drawOrigin.Y += msize.Height;

                    normalf.Dispose();
                    cBrush.Dispose();

				}
            return res;
        }
        

    }
}
