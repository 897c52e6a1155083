/*
 * Computes tick marks for a graph's x and y axes, draws axis titles and grid lines onto a GDI
 * surface, and writes axis metadata or headings for export. Each Axis works out its ticks once, in
 * its constructor, on either a linear or a logarithmic scheme. On a log axis it stores positions
 * as log10 values, so Minimum, Maximum and tick positions share one coordinate space. Draw places
 * the titles around the plot area of a ClassPVCReportGraphScale and then draws the grid, mapping
 * tick positions through that scale's PlotPointToGDI. The scale's plot limits therefore need to
 * match LimitsMin and LimitsMax for the grid lines to land where the ticks belong.
 */
using System;
using System.Drawing;
using System.Globalization;

using DorteVex;
using ZenlaVan;
using PVCSVClassLibrary;

namespace PVCReportClassLibrary
{
	class ClassPVCReportGraphAxes
	{
        /// <summary>
        /// One tick: its position in axis coordinates, which is log10 of the value on a log axis,
        /// and a label that stays null for unlabelled minor ticks.
        /// </summary>
        class Tick
        {
            string mLabel;
            float mPosition;

            public string Label
            {
                get { return mLabel; }
                set { mLabel = value; }
            }
            public float position
            {
                get { return mPosition; }
                set { mPosition = value; }
            }
        }
        /// <summary>
        /// One axis with its title, its scale type, its limits and its precomputed list of ticks.
        /// </summary>
        class Axis
        {
            ClassPVCReportText mLabel;
            bool mLogscale;

            float mMin;             //minimum limit, linear scale
            float mMax;             //maximum limit, linear scale

