/*
 * Places one piece of styled text at a point on a graph, both for screen drawing and for export.
 * The text and its attribute word are kept in a ClassPVCReportText, and the position is kept in
 * plot units. Draw converts the position to device coordinates through the graph scale and shifts
 * it to honour the alignment bits. Export writes the same point and text in the shape that each
 * output format expects.
 */
using System.Drawing;

namespace PVCReportClassLibrary
{
    public class ClassPVCReportGraphAnnotation
    {
        //-------------------------------------------------------
        private ClassPVCReportText mGraphText;
        /// <summary>
        /// The plot-plane position of the text's anchor point, not a pixel position; it is turned
        /// into device units only when drawing.
        /// </summary>
        private PointF mPosition;   /* plane units */
        //-------------------------------------------------------
        public ClassPVCReportGraphAnnotation(PointF position, string text,
                                            short attribs)
        {
            mGraphText = new ClassPVCReportText(text, attribs);
            mPosition = position;
        }
        //-------------------------------------------------------
        public void Draw(Graphics gdi, ClassPVCReportGraphScale GraphScale)
        {
            Font txtFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.graphics, mGraphText.Style);
            // This measured box is what the alignment shifts below subtract from the anchor point.
            SizeF txtSize = gdi.MeasureString(mGraphText.text, txtFont); /* size of box containing text */

            SolidBrush txtColour = new SolidBrush(mGraphText.Colour);
            StringFormat txtFormat = new StringFormat();
            if (mGraphText.IsVertical)
            {
                txtFormat.FormatFlags = StringFormatFlags.DirectionVertical;
            }
            // The string is always drawn from its top-left corner, and alignment is applied by
            // moving the point instead. For example, text 40 pixels wide centred on an anchor at x
            // = 100 is drawn from x = 80.
            txtFormat.Alignment = StringAlignment.Near;

            PointF txtPoint = new PointF(mPosition.X, mPosition.Y); /* store start of drawing position */
            txtPoint = GraphScale.PlotPointToGDI(txtPoint);
            if (mGraphText.Align == StringAlignment.Center)
            {
                txtPoint.X -= txtSize.Width/2;
            }
            else if (mGraphText.Align == StringAlignment.Far)
            {
                txtPoint.X -= txtSize.Width;
            }

            // Line alignment works the same way on the height. Far (base or bottom) lifts the text
            // by its full height so that its lower edge sits on the anchor, and Center lifts it by
            // half.
            if (mGraphText.AlignLine == StringAlignment.Center)
            {
                txtPoint.Y -= txtSize.Height/2;
            }
            else if (mGraphText.AlignLine == StringAlignment.Far)
            {
                txtPoint.Y -= txtSize.Height;
            }
            gdi.DrawString(mGraphText.text, txtFont, txtColour, txtPoint, txtFormat);

            // The font, brush and format are all disposed before returning, so each Draw call
            // releases the GDI objects it used.
            txtFont.Dispose();
            txtColour.Dispose();
            txtFormat.Dispose();
        }
        //-------------------------------------------------------
        public void Export(expaction action, exportinfo exportInfo)
        {
            switch (action)
            {
                case expaction.save:
                    // The saved row quotes the escaped text from pvctext, in which double quotes
                    // and backslashes become \hh sequences, so the text cannot close the quoted
                    // cell early. The attribute word follows so that the styling is kept.
                    exportInfo.mSV.Cell("$PDT");    // part of save identifier
                    exportInfo.mSV.CellNext();
                    exportInfo.mSV.Cell(mPosition.X);
                    exportInfo.mSV.CellNext();
                    exportInfo.mSV.Cell(mPosition.Y);
                    exportInfo.mSV.CellNext();
                    exportInfo.mSV.Cell("\"" + mGraphText.pvctext + "\"");
                    exportInfo.mSV.CellNext();
                    exportInfo.mSV.Cell(mGraphText.PVCattributes);
                    exportInfo.mSV.RowNext();
                    break;
                case expaction.expcsv:
                case expaction.exptsv:
                    exportInfo.mSV.Cell(mPosition.X);
                    exportInfo.mSV.CellNext();
                    exportInfo.mSV.Cell(mPosition.Y);
                    exportInfo.mSV.CellNext();
                    exportInfo.mSV.Cell(mGraphText.text);
                    exportInfo.mSV.RowNext();
                    break;
                case expaction.exprtf:
                    exportInfo.mRTF.Cell(mPosition.X.ToString());
                    exportInfo.mRTF.CellNext();
                    exportInfo.mRTF.Cell(mPosition.Y.ToString());
                    exportInfo.mRTF.CellNext();
                    exportInfo.mRTF.Cell(mGraphText.text);
                    exportInfo.mRTF.RowNext();
                    break;
                case expaction.expxlsReport:  /* Excel only */
                    exportInfo.mExcel.GraphPaperAnnotate(mGraphText.text, mPosition);
                    break;
                // Table export, printing and screen display write nothing for an annotation.
                case expaction.expxlsTable:
                    break;
                case expaction.print:
                    break;
                case expaction.display:
                    break;
            }
        }
    }
}
