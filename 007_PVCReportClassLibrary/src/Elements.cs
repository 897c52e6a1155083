using System.Drawing;

namespace PVCReportClassLibrary
{
	// Structure containing variables required by Draw function for display/print
	public struct expdraw
	{
		public System.Drawing.Graphics gdi;
		public PointF	drawOrigin;	// co-ordinates of origin of drawArea
		public float drawWidth;
		public float drawHeight;
		/// <summary>
		/// The origin is copied, so moving drawOrigin later does not change the caller's point.
		/// </summary>
		public expdraw(System.Drawing.Graphics expgdi, ref System.Drawing.PointF expOrigin, float expWidth, float expHeight)
		{
			gdi = expgdi;
			drawOrigin = expOrigin;
			drawWidth = expWidth;
			drawHeight = expHeight;
		}
	}

	// Structure containing variables required by Draw function for display/print
	//	or
	// Structure containing variables required by Export for SV, RTF and Excel
	// Implemented using structure to avoid dependency of ReportElement on SV and Excel libraries
	public class exportinfo
	{
		public	expdraw	drawInfo;
		public	PVCSVClassLibrary.ClassPVCSV mSV = null;
		public	PVCExcelClassLibrary.ClassPVCExcel mExcel = null;
		public	ZenlaVan.ClassPVCRTF mRTF = null;
		public exportinfo()
		{
		}
		public exportinfo(PVCSVClassLibrary.ClassPVCSV SV)
		{
			mSV = SV;
		}
		/// <summary>
		/// drawInfo is a struct, so this stores a copy; callers must read exportInfo.drawInfo
		/// afterwards to see the advanced origin.
		/// </summary>
		public exportinfo(ref	expdraw dI)
		{
			drawInfo = dI;
		}
		public exportinfo(PVCExcelClassLibrary.ClassPVCExcel xl)
		{
			mExcel = xl;
		}
		public exportinfo(ZenlaVan.ClassPVCRTF rtf)
		{
			mRTF = rtf;
		}
	}
}
