using System.Drawing;

namespace PVCReportClassLibrary
{
    // Detect and format Footer reference in PVC double entry table
    // PageGet/PageSet
    //	PageGet(display/print)	PageSet not available
    //		track print/display Page number
    //	PageGet(save)	Page number not available
    //	PageGet(expcsv/exptsv/exprtf/expxlsReport/expxlsTable)	get page number for specfic table number
    //	PageSet(expcsv/exptsv/exprtf/expxlsReport/expxlsTable)	set page number for specfic table number
	public class ClassPVCReportFooter :  ClassPVCReportHeaderFooter, InterfacePVCReportElement
	{
		public ClassPVCReportFooter()
		{
		}
        public void Update(string raw)
        {
            Raw = raw;
        }

		///	Export method of ClassPVCReportFooter
		///
		///	action save:	Write Footer to SV
		///	action expcsv:	Write Footer to csv
		///	action exptsv:	Write Footer to tsv
		///	action expemf:	draw Footer to emf
		///	action expemfgraph:	Draw Footer to emf
		///	action print:	draw Footer for printing
		///	action display:	draw Footer for displaying
		public bool Export(expaction action, exportinfo exportInfo)
		{
			bool OK = false;
			switch (action)
			{
				case	expaction.expemf:
				case	expaction.expemfgraph:
				case	expaction.print:
				case	expaction.display:
					OK = Draw(action, ref exportInfo.drawInfo);
					break;
				default:
					OK = baseExport(action, exportInfo);
					break;
			}
			return OK;
		}
		/// <summary>Return SizeF of Footer</summary>
		/// <param name="gdi"></param>
		/// <param name="Width">Width</param>
		/// <returns>Return value of type SizeF</returns>
		/// <remarks>
		/// Size required to draw the footer given maximum width of Width
		/// </remarks>
		public SizeF DrawSize(System.Drawing.Graphics gdi, float Width)
		{
			SizeF	total;
			Font	Footerfont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.footer, System.Drawing.FontStyle.Regular);	
			total = baseDrawSize(gdi, Width, Footerfont);
			Footerfont.Dispose();
			return total;
		}
		//	Draw Footer at current position
		private bool Draw(expaction action, ref expdraw drawInfo)
		{
			bool OK = false;
			Font FooterFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.footer, System.Drawing.FontStyle.Regular);	
			// The height here is taken without the Graphics, unlike the header, so it may not
			// match the device being drawn to.
			float lineheight = FooterFont.GetHeight();

			// Without room for two lines nothing is drawn, but the origin still moves two lines
			// and false is returned.
			if (drawInfo.drawHeight >= 2.0 * lineheight)
			{
				OK = true;
                System.Drawing.Pen pen = new Pen(Color.Black);
				drawInfo.drawOrigin.Y += 0.5f * lineheight;
				drawInfo.gdi.DrawLine(pen, drawInfo.drawOrigin.X, drawInfo.drawOrigin.Y, drawInfo.drawOrigin.X + drawInfo.drawWidth, drawInfo.drawOrigin.Y);
				pen.Dispose();
				drawInfo.drawOrigin.Y += 0.5f * lineheight;
				baseDraw(action, ref drawInfo, FooterFont);
			}
			else
			{
				drawInfo.drawOrigin.Y += 2.0f * lineheight;
			}
            FooterFont.Dispose();
            return OK;
		}
	}
}
