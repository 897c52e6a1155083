/*
 * Keeps the report title and writes it out for each export action. Save writes the quoted pvc form
 * under $PTITLE; the other outputs write the plain text bold and underlined and skip it when it is
 * empty. DrawSize measures the text wrapped to a width. Draw centres the text in the drawing
 * width, draws it only when it fits the height left, and then moves the origin down.
 */
using System;
using System.Drawing;

namespace PVCReportClassLibrary
{
	/// <summary>
	/// report titles that live in pvc reports
	/// </summary>
	public class ClassPVCReportTitle:InterfacePVCReportElement
	{
		/// <summary>
		/// setting and pvcsetting reach the plain and pvc forms of this one text object; only save
		/// reads the pvc form.
		/// </summary>
		ClassPVCReportText mTitle;

		public ClassPVCReportTitle()
		{
			mTitle = new ClassPVCReportText("", 0);
		}

		public string setting
		{
			get
			{
				return mTitle.text;
			}
			set
			{
				mTitle.text = value;
			}
		}

		public string pvcsetting
		{
			get
			{
				return mTitle.pvctext;
			}
			set
			{
				mTitle.pvctext = value;
			}
		}

		public bool Export(expaction action, exportinfo exportInfo)
		{
			bool success = false;
			if(action == expaction.save)
			{
				// save pvc file
				exportInfo.mSV.Cell("$PTITLE");
				exportInfo.mSV.CellNext();
				// The pvc text is written in double quotes as the single argument of the row.
				exportInfo.mSV.Cell("\"" + mTitle.pvctext + "\"");
				exportInfo.mSV.RowNext();
			}
			else if(action == expaction.expcsv || action == expaction.exptsv)
			{
				if(mTitle.text != string.Empty)
				{
					exportInfo.mSV.Cell(mTitle.text);
					exportInfo.mSV.RowNext();
				}
				success = true;
			}
			else if(action == expaction.exprtf)
			{
				if(mTitle.text != string.Empty)
				{
					exportInfo.mRTF.AttributeReset();
					exportInfo.mRTF.AttributeFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
					exportInfo.mRTF.Cell(mTitle.text);
				}
				success = true;
			}
			else if(action == expaction.expxlsReport)
			{
				if(mTitle.text != string.Empty)
				{
					exportInfo.mExcel.AttributeReset();
					// Excel styling is set field by field after a reset: size 12, underlined and
					// bold.
					exportInfo.mExcel.AttributeFontSize = 12;
					exportInfo.mExcel.AttributeFontUnderline = true;
					exportInfo.mExcel.AttributeFontBold = true;
					exportInfo.mExcel.Cell(mTitle.text);
					exportInfo.mExcel.RowNext();
				}
				success = true;
			}
			else if(action == expaction.expemf || action == expaction.expemfgraph || action == expaction.print)
			{
				success = true;
				// An empty title counts as success without drawing; otherwise the result is
				// whether the title fitted.
				if(mTitle.text != string.Empty)
				{
					success = Draw(ref exportInfo.drawInfo);
				}
			}
			else if(action == expaction.display)
			{
				// Display ignores the fit result and reports success.
				Draw(ref exportInfo.drawInfo);
				success = true;
			}
			return success;
		}

		public SizeF DrawSize(System.Drawing.Graphics gdi, float Width)
		{
			Font font = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, FontStyle.Bold | FontStyle.Underline);
			// The wrapping width is floored to whole units; the measured size drives both the fit
			// check and the centring in Draw.
			SizeF size = gdi.MeasureString(mTitle.text, font, (int)Math.Floor(Width));
			font.Dispose();
			return size;
		}

		private bool Draw(ref expdraw drawInfo)
		{
			bool success = false;
			if(mTitle.text != string.Empty)
			{
				System.Drawing.SolidBrush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
				System.Drawing.Font titlefont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, FontStyle.Bold | FontStyle.Underline);
				System.Drawing.SizeF targetSpace = DrawSize(drawInfo.gdi, drawInfo.drawWidth);
				if(targetSpace.Height <= drawInfo.drawHeight)
				{
					success = true;
					System.Drawing.RectangleF textArea = new RectangleF();
					System.Drawing.StringFormat format = new System.Drawing.StringFormat();
					format.Alignment = System.Drawing.StringAlignment.Center;
					textArea.Y = drawInfo.drawOrigin.Y;
					// Centring takes half the unused width: with a drawWidth of 400 and a measured
					// width of 120, the text starts 140 in from the origin.
					textArea.X = drawInfo.drawOrigin.X + (drawInfo.drawWidth - targetSpace.Width) / 2;
					textArea.Width = targetSpace.Width;
					textArea.Height = targetSpace.Height;
					drawInfo.gdi.DrawString(mTitle.text, titlefont, blackBrush, textArea, format);
					// The origin moves down only when the title was drawn, so a title too tall for
					// the space leaves the position unchanged.
					drawInfo.drawOrigin.Y += targetSpace.Height;
					format.Dispose();
				}
				titlefont.Dispose();
				blackBrush.Dispose();
			}
			return success;
		}
	}
}