            /// <summary>
            /// Counts the decimal steps taken while scaling a small linear span up, capped at five.
            /// </summary>
            int mDps;
            System.Collections.ArrayList mTicks;       //list of tick coordinates on axis
            public Axis(string slabel, bool blog, float min, float max)
            {
                mLabel = new ClassPVCReportText(slabel, 0);
                mLogscale = blog;
                mMin = min;
                mMax = max;
                mDps = 0;
                mTicks = new System.Collections.ArrayList();
                //calculate tick positions

                if (!mLogscale)
                {
                    //linear scale graphs
                    float delta = this.Span;
                    int mindps = 5;
                    float mindelta = 1.0F;
                    float maxlabel = 4.64F; //at max 2 labels per maj tick
                    float maxticks = 2.15F; //approx at most 4 ticks per minor tick
                    float maxdelta = 10.0F;
                    float majtick = 1.0F;
                    // These two loops scale the span into the range 1 to 10 by powers of ten and
                    // scale majtick the same way. For example, span 0.03 becomes 3 after two steps
                    // with majtick 0.01, and span 250 becomes 2.5 with majtick 100. The first loop
                    // stops after five steps, so a span below 1e-5, including zero, stays under 1.
                    while (delta < mindelta && mDps < mindps)
                    {
                        mDps++;
                        majtick *= 0.1F;
                        delta *= 10.0F;
                    }
                    while (delta >= maxdelta)
                    {
                        majtick *= 10.0F;
                        delta *= 0.1F;
                    }
                    float misstick, majlab;
                    // The normalized span picks the label step: above 4.64 it is the full majtick,
                    // above 2.15 half of it, otherwise a fifth, with minor ticks splitting each
                    // label step into five, or into four in the finest case. For span 250
                    // (normalized 2.5, majtick 100), labels fall every 50 and minor ticks every
                    // 10.
                    if (delta > maxlabel)
                    {
                        majlab = majtick;
                        misstick = majlab / 5.0F;
                    }
                    else if (delta > maxticks)
                    {
                        majlab = majtick / 2.0F;
                        misstick = majlab / 5.0F;
                    }
                    else
                    {
                        majlab = majtick / 5.0F;
                        misstick = majlab / 4.0F;
                    }
                    // The minimum is floored to a multiple of the label step so the first tick is
                    // a labelled one, e.g. min 37 with step 50 becomes 0. This also changes what
                    // Minimum and Span report from now on.
                    mMin = Convert.ToSingle(Math.Floor(mMin / majlab) * majlab);
                    // The number of minor ticks per label step, 5 or 4, used to pick which ticks
                    // get labels.
                    int tickgap = Convert.ToInt32(majlab / misstick);
                    Tick t;
                    // Each position is computed from the floored minimum plus the tick count times
                    // the step, not by repeated addition, so rounding does not build up along the
                    // axis; ticks run up to and including mMax.
                    for (float pt = mMin; pt <= mMax; pt = mMin + misstick * mTicks.Count)
                    {
                        t = new Tick();
                        t.position = pt;
                        // The first tick and every tickgap-th tick after it get a label, shown
                        // with at most four decimals.
                        if (mTicks.Count % tickgap == 0)
                        {
                             t.Label = pt.ToString("0.####");
                        }
                        mTicks.Add(t);
                    }
                    // If the loop produced at most one tick, a labelled tick at the maximum is
                    // appended; its label uses default formatting rather than the four-decimal
                    // pattern.
                    if (mTicks.Count <= 1)
                    {
                        t = new Tick();
                        t.position = mMax;
                        t.Label = mMax.ToString();
                        mTicks.Add(t);
                    }
                }
                else
                {
                    //log scale graphs
                    Tick t;
                    // The span is the ratio max/min, taken before the minimum is lowered to the
                    // power of ten at or below it; e.g. min 35 becomes 10.
                    float span = mMax / mMin;
                    float[] xpartition = { 16000F, 800F, 40F };
                    float[] xinterval = { 1.4F, 2.0F, 3.0F, 5.0F, 7.0F, 10.0F };
                    int maxinterval = 5;
                    mMin = Convert.ToSingle(Math.Pow(10,Math.Floor(Math.Log10(mMin))));
                    int fstep;
                    // Wider ratios give fewer ticks per decade. From 16000 up only decades are
                    // marked (1, 10, 100); from 800 up, 1, 3, 10, 30; from 40 up, 1, 2, 5, 10, 20;
                    // below that, 1, 1.4, 2, 3, 5, 7, 10. srank starts at fstep-1 and steps by
                    // fstep through xinterval, and after index 5 it wraps while oldpt moves up a
                    // decade.
                    if(span >= xpartition[0])
                        fstep = 6;
                    else if(span >= xpartition[1])
                        fstep = 3;
                    else if(span >= xpartition[2])
                        fstep = 2;
                    else
                        fstep = 1;
                    float pt = mMin;
                    float oldpt = mMin;
                    int srank = fstep - 1;
                    // The loop compares raw values against the raw maximum, while stored positions
                    // are log10 values.
                    while (pt <= mMax)
                    {
                        t = new Tick();
                        t.position = Convert.ToSingle(Math.Log10(pt));
                        // Every log tick is labelled, so all log grid lines are drawn with the
                        // dashed pen.
                        t.Label = pt.ToString();
                        mTicks.Add(t);
                        pt = oldpt * xinterval[srank];
                        if (srank < maxinterval)
                        {
                            srank += fstep;
                        }
                        else
                        {
                            srank = fstep - 1;
                            oldpt = oldpt * 10.0F;
                        }
                    }                    
                }
            }

            public bool Islabelled()
            {
                // True when the title text is non-empty.
                return (mLabel != null && mLabel.text != string.Empty);
            }
            public string label
            {
                get { return mLabel.text; }
            }
            public string pvclabel
            {
                get { return mLabel.pvctext; }
            }
            
