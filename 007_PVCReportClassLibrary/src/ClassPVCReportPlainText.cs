/*
 * Report element carrying one styled text block that it saves, exports or draws. Export switches
 * on the action: save writes a $PPT row with the quoted text and its attribute code, CSV and TSV
 * write a plain row, and RTF and Excel write a cell styled from the text's font, colour and
 * emphasis. The drawing actions go through Draw, which wraps the text to the drawing width, draws
 * it only if it fits the remaining height and then moves the origin down.
 */
using System;
using System.Drawing;

using ZenlaVan;
using DorteVex;
using PVCExcelClassLibrary;
using PVCSVClassLibrary;

namespace PVCReportClassLibrary
{
    public class ClassPVCReportPlainText : ClassPVCReportElement
    {
        private ClassPVCReportText mPlaintext;




        public ClassPVCReportPlainText(string text, short attribs) :
            base(ereportelementtype.plaintext)
        {
            mPlaintext = new ClassPVCReportText(text, attribs);
        }

        public override bool Export(expaction action, exportinfo exportInfo)
        {
            // res starts true, so every action reports success, empty text included, unless Draw
            // is called and fails.
            bool res = true;
            Font pf;
            switch (action)
            {
                case expaction.save:
                    exportInfo.mSV.Cell("$PPT");  //notes
                    exportInfo.mSV.CellNext();
                    // Save writes the pvctext form, not the plain text used by the other exports.
                    exportInfo.mSV.Cell("\"" + mPlaintext.pvctext + "\"");  //notes
                    exportInfo.mSV.CellNext();
                    exportInfo.mSV.Cell(mPlaintext.PVCattributes.ToString());  //notes
                    exportInfo.mSV.RowNext();
                    break;
                case expaction.expcsv:
                case expaction.exptsv:
                    // The row is always ended, so empty text still produces a blank line.
                    exportInfo.mSV.Cell(mPlaintext.text);
                    exportInfo.mSV.RowNext();
                    break;
                case expaction.expemf:
                case expaction.expemfgraph:
                case expaction.print:
                case expaction.display:
                    // Empty text skips Draw, so the origin does not move and res stays true.
                    if (mPlaintext.text != string.Empty)
                        res = Draw(ref exportInfo.drawInfo);
                    break;
                case expaction.exprtf:
                    if (mPlaintext.text != string.Empty)
                    {
                        // The RTF cell takes the text's own style at normal size together with its
                        // colour.
                        pf = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, mPlaintext.Style);
                        exportInfo.mRTF.AttributeReset();
                        exportInfo.mRTF.AttributeFont = pf;
                        exportInfo.mRTF.AttributeColour = mPlaintext.Colour;
                        exportInfo.mRTF.Cell(mPlaintext.text);
                    }
                    break;
                case expaction.expxlsReport:
                    if (mPlaintext.text != string.Empty)
                    {
                        exportInfo.mExcel.AttributeReset();
                        exportInfo.mExcel.AttributeFontColour = mPlaintext.Colour;
                        exportInfo.mExcel.AttributeFontBold = mPlaintext.FontBold;
                        exportInfo.mExcel.AttributeFontItalic = mPlaintext.FontItalic;
                        exportInfo.mExcel.AttributeFontUnderline = mPlaintext.FontUnderline;
                        exportInfo.mExcel.Cell(mPlaintext.text);
                    }
                    break;
            }
            return res;
        }



        public override SizeF DrawSize(Graphics gdi, float Width)
        {
            // Measures with the text's own style at the drawing width rounded down, e.g. 120.7
            // becomes 120.
            return gdi.MeasureString(mPlaintext.text, ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, mPlaintext.Style), (int)Math.Floor(Width));
        }

        private bool Draw(ref expdraw drawInfo)
        {
            bool res = false;
            if (mPlaintext.text != string.Empty)
                {
                SolidBrush pBrush = new SolidBrush(mPlaintext.Colour);
                Font pf = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, mPlaintext.Style);
                SizeF msize = this.DrawSize(drawInfo.gdi, drawInfo.drawWidth);
                // Text taller than the remaining height is not drawn, the origin stays put and
                // false is returned.
                if (msize.Height <= drawInfo.drawHeight)
                    {
                    res = true;
                    RectangleF rect = new RectangleF();
                    StringFormat strFormat = new StringFormat();
                    // The rectangle spans the full drawWidth, so the text's alignment is applied
                    // across the whole column.
                    strFormat.Alignment = mPlaintext.Align;

                    rect.Y = drawInfo.drawOrigin.Y;
                    rect.X = drawInfo.drawOrigin.X;
                    rect.Width = drawInfo.drawWidth;
                    rect.Height = msize.Height;
                    drawInfo.gdi.DrawString(mPlaintext.text, pf, pBrush, rect, strFormat);
                    strFormat.Dispose();
                    drawInfo.drawOrigin.Y += msize.Height;
                    }
                pf.Dispose();
                pBrush.Dispose();
                }
            return res;
            }
    }
}
