/*
 * Maps points between plot coordinates and GDI coordinates for one graph drawn inside a block
 * rectangle. Paper takes bounds given in a nominal 640 by 480 block, scales them to the real block
 * to give the paper area, and carves the plot area out of that with margins that widen when axis
 * titles are present. PlotLimits sets the plot-space extent. Both need to be called before
 * PlotPointToGDI or GDIToPlotPoint, which divide by the plot span and the plot size.
 */
using System;
using System.Drawing;

namespace PVCReportClassLibrary
{
	public delegate PointF TransformPointPlotToGDI(PointF plotxy);
    public class ClassPVCReportGraphScale
    {
        /// <summary>
        /// Nominal block size in which paper bounds are expressed.
        /// </summary>
        const float mBlockWidth = 640.0F;
        const float mBlockHeight = 480.0F;

        RectangleF mBlockArea;
        RectangleF mPaperArea;
        RectangleF mPlotArea;

        PointF mPlotMin;
        PointF mPlotMax;

        public ClassPVCReportGraphScale(RectangleF Block)
        {
			mBlockArea = new RectangleF(Block.X, Block.Y, Block.Width, Block.Height);
			mPaperArea = new RectangleF();
			mPlotArea = new RectangleF();

			mPlotMin = new PointF();
			mPlotMax = new PointF();
        }
		public static SizeF BlockSize
		{
			get { return new SizeF(mBlockWidth, mBlockHeight); }
		}
		public RectangleF BlockArea
		{
			get { return mBlockArea; }
		}
		public RectangleF PaperArea
		{
			get { return mPaperArea; }
		}
		public RectangleF PlotArea
		{
			get { return mPlotArea; }
		}

		public void Paper(RectangleF bounds, bool xlabel, bool ylabel)
		{
            // Scale factors from nominal to real block units; e.g. a block 320 wide gives 0.5, so
            // a bound at x 100 lands 50 units in.
            float xmetric = mBlockArea.Width / mBlockWidth;
            float ymetric = mBlockArea.Height / mBlockHeight;
			float border = 0.025F;	//as % of paper
			float axis = 0.05F;	//as % of paper
			float xaxis = 0.05F;	//as %of paper

			mPaperArea.X = mBlockArea.X + bounds.X * xmetric;
			mPaperArea.Y = mBlockArea.Y + bounds.Y * ymetric;
			mPaperArea.Width = bounds.Width * xmetric;
			mPaperArea.Height = bounds.Height * ymetric;

			// The plot top is inset 5% of the paper height. The height loses 12.5%, or 17.5% with
			// an x title, leaving a bottom margin of 7.5% or 12.5% for tick labels and the title.
			mPlotArea.Y = mPaperArea.Y + (border + 0.5F * axis) * mPaperArea.Height;
			if (xlabel)
				mPlotArea.Height = mPaperArea.Height - (2.0F * border + 1.5F * axis + xaxis) * mPaperArea.Height;
			else
				mPlotArea.Height = mPaperArea.Height - (2.0F * border + 1.5F * axis) * mPaperArea.Height;

			if (ylabel)
			{
				// The left inset is 7.5% of the paper width, or 12.5% with a y title, and the
				// width loses 10% or 15%, leaving a 2.5% right margin either way.
				mPlotArea.X = mPaperArea.X + (border + axis + xaxis) * mPaperArea.Width;
				mPlotArea.Width = mPaperArea.Width - (2.0F * border + axis + xaxis) * mPaperArea.Width;
			}
			else
			{
				mPlotArea.X = mPaperArea.X + (border + axis) * mPaperArea.Width;
				mPlotArea.Width = mPaperArea.Width - (2.0F * border + axis) * mPaperArea.Width;
			}
		}
		public void PlotLimits(PointF min, PointF max)
		{
			mPlotMin = min;
			mPlotMax = max;
		}
        /// <summary>
        /// Points are clamped to the limits, then y is flipped so larger values sit higher. With
        /// limits 0 to 10 on both axes and plot area (100, 50, 200, 100), point (5, 8) gives x =
        /// 100 + 5 × 20 = 200 and y = 50 + (10 − 8) × 10 = 70.
        /// </summary>
        public PointF PlotPointToGDI(PointF plotxy)
		{
			PointF gdixy = new PointF(plotxy.X, plotxy.Y);
            //clamp points to plot limits
            if (gdixy.X < mPlotMin.X) gdixy.X = mPlotMin.X;
            if (gdixy.X > mPlotMax.X) gdixy.X = mPlotMax.X;
            if (gdixy.Y < mPlotMin.Y) gdixy.Y = mPlotMin.Y;
            if (gdixy.Y > mPlotMax.Y) gdixy.Y = mPlotMax.Y;

			gdixy.Y = Math.Abs(mPlotMax.Y - mPlotMin.Y) - (gdixy.Y - mPlotMin.Y);			
			gdixy.X -= mPlotMin.X;
			gdixy.X *= mPlotArea.Width/(mPlotMax.X - mPlotMin.X);
			gdixy.Y *= mPlotArea.Height/(mPlotMax.Y - mPlotMin.Y);		
			gdixy.X += mPlotArea.X;
			gdixy.Y += mPlotArea.Y;
			return gdixy;
		}
        /// <summary>
        /// Inverse of PlotPointToGDI: the point is scaled into plot units, y is flipped back, and
        /// the result is clamped to the limits.
        /// </summary>
        public PointF GDIToPlotPoint(PointF gdixy)
		{
		    PointF plotxy = new PointF(gdixy.X, gdixy.Y);
			plotxy.X -= mPlotArea.X;
			plotxy.Y -= mPlotArea.Y;
			plotxy.X *= (mPlotMax.X - mPlotMin.X)/mPlotArea.Width;
			plotxy.Y *= (mPlotMax.Y - mPlotMin.Y)/mPlotArea.Height;
			plotxy.X += mPlotMin.X;
			plotxy.Y += mPlotMin.Y;
			plotxy.Y = mPlotMax.Y + mPlotMin.Y - plotxy.Y;
            if (plotxy.X < mPlotMin.X) plotxy.X = mPlotMin.X;
            if (plotxy.X > mPlotMax.X) plotxy.X = mPlotMax.X;
            if (plotxy.Y < mPlotMin.Y) plotxy.Y = mPlotMin.Y;
            if (plotxy.Y > mPlotMax.Y) plotxy.Y = mPlotMax.Y;
			return plotxy;
		}


        /// <summary>
        /// Outlines the plot area only; axes and grid are drawn elsewhere.
        /// </summary>
        public void Draw(Graphics gdi)
		{
			Pen pen = new Pen(Color.Black, 1.0F);		
			gdi.DrawRectangle(pen, mPlotArea.X, mPlotArea.Y, mPlotArea.Width, mPlotArea.Height);	
            pen.Dispose();
		}

   }
}
