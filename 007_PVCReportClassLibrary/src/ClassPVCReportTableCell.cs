/*
 * Draws one table cell's text into a rectangle with GDI+, in one of three modes picked by flags
 * from the base text class: split at the first space with the two parts pinned to opposite edges,
 * lined up on a decimal separator in fixed-width slots, or plain alignment. Draw makes a brush,
 * font and string format on each call and disposes them before it returns.
 */
using System;
using System.Drawing;

namespace PVCReportClassLibrary
{
    public class ClassPVCReportTableCell : ClassPVCReportText
    {
        /// <summary>
        /// Starts false and is only stored and exposed in this class.
        /// </summary>
        private bool mBoxed;

        public ClassPVCReportTableCell(string text, Int16 attribs)
            : base(text, attribs)
        {
            mBoxed = false;
        }

        public bool boxed
        {
            get { return mBoxed; }
            set { mBoxed = value; }
        }

        /// <summary>
        /// WidthLeft and WidthRight are digit counts, not pixels; the return value is true on every
        /// path.
        /// </summary>
        public bool Draw(Graphics gdi, RectangleF drawLayout, int WidthLeft, int WidthRight)
        {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(Colour);
            System.Drawing.Font font = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, Style);
            StringFormat fmt = new StringFormat();

            if (IsSplitFormat)
            {
                string left = "";
                string right = text;

                // Only the first space splits, so "abc def ghi" gives "abc" at the near edge and
                // "def ghi" at the far edge; with no space the whole text goes to the far edge.
                int posn = text.IndexOf(' ');
                if (posn >= 0)
                {
                    left = text.Substring(0, posn);
                    right = text.Substring(posn + 1);
                }
                fmt.Alignment = StringAlignment.Far;
                gdi.DrawString(right, font, brush, drawLayout, fmt);
                fmt.Alignment = StringAlignment.Near;
                gdi.DrawString(left, font, brush, drawLayout, fmt);
            }
            else if (IsDecimalPointFormat)
            {
                // The slot widths are measured from runs of '8', so cells in a column given the
                // same counts share the same separator position.
                string prefix = new string('8', WidthRight);
                SizeF rightstrSize = gdi.MeasureString(prefix, font);
                RectangleF rightLayout = new RectangleF();
                rightLayout.X = drawLayout.X + drawLayout.Width - rightstrSize.Width;
                rightLayout.Y = drawLayout.Y;
                rightLayout.Width = rightstrSize.Width;
                rightLayout.Height = drawLayout.Height;

                string split = ".";
                int posn = text.IndexOf(split);
                // A '.' is looked for first, then a ','.
                if (posn < 0)
                {
                    split = ",";
                    posn = text.IndexOf(split);
                    // With neither found, posn stays negative, so only the whole text is drawn
                    // left of the separator slot; whole numbers still line up with decimals.
                    if (posn < 0)
                        split = System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;
                }
                SizeF splitstrSize = gdi.MeasureString(split, font, Convert.ToInt32(drawLayout.Width), StringFormat.GenericTypographic);
                RectangleF splitLayout = new RectangleF();
                splitLayout.X = rightLayout.X - splitstrSize.Width;
                splitLayout.Y = drawLayout.Y;
                splitLayout.Width = splitstrSize.Width;
                splitLayout.Height = drawLayout.Height;

                prefix = new string('8', WidthLeft);
                SizeF leftstrSize = gdi.MeasureString(prefix, font);
                RectangleF leftLayout = new RectangleF();
                // Example "12.50" with WidthLeft 4 and WidthRight 2: "50" sits near-aligned in a
                // slot as wide as "88" at the right edge, "." is centered just left of it, and
                // "12" is far-aligned in a slot as wide as "8888".
                leftLayout.X = splitLayout.X - leftstrSize.Width;
                leftLayout.Y = drawLayout.Y;
                leftLayout.Width = leftstrSize.Width;
                leftLayout.Height = drawLayout.Height;

                string left = text;
                string right = "";
                if (posn >= 0)
                {
                    right = text.Substring(posn + 1);
                    left = text.Substring(0, posn);
                    fmt.Alignment = StringAlignment.Near;
                    gdi.DrawString(right, font, brush, rightLayout, fmt);
                    fmt.Alignment = StringAlignment.Center;
                    gdi.DrawString(split, font, brush, splitLayout, fmt);
                }
                fmt.Alignment = StringAlignment.Far;
                gdi.DrawString(left, font, brush, leftLayout, fmt);
            }
            else
            {
                fmt.Alignment = Align;
                gdi.DrawString(text, font, brush, drawLayout, fmt);
            }
            font.Dispose();
            brush.Dispose();
            fmt.Dispose();
            return true;
        }
    }
}
