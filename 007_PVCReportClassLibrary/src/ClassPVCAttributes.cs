/*
 * Decodes a 16-bit attribute word into drawing settings for report text: colour in bits 0-3, font
 * style in bits 4-6, horizontal alignment in bits 8-9 plus separate flags, and line alignment in
 * bits 12-14. The word is fixed at construction and every property masks it afresh, so the object
 * never changes after it is built. Each getter maps one bit field onto a System.Drawing value, and
 * the static pvccolour works the other way, for colour alone.
 */
using System.Drawing;

namespace PVCReportClassLibrary
{
    public class ClassPVCAttributes
    {
        //-------------------------------------------------------
        private const short pvccolour_mask      = 0x000f;      /* bits 0-3 */
        private const short pvccolour_black     = 0x0000;
        private const short pvccolour_red       = 0x0001;
        private const short pvccolour_green     = 0x0002;
        private const short pvccolour_blue      = 0x0003;
        /// <summary>
        /// Bold, underline and italic are independent flags within the style field, so they can be
        /// combined; for example 0x0030 gives bold plus underline.
        /// </summary>
        private const short pvcstyle_mask       = 0x0070;      /* bits 4-6 */
        private const short pvcstyle_plain      = 0x0000;
        private const short pvcstyle_bold       = 0x0010;
        private const short pvcstyle_underline  = 0x0020;
        private const short pvcstyle_italic     = 0x0040;
        /// <summary>
        /// The clip flag is bit 7, outside the style mask, and is reported only through
        /// IsClipFormat.
        /// </summary>
        private const short pvcstyle_clip       = 0x0080;           /* clip not implemented */
        /// <summary>
        /// Alignment is a 2-bit code, and split uses both bits, so testing for it needs the mask
        /// and an equality check rather than a single-bit test.
        /// </summary>
        private const short pvcalign_mask       = 0x0300;       /* bits 8-9 */
        private const short pvcalign_left       = 0x0000;
        private const short pvcalign_right      = 0x0100;
        private const short pvcalign_centre     = 0x0200;
        private const short pvcalign_split      = 0x0300;       /* numeric */
        /// <summary>
        /// Bit 10 is a flag of its own, outside the alignment mask, so it can be combined with any
        /// of the four alignment codes.
        /// </summary>
        private const short pvcalign_number     = 0x0400;       /* numeric decimal point */
        private const short pvc_ignorewidth     = 0x0800;       /* text may wind past text cell boundary */
        private const short pvctext_vertical    = 0x0800;       /* rotation 90 degrees */
        /// <summary>
        /// Line alignment codes are compared against the whole masked value, so only the single
        /// values below are recognised; a word with both 0x1000 and 0x4000 set masks to 0x5000 and
        /// falls back to top.
        /// </summary>
        private const short pvcvalign_mask      = 0x7000;       /* bits 12-14*/
        private const short pvcvalign_top       = 0x0000;
        private const short pvcvalign_base      = 0x1000;
        private const short pvcvalign_bottom    = 0x2000;
        private const short pvcvalign_mid       = 0x4000;

        /// <summary>
        /// The raw attribute word, handed back unchanged through PVCattributes so that it can be
        /// written out again.
        /// </summary>
        private short mAttributes;
        //-------------------------------------------------------
        public ClassPVCAttributes(short pvcattributes)
        {
            mAttributes = pvcattributes;
        }
        //-------------------------------------------------------
        public short PVCattributes
        {
            get
            {
                return (mAttributes);
            }
        }
        //-------------------------------------------------------
        public Color Colour
        {
            get
            {
                Color retColour = Color.Black;
                // Worked example: the word 0x0213 masks to 3, which gives blue; the centre
                // alignment and bold bits in the same word play no part here.
                switch (mAttributes & pvccolour_mask)
                {
                    case pvccolour_red:     retColour = Color.Red; break;
                    case pvccolour_green:   retColour = Color.Green; break;
                    case pvccolour_blue:    retColour = Color.Blue; break;
                    default:                retColour = Color.Black; break;
                }
                return (retColour);
            }
        }

