using System.Drawing;

namespace PVCReportClassLibrary
{
    // Detect and format Header reference in PVC double entry table
    // PageGet/PageSet
    //	PageGet(display/print)	PageSet not available
    //		track print/display Page number
    //	PageGet(save)	Page number not available
    //	PageGet(expcsv/exptsv/exprtf/expxlsReport/expxlsTable)	get page number for specfic table number
    //	PageSet(expcsv/exptsv/exprtf/expxlsReport/expxlsTable)	set page number for specfic table number
	public class ClassPVCReportHeader :  ClassPVCReportHeaderFooter, InterfacePVCReportElement
	{
		public ClassPVCReportHeader()
		{
		}
        public void Update(string raw)
        {
            Raw = raw;
        }

		///	Export method of ClassPVCReportHeader
		///
		///	action save:	Write header to SV
		///	action expcsv:	Write header to csv
		///	action exptsv:	Write header to tsv
		///	action expemf:	draw header to emf
		///	action expemfgraph:	Draw header to emf
		///	action print:	draw header for printing
		///	action display:	draw header for displaying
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
		/// <summary>Return SizeF of Header</summary>
		/// <param name="gdi"></param>
		/// <param name="Width">Width</param>
		/// <returns>Return value of type SizeF</returns>
		/// <remarks>
		/// Size required to draw the header given maximum width of Width
		/// </remarks>
		public SizeF DrawSize(System.Drawing.Graphics gdi, float Width)
		{
			SizeF	total;
			Font	headerfont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.header, System.Drawing.FontStyle.Regular);	
			total = baseDrawSize(gdi, Width, headerfont);
			headerfont.Dispose();
			return total;
		}
		//	Draw Header at current position
		private bool Draw(expaction action, ref expdraw drawInfo)
		{
			bool OK = false;
			Font headerfont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.header, System.Drawing.FontStyle.Regular);	
			float lineheight = headerfont.GetHeight(drawInfo.gdi);

			// Without room for two lines nothing is drawn, but the origin still moves two lines
			// and false is returned.
			if (drawInfo.drawHeight >= 2.0 * lineheight)
			{
				OK = true;
				baseDraw(action, ref drawInfo, headerfont);
                System.Drawing.Pen pen = new Pen(Color.Black);
                drawInfo.drawOrigin.Y += 1.5f * lineheight;
				drawInfo.gdi.DrawLine(pen, drawInfo.drawOrigin.X, drawInfo.drawOrigin.Y, drawInfo.drawOrigin.X + drawInfo.drawWidth, drawInfo.drawOrigin.Y);
				pen.Dispose();
				drawInfo.drawOrigin.Y += 0.5f * lineheight;
			}
			else
			{
				drawInfo.drawOrigin.Y += 2.0f * lineheight;
			}
			headerfont.Dispose();
			return OK;
		}
	}
}