            public bool IsLog()
            {
                return mLogscale;
            }
            /// <summary>
            /// On a log axis this is measured in decades, since Minimum and Maximum return log10
            /// values there.
            /// </summary>
            public float Span
            {
                get { return Math.Abs(this.Maximum - this.Minimum); }
            }
            public float Minimum
            {
                // The rounded-down minimum from the constructor, not the value that was passed in.
                get { return mLogscale == false ? mMin : Convert.ToSingle(Math.Log10(mMin)); }
            }
            public float Maximum
            {
                get { return mLogscale == false ? mMax : Convert.ToSingle(Math.Log10(mMax)); }
            }
            /// <summary>
            /// Returns null past the last tick, which the DrawGrid loops use as their stop
            /// condition.
            /// </summary>
            public Tick GetTick(int ntick)
            {
                if(mTicks.Count > ntick)
                    return (Tick)mTicks[ntick] ;
                return null;
            }

        }
        Axis mXaxis;
        Axis mYaxis;

        public ClassPVCReportGraphAxes(string xlabel, bool xlog, float xmin, float xmax, string ylabel, bool ylog, float ymin, float ymax)
        {
            mXaxis = new ClassPVCReportGraphAxes.Axis(xlabel, xlog, xmin, xmax);
            mYaxis = new ClassPVCReportGraphAxes.Axis(ylabel, ylog, ymin, ymax);
        }

        /// <summary>
        /// Both corners are in axis coordinates, log10 for log axes, the same space as tick
        /// positions.
        /// </summary>
        public PointF LimitsMin
        {
            get { return new PointF(mXaxis.Minimum, mYaxis.Minimum); }
        }
        public PointF LimitsMax
        {
            get { return new PointF(mXaxis.Maximum, mYaxis.Maximum); }
        }
        public bool IsXlabelled()
        {
            return mXaxis.Islabelled();
        }
        public bool IsYlabelled()
        {
            return mYaxis.Islabelled();
        }


		public void Draw(Graphics gdi, ClassPVCReportGraphScale GraphScale)
		{
			SolidBrush brush = new SolidBrush(Color.Black);
            Font gf = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.graphics, FontStyle.Bold);

            // The y title is drawn vertically, centred in the strip between the paper's left edge
            // and the plot's left edge.
            if (mYaxis.Islabelled())
			{
                StringFormat format;
                format = new StringFormat();
                RectangleF Ylabrect = new RectangleF();
				Ylabrect.X = GraphScale.PaperArea.X;
				Ylabrect.Y = GraphScale.PlotArea.Y;
				Ylabrect.Width = GraphScale.PlotArea.X - GraphScale.PaperArea.X;
				Ylabrect.Height = GraphScale.PlotArea.Height;
				format.FormatFlags = StringFormatFlags.DirectionVertical;
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				gdi.DrawString(mYaxis.label, gf, brush, Ylabrect, format);
                format.Dispose();
			}
            if (mXaxis.Islabelled())
			{
                StringFormat format;
                format = new StringFormat();
                RectangleF Xlabrect = new RectangleF();
				Xlabrect.X = GraphScale.PlotArea.X;
				// The x title is centred in the strip from the plot's bottom edge down to the
				// paper's bottom edge.
				Xlabrect.Y = GraphScale.PlotArea.Y + GraphScale.PlotArea.Height;
				Xlabrect.Width = GraphScale.PlotArea.Width;
				Xlabrect.Height = GraphScale.PaperArea.Y + GraphScale.PaperArea.Height - Xlabrect.Y;
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				gdi.DrawString(mXaxis.label, gf, brush, Xlabrect, format);
                format.Dispose();
			}
			DrawGrid(gdi, GraphScale);
            gf.Dispose();
            brush.Dispose();
		}
		private void DrawGrid(Graphics gdi, ClassPVCReportGraphScale GraphScale)
		{
			// Labelled ticks get gray dashed lines and unlabelled ones light gray dotted lines.
			Pen solidgridpen = new Pen(Color.Gray, 1.0F);
			solidgridpen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			Pen dottedgridpen = new Pen(Color.LightGray, 1.0F);
			dottedgridpen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

			SolidBrush txtbrush = new SolidBrush(Color.Black);
			Font normalf = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.graphics, FontStyle.Regular);

