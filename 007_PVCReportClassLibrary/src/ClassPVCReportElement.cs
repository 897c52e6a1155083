/*
 * Base report element that records which kind of element it is (table, graph, free text or page
 * break) and supplies virtual defaults for exporting and sizing that do nothing.
 */
using System.Drawing;

namespace PVCReportClassLibrary
{
    public class ClassPVCReportElement : InterfacePVCReportElement
    {
        public enum ereportelementtype
        {
            undefined,      // Corrupt definition
            table,          // Ordinary table
            graph,          // Ordinary graph
            plaintext,      // Free format text
            newpage         // New page
        }
        private ereportelementtype mType;
        //---------------------------------------------------------------
        public ClassPVCReportElement(ereportelementtype elementtype)
        {
 	        mType = elementtype;
        }
        //---------------------------------------------------------------
        public ereportelementtype ReportElement
        {
            get
            {
                return mType;
            }
        }
        //---------------------------------------------------------------
        public virtual bool Export(expaction action, exportinfo exportInfo)
        {
            // The default export writes nothing and reports success, and the default DrawSize
            // reports an empty 0 by 0 size, so an element that overrides neither produces no
            // output and takes no space.
            return true;
        }
        //---------------------------------------------------------------
        public virtual SizeF DrawSize(Graphics gdi, float Width) { return (new SizeF(0, 0)); }
    }
}
