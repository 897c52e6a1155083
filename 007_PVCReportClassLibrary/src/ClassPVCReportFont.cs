/*
 * Builds a new generic sans-serif Font for a report role: normal is 10 point, header 12 point, and
 * footer, graphics and any other value 8.25 point. Each call returns a fresh Font that the caller
 * owns and must dispose.
 */
using System.Drawing;

namespace PVCReportClassLibrary
{
    class ClassPVCReportFont
    {
        public enum fonttype
        {
            normal,
            header,
            footer,
            graphics
        }
        static public Font Get(fonttype ft, FontStyle style)
        {
            Font user;
            FontFamily fb = FontFamily.GenericSansSerif;
            if (ft == fonttype.normal)
            {
                user = new Font(fb, 10, style);
            }
            else
                if (ft == fonttype.header)
                {
                    // The OR keeps any requested style such as italic while always adding bold.
                    user = new Font(fb, 12, style | FontStyle.Bold);
                }
                else
                    if (ft == fonttype.footer)
                    {
                        user = new Font(fb, 8.25F, style);
                    }
                    else
                        if (ft == fonttype.graphics)
                        {
                            user = new Font(fb, 8.25F, style);
                        }
                        else
                        {
                            user = new Font(fb, 8.25F, style);
                        }
            return user;
        }

    }
}