		    PointF st = new PointF(), ed = new PointF();
		    Tick t;
		    for (int i = 0; (t = mYaxis.GetTick(i)) != null; i++)
			{
				// A y grid line runs from the x minimum to the x maximum at the tick's height,
				// converted to GDI coordinates.
				st.X = mXaxis.Minimum;	st.Y = t.position;	st = GraphScale.PlotPointToGDI(st);
				ed.X = mXaxis.Maximum;	ed.Y = t.position;	ed = GraphScale.PlotPointToGDI(ed);
			    if (t.Label != null && t.Label != string.Empty)
			        {
			        gdi.DrawLine(solidgridpen, st, ed);
                    SizeF msize = gdi.MeasureString(t.Label, normalf);     //size of label
			        // The label is placed to the left of the line's start and vertically centred
			        // on it.
			        st.X -= msize.Width;
                    st.Y -= (msize.Height/2);
			        gdi.DrawString(t.Label, normalf, txtbrush, st);
			        }
			    else
			        {
			        gdi.DrawLine(dottedgridpen, st, ed);
			        }
			}
			

            for(int i = 0; (t = mXaxis.GetTick(i)) != null; i++)
			{
			    // Because PlotPointToGDI flips y, st is the line's bottom end, and the label drawn
			    // at st sits below the plot.
			    st.X = t.position;	st.Y = mYaxis.Minimum;	st = GraphScale.PlotPointToGDI(st);
				ed.X = t.position;	ed.Y = mYaxis.Maximum;	ed = GraphScale.PlotPointToGDI(ed);
			    if (t.Label != null && t.Label != string.Empty)
			        {
			            gdi.DrawLine(solidgridpen, st, ed);
                        SizeF msize = gdi.MeasureString(t.Label, normalf);     //size of label
				        // The first x label is left-aligned at its line so it does not spill left
				        // of the plot; the others are centred.
				        if (i != 0)
				        {
					        st.X -= msize.Width/2;
				        }
				        gdi.DrawString(t.Label, normalf, txtbrush, st);
			        }
			    else
			        {
			        gdi.DrawLine(dottedgridpen, st, ed);
			        }
			}
		    normalf.Dispose();
		    txtbrush.Dispose();
		    solidgridpen.Dispose();
		    dottedgridpen.Dispose();
		}
		
		public void Export(expaction action, exportinfo exportInfo, bool IsMultiple)
		{
            string xlabel, ylabel;
			switch (action)
				{
				case expaction.save:
					// A single graph writes a full $PAX row: for each axis its quoted title, 0 or
					// 1 for linear or log, then the minimum and maximum.
					if (!IsMultiple)
						{
						    exportInfo.mSV.Cell("$PAX");                                //metadata
						    exportInfo.mSV.CellNext();
						    exportInfo.mSV.Cell("\"" + mXaxis.pvclabel + "\"");                  //pvc text string 
						    exportInfo.mSV.CellNext();
						    if (!mXaxis.IsLog())
						    {
						        exportInfo.mSV.Cell("0");                       //axis type 0 = linear, 1 = log
						        exportInfo.mSV.CellNext();
						        exportInfo.mSV.Cell(mXaxis.Minimum);     //axis min
						        exportInfo.mSV.CellNext();
						        exportInfo.mSV.Cell(mXaxis.Maximum);     //axis max					
						    }
						    else
						    {
						        exportInfo.mSV.Cell("1");                       //axis type 0 = linear, 1 = log
						        exportInfo.mSV.CellNext();
						        // Log limits are written as raw values, as they are loaded, to six
						        // significant digits.
						        exportInfo.mSV.Cell(Math.Pow(10.0, mXaxis.Minimum).ToString("G6", CultureInfo.InvariantCulture));     //axis min
						        exportInfo.mSV.CellNext();
						        exportInfo.mSV.Cell(Math.Pow(10.0, mXaxis.Maximum).ToString("G6", CultureInfo.InvariantCulture));     //axis max										
						    }
						    exportInfo.mSV.CellNext();

						    exportInfo.mSV.Cell("\"" + mYaxis.pvclabel + "\"");                  //pvc text string 
						    exportInfo.mSV.CellNext();
						    if (!mYaxis.IsLog())
						    {
						        exportInfo.mSV.Cell("0");                       //axis type 0 = linear, 1 = log
						        exportInfo.mSV.CellNext();
						        exportInfo.mSV.Cell(mYaxis.Minimum);     //axis min
						        exportInfo.mSV.CellNext();
						        exportInfo.mSV.Cell(mYaxis.Maximum);     //axis max					
						    }
						    else
						    {
						        exportInfo.mSV.Cell("1");                       //axis type 0 = linear, 1 = log
						        exportInfo.mSV.CellNext();
						        // Log limits are turned back from log10 into raw values before
						        // writing.
						        exportInfo.mSV.Cell(Math.Pow(10.0, mYaxis.Minimum).ToString("G6", CultureInfo.InvariantCulture));     //axis min
						        exportInfo.mSV.CellNext();
						        exportInfo.mSV.Cell(Math.Pow(10.0, mYaxis.Maximum).ToString("G6", CultureInfo.InvariantCulture));     //axis max										
						    }
						}
					else
						{
						    // For multiple graphs only an empty leading cell and the four limits
						    // are written, taken straight from Minimum and Maximum, so log axes
						    // give log10 values here.
						    exportInfo.mSV.CellNext();
						    exportInfo.mSV.Cell(mXaxis.Minimum);                          //axis min
						    exportInfo.mSV.CellNext();
						    exportInfo.mSV.Cell(mXaxis.Maximum);                          //axis max
						    exportInfo.mSV.CellNext();
						    exportInfo.mSV.Cell(mYaxis.Minimum);                          //axis min
						    exportInfo.mSV.CellNext();
						    exportInfo.mSV.Cell(mYaxis.Maximum);                          //axis max					
						}
					// Both save branches end the row.
					exportInfo.mSV.RowNext();
                    break;
				case expaction.expcsv:
				case expaction.exptsv:
					// Column headings use the axis titles, falling back to "x" and "y"; no row is
					// ended here.
					if (mXaxis.Islabelled())
					    exportInfo.mSV.Cell(mXaxis.label);
					else
						exportInfo.mSV.Cell("x");				
					exportInfo.mSV.CellNext();
					if (mYaxis.Islabelled())
						exportInfo.mSV.Cell(mYaxis.label);
					else
						exportInfo.mSV.Cell("y");
                    break;
				case expaction.expemf:
				case expaction.expemfgraph:
					break;
				case expaction.exprtf:
					if (mXaxis.Islabelled())
						exportInfo.mRTF.Cell(mXaxis.label);
					else
						exportInfo.mRTF.Cell("x");				
					exportInfo.mRTF.CellNext();
					if (mYaxis.Islabelled())
						exportInfo.mRTF.Cell(mYaxis.label);
					else
						exportInfo.mRTF.Cell("y");
                    break;
				case expaction.expxlsReport:
                    xlabel = mXaxis.label;
                    ylabel = mYaxis.label;
					if (!this.IsXlabelled())
						xlabel = "x";				
					if (!this.IsYlabelled())
						ylabel = "y";
					// The Excel writer gets the two titles with the same "x" and "y" fallbacks.
					exportInfo.mExcel.GraphPaperAxis(xlabel, ylabel);
					break;
				case expaction.expxlsTable:
					break;
					
				case expaction.print:
					break;

                // Display and print need nothing from Export because the axes are drawn through
                // Draw.
                case expaction.display:
                    //null operation
                    break;
				}
		
		}

	}
}
