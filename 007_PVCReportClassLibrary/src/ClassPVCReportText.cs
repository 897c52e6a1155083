/*
 * Holds report text together with its attribute word, which it inherits from ClassPVCAttributes.
 * Text arrives in an escaped form in which \hh stands for the character with that two-digit hex
 * code. It is decoded on the way in and stored plain, and pvctext re-encodes it on demand. So text
 * gives the displayable string and pvctext gives the form used for saving.
 */
using System;

namespace PVCReportClassLibrary
{
    public class ClassPVCReportText : ClassPVCAttributes
    {
        //-------------------------------------------------------
        string mText;
        //-------------------------------------------------------
        public ClassPVCReportText(string pvctext, short attribs) : base(attribs)
        {
            mText = pvcConvertEscapeSequence(pvctext);
        }
        //-------------------------------------------------------
        public string text
        {
            get
            {
                return (mText);
            }
            set
            {
                mText = value;
            }
        }
        //-------------------------------------------------------
        public string pvctext
        {
            get
            {
                // The text is re-encoded on every read rather than cached, so the result reflects
                // any later change made through text.
                return (pvcRestoreEscapeSequence(mText));
            }
            set
            {
                mText = pvcConvertEscapeSequence(value);
            }
        }
        //-------------------------------------------------------
        /* Translates any escape sequences within text */
        private string pvcConvertEscapeSequence(string line)
        {
            string Output = "";
            if (line != null && line != string.Empty)
            {
                int hpos = line.IndexOf('\\');
                // A sequence needs the backslash plus two more characters, so a backslash in
                // either of the last two positions ends the loop and is copied through with the
                // remainder.
                while (hpos >= 0 && line.Length > (hpos+2))
                {
					string hexSeq = line.Substring(hpos+1, 2);
                    if ((!Char.IsDigit(hexSeq[0]) &&
                        (hexSeq[0] < 'a' || hexSeq[0] > 'f') &&
                        (hexSeq[0] < 'A' || hexSeq[0] > 'F')) ||
                        (!Char.IsDigit(hexSeq[1]) &&
                        (hexSeq[1] < 'a' || hexSeq[1] > 'f') &&
                        (hexSeq[1] < 'A' || hexSeq[1] > 'F')))
                    {
                        // When the pair is not hex, the backslash and both following characters
                        // are copied unchanged and scanning resumes after them, so "\zz" survives
                        // as written.
                        Output += line.Substring(0, hpos + 3);
                        line = line.Substring(hpos + 3);
                        hpos = line.IndexOf('\\');
                        continue;
                    }
					// For a valid pair, "a\41b" adds "aA" here and later appends "b" as the
					// remainder, giving "aAb".
					ushort hexVal = Convert.ToUInt16(hexSeq, 16);
					char hexChar = Convert.ToChar(hexVal);
                    Output = Output + line.Substring(0, hpos) + hexChar;
                    line = line.Substring(hpos + 3);
                    hpos = line.IndexOf('\\');
                }
                Output = Output + line;             // add remainder
            }
            return(Output);
        }
        //-------------------------------------------------------
        private string pvcRestoreEscapeSequence(string Input)
        {
            string Output = "";
            for (int i = 0; i < Input.Length; i++)
            {
                char inchar = Input[i];
                // Control characters 1 to 31, the double quote and the backslash become \hh in
                // lowercase hex, so a tab gives \09, " gives \22 and \ gives \5c. NUL passes
                // through unchanged.
                if ((inchar > 0 && inchar < ' ') || inchar == '"' || inchar == '\\')
                {
                    // Every escaped character is below 0x60, so hi and lo are each a single hex
                    // digit, and decoding with pvcConvertEscapeSequence gives back the same
                    // character.
                    int hi = inchar/16;
                    int lo = inchar%16;
                    Output = Output + "\\" + Convert.ToString(hi, 16) + Convert.ToString(lo, 16);
                }
                else
                {
                    Output += Convert.ToString(inchar);
                }
            }
            return (Output);
        }
    }
}
