/*
 * Turns a pvc marker style code into a shape and a fill flag, draws that shape around a plot
 * point, and maps it back to the code for saving. A graph plot reuses one instance by moving its
 * position before each Draw, while standalone markers keep the position given at construction.
 * Export writes the position, plus the style and colour when saving.
 */
using System.Drawing;

namespace PVCReportClassLibrary
{
	/// <summary>
	/// plot markers
	/// </summary>
	public class ClassPVCReportGraphMarker
	{
		/// <summary>
		/// Style codes the marker understands; each shape has a plain code and a heavy, filled
		/// code.
		/// </summary>
		private const short pvcmarker_none = 0;
		private const short pvcmarker_diamond = 170;
		private const short pvcmarker_heavydiamond = 171;
		private const short pvcmarker_square = 172;
		private const short pvcmarker_heavysquare = 173;

		private enum markershape
		{
			none = 0,
			diamond,
			square
		}
		/// <summary>
		/// Half-sizes in GDI units around the mapped point: a diamond reaches 5 from the centre to
		/// each tip and a square 4 to each side, giving a diamond 10 tall and a square 8 wide.
		/// </summary>
		private const float mOffsetDiamond = 5.0F;
		private const float mOffsetSquare = 4.0F;
		
		private markershape mShape;
		private bool mFill;
		private Color mColour;
		private PointF mPosition;

		public ClassPVCReportGraphMarker(PointF position, short style, short attribs)
		{
			mFill = false;
			// Unknown codes fall back to no shape, so pvcstyle later reports them as
			// pvcmarker_none. For example, code 99 saves as 0, while pvcmarker_heavydiamond comes
			// back unchanged.
			switch(style)
			{
				case pvcmarker_none:
					mShape = markershape.none;
					break;
				case pvcmarker_heavydiamond:
					mFill = true;
					mShape = markershape.diamond;
					break;
				case pvcmarker_diamond:
					mShape = markershape.diamond;
					break;
				case pvcmarker_heavysquare:
					mFill = true;
					mShape = markershape.square;
					break;
				case pvcmarker_square:
					mShape = markershape.square;
					break;
				default:
					mShape = markershape.none;
					break;
			}						
			ClassPVCAttributes attributes = new ClassPVCAttributes(attribs);
			mColour = attributes.Colour;
			mPosition = position;
		}

		public PointF position
		{
			get
			{
				return mPosition;
			}
			set
			{
				mPosition = value;
			}
		}

		public void Draw(System.Drawing.Graphics gdi, ClassPVCReportGraphScale GraphScale)
		{
			bool bdraw = true;
			// Vertices are placed in GDI space after mapping, so marker size does not change with
			// the plot scale. For a point mapped to (100,50), a diamond has vertices (100,45),
			// (105,50), (100,55) and (95,50).
			PointF mp = GraphScale.PlotPointToGDI(mPosition);
			PointF[] vp = new PointF[4];
			if(mShape == markershape.diamond)
			{
				vp[0].X = mp.X;
				vp[0].Y = mp.Y - mOffsetDiamond;
				vp[1].X = mp.X + mOffsetDiamond;
				vp[1].Y = mp.Y;
				vp[2].X = mp.X;
				vp[2].Y = mp.Y + mOffsetDiamond;
				vp[3].X = mp.X - mOffsetDiamond;
				vp[3].Y = mp.Y;
			}
			else if(mShape == markershape.square)
			{
				vp[0].X = mp.X - mOffsetSquare;
				vp[0].Y = mp.Y - mOffsetSquare;
				vp[1].X = mp.X + mOffsetSquare;
				vp[1].Y = mp.Y - mOffsetSquare;
				vp[2].X = mp.X + mOffsetSquare;
				vp[2].Y = mp.Y + mOffsetSquare;
				vp[3].X = mp.X - mOffsetSquare;
				vp[3].Y = mp.Y + mOffsetSquare;
			}
			else
			{
				bdraw = false;
			}
			if(bdraw)
			{
				System.Drawing.Pen pxy = new System.Drawing.Pen(mColour, 1);
				gdi.DrawPolygon(pxy, vp);
				pxy.Dispose();
				// Heavy styles fill the outlined polygon in the same colour; a shape of none draws
				// nothing at all.
				if(mFill)
				{
					System.Drawing.Brush bgrf = new System.Drawing.SolidBrush(mColour);
					gdi.FillPolygon(bgrf, vp);
					bgrf.Dispose();
				}
			}
		}

		public short pvcstyle
		{
			get
			{
				// Inverts the constructor's mapping; a marker with no shape reports
				// pvcmarker_none.
				short style = pvcmarker_none;
				switch(mShape)
				{
					case markershape.diamond:
						if(mFill)
						{
							style = pvcmarker_heavydiamond;
						}
						else
						{
							style = pvcmarker_diamond;
						}
						break;
					case markershape.square:
						if(mFill)
						{
							style = pvcmarker_heavysquare;
						}
						else
						{
							style = pvcmarker_square;
						}
						break;
				}
				return style;
			}
		}

		public void Export(expaction action, exportinfo exportInfo)
		{
			// Save writes a $PDM row with the position, style code and colour code; tables and RTF
			// write only X and Y, and Excel passes the position to the current graph paper. Other
			// actions do nothing.
			if(action == expaction.save)
			{
				// save pvc file
				exportInfo.mSV.Cell("$PDM");
				exportInfo.mSV.CellNext();
				exportInfo.mSV.Cell(mPosition.X);
				exportInfo.mSV.CellNext();
				exportInfo.mSV.Cell(mPosition.Y);
				exportInfo.mSV.CellNext();
				exportInfo.mSV.Cell(pvcstyle.ToString());
				exportInfo.mSV.CellNext();
				exportInfo.mSV.Cell(ClassPVCAttributes.pvccolour(mColour).ToString());
				exportInfo.mSV.RowNext();
			}
			else if(action == expaction.expcsv || action == expaction.exptsv)
			{
				exportInfo.mSV.Cell(mPosition.X);
				exportInfo.mSV.CellNext();
				exportInfo.mSV.Cell(mPosition.Y);
				exportInfo.mSV.RowNext();
			}
			else if(action == expaction.exprtf)
			{
				exportInfo.mRTF.Cell(mPosition.X.ToString());
				exportInfo.mRTF.CellNext();;
				exportInfo.mRTF.Cell(mPosition.Y.ToString());
				exportInfo.mRTF.RowNext();
			}
			else if(action == expaction.expxlsReport)
			{
				exportInfo.mExcel.GraphPaperMarker(mPosition);
			}
		}
	}
}
