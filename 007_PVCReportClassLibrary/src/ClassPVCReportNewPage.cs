/*
 * Marks a page break among report elements. On save it writes a $PNP row; for print and display
 * its Export returns false.
 */
namespace PVCReportClassLibrary
{
    // Detect and format newpage reference in PVC double entry table
    public class ClassPVCReportNewPage : ClassPVCReportElement
    {
        public ClassPVCReportNewPage()
            : base(ClassPVCReportElement.ereportelementtype.newpage)
        {
        }
        public override bool Export(expaction action, exportinfo exportInfo)
        {
            bool OK = true;
            switch (action)
            {
                case expaction.save:
                    exportInfo.mSV.Cell("$PNP");
                    exportInfo.mSV.RowNext();
                    break;
                // Any other action writes nothing and returns true.
                case expaction.print:
                case expaction.display:
                    OK = false;
                    break;
            }
            return OK;
        }
    }
}
