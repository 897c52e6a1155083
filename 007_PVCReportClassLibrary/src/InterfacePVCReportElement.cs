/*
 * Contract for report elements: Export handles one expaction, and DrawSize measures the element
 * wrapped to a width.
 */
namespace PVCReportClassLibrary
{
    interface InterfacePVCReportElement
    {
        bool Export(expaction action, exportinfo exportInfo);
        System.Drawing.SizeF DrawSize(System.Drawing.Graphics gdi, float Width);
    }
}
