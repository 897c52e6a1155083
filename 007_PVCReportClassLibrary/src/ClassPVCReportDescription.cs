/*
 * Keeps one description text for a pvc report and writes it out for each export action. Save
 * writes the quoted pvc form under a $PDESCRIPTION tag. CSV/TSV, RTF, Excel and drawn output use
 * the plain text in italic and skip it when it is empty. DrawSize measures the italic text wrapped
 * to a width. Draw uses that measure both to check that the text fits the height left and to move
 * the drawing origin down.
 */
using System;
using System.Drawing;

namespace PVCReportClassLibrary
{
	/// <summary>
	/// descriptions in pvc reports
	/// </summary>
	public class ClassPVCReportDescription:InterfacePVCReportElement
	{
		/// <summary>
		/// Wraps both forms of the text: setting reaches the plain text used by display and export,
		/// and pvcsetting reaches the pvc form, which only save writes.
		/// </summary>
		ClassPVCReportText mDescription;
		
		public ClassPVCReportDescription()
		{
			mDescription = new ClassPVCReportText("", 0);
		}

		public string setting
		{
			get
			{
				return mDescription.text;
			}
			set
			{
				mDescription.text = value;
			}
		}

		public string pvcsetting
		{
			get
			{
				return mDescription.pvctext;
			}
			set
			{
				mDescription.pvctext = value;
			}
		}

		public bool Export(expaction action, exportinfo exportInfo)
		{
			bool success = false;
			if(action == expaction.save)
			{
				// save pvc file
				exportInfo.mSV.Cell("$PDESCRIPTION");
				exportInfo.mSV.CellNext();
				// The pvc text is written in double quotes as the single argument of the row.
				exportInfo.mSV.Cell("\"" + mDescription.pvctext + "\"");
				exportInfo.mSV.RowNext();
				success = true;
			}
			else if(action == expaction.expcsv || action == expaction.exptsv)
			{
				if(mDescription.text != string.Empty)
				{
					exportInfo.mSV.Cell(mDescription.text);
					exportInfo.mSV.RowNext();
				}
				success = true;
			}
			else if(action == expaction.exprtf)
			{
				if(mDescription.text != string.Empty)
				{
					exportInfo.mRTF.AttributeReset();
					exportInfo.mRTF.AttributeFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, System.Drawing.FontStyle.Italic);
					exportInfo.mRTF.Cell(mDescription.text);
				}
				success = true;
			}
			else if(action == expaction.expxlsReport)
			{
				if(mDescription.text != string.Empty)
				{
					exportInfo.mExcel.AttributeReset();
					exportInfo.mExcel.AttributeFontSize = 8;
					exportInfo.mExcel.AttributeFontItalic = true;
					exportInfo.mExcel.Cell(mDescription.text);
					exportInfo.mExcel.RowNext();
				}
				success = true;
			}
			else if(action == expaction.expemf || action == expaction.expemfgraph || action == expaction.print)
			{
				success = true;
				// Empty text counts as success with nothing drawn; otherwise the result is false
				// when the text is taller than the space left.
				if(mDescription.text != string.Empty)
				{
					success = Draw(ref exportInfo.drawInfo);
				}
			}
			else if(action == expaction.display)
			{
				// Display ignores whether the text fitted and always reports success.
				Draw(ref exportInfo.drawInfo);
				success = true;
			}
			return success;
		}

		public SizeF DrawSize(System.Drawing.Graphics gdi, float Width)
		{
			Font font = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, FontStyle.Italic);
			// The width is floored to whole units for wrapping, e.g. 200.7 wraps at 200; the
			// returned height is what Draw compares with the space left.
			SizeF size = gdi.MeasureString(mDescription.text, font, (int)Math.Floor(Width));
			font.Dispose();
			return size;
		}

		private bool Draw(ref expdraw drawInfo)
		{
			bool success = false;
			if(mDescription.text != string.Empty)
			{
				System.Drawing.SolidBrush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
				System.Drawing.Font descFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, FontStyle.Italic);
				System.Drawing.SizeF targetSpace = DrawSize(drawInfo.gdi, drawInfo.drawWidth);
				if(targetSpace.Height <= drawInfo.drawHeight)
				{
					success = true;
					System.Drawing.RectangleF textArea = new RectangleF();
					System.Drawing.StringFormat format = new System.Drawing.StringFormat();
					format.Alignment = System.Drawing.StringAlignment.Near;
					textArea.Y = drawInfo.drawOrigin.Y;
					textArea.X = drawInfo.drawOrigin.X;
					textArea.Width = targetSpace.Width;
					textArea.Height = targetSpace.Height;
					drawInfo.gdi.DrawString(mDescription.text, descFont, blackBrush, textArea, format);
				}
				// The origin moves down by the measured height whether or not the text was drawn.
				drawInfo.drawOrigin.Y += targetSpace.Height;
				descFont.Dispose();
				blackBrush.Dispose();
			}
			return success;
		}
	}
}