        //-------------------------------------------------------
        public System.Drawing.FontStyle Style
        {
            get
            {
                // Each set flag is ORed in, so the word 0x0050 yields Bold | Italic.
                FontStyle retStyle = FontStyle.Regular;
                if ((mAttributes & pvcstyle_bold) == pvcstyle_bold)
                {
                    retStyle |= FontStyle.Bold;
                }
                if ((mAttributes & pvcstyle_underline) == pvcstyle_underline)
                {
                    retStyle |= FontStyle.Underline;
                }
                if ((mAttributes & pvcstyle_italic) == pvcstyle_italic)
                {
                    retStyle |= FontStyle.Italic;
                }
                return (retStyle);
            }
        }
        public bool FontBold
        {
            get
            {
                return((mAttributes & pvcstyle_bold) == pvcstyle_bold);
            }
        }
        public bool FontUnderline
        {
            get
            {
                return((mAttributes & pvcstyle_underline) == pvcstyle_underline);
            }
        }
        public bool FontItalic
        {
            get
            {
                return ((mAttributes & pvcstyle_italic) == pvcstyle_italic);
            }
        }

        //-------------------------------------------------------
        public System.Drawing.StringAlignment Align
        {
            get 
            { 
                StringAlignment retAlign;
                // Right maps to Far and centre to Center. Left and split both fall to Near, and
                // split can be told apart only through IsSplitFormat.
                switch(mAttributes & pvcalign_mask)
                {
                    case pvcalign_right:
                        retAlign = StringAlignment.Far;
                        break;
                    case pvcalign_centre:
                        retAlign = StringAlignment.Center;
                        break;
                    default:
                        retAlign = StringAlignment.Near;
                        break;
                }
                return (retAlign); 
            }
        }
        //-------------------------------------------------------
        public bool IsSplitFormat
        {
            get
            {
                return ((mAttributes & pvcalign_mask) == pvcalign_split);
            }
        }
        public bool IsDecimalPointFormat
        {
            get
            {
                // A single-bit test of bit 10, independent of whichever alignment code is in bits
                // 8-9.
                return((mAttributes & pvcalign_number) == pvcalign_number);
            }
        }
        public bool IsClipFormat
        {
            get
            {
                return ((mAttributes & pvcstyle_clip) == pvcstyle_clip);
            }
        }
        public bool IsIgnoreWidth
        {
            get
            {
                return ((mAttributes & pvc_ignorewidth) == pvc_ignorewidth);
            }
        }
        public bool IsVertical
        {
            get
            {
                return ((mAttributes & pvctext_vertical) == pvctext_vertical);
            }
        }
        //-------------------------------------------------------
        public System.Drawing.StringAlignment AlignLine
        {
            get
            {
                StringAlignment retAlign = StringAlignment.Near;
                // Base and bottom both give Far and mid gives Center. Top (zero), or any
                // combination not listed, keeps the Near default.
                switch (mAttributes & pvcvalign_mask)
                {
                    case pvcvalign_base:
                        retAlign = StringAlignment.Far;
                        break;
                    case pvcvalign_bottom:
                        retAlign = StringAlignment.Far;
                        break;
                    case pvcvalign_mid:
                        retAlign = StringAlignment.Center;
                        break;
                }
                return (retAlign);
            }
        }
        //-------------------------------------------------------
        public static short pvccolour(Color colour)
        {
            // The inverse of Colour for the three named colours; any colour that does not compare
            // equal to Red, Green or Blue returns the black code 0.
            short pvcColour = pvccolour_black;
            if (colour == Color.Red)        pvcColour = pvccolour_red;
            else if (colour == Color.Green)    pvcColour = pvccolour_green;
            else if (colour == Color.Blue)     pvcColour = pvccolour_blue;
            return (pvcColour);
        }
    }
}
