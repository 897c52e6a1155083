/*
 * Holds a graph as a list of papers, each with axes, plots of points, markers and annotations, and
 * writes it to the pvc save format, CSV/TSV, RTF or Excel, or draws it with GDI+. Callers build it
 * in order: AddPaper first, then AddPlot, AddMarker and AddAnnotation, which attach to the most
 * recent paper, and AddPlotPoint, which attaches to that paper's most recent plot. Export
 * dispatches on the action, and IsValid gates all of it by requiring a plot on the first paper.
 * Draw builds one scale over the drawing area and re-targets it for each paper before drawing that
 * paper's parts.
 */
using System;
using System.Collections;
using System.Drawing;

namespace PVCReportClassLibrary
{
	/// <summary>
	/// all graph stuff for reading/writing pvc lines and display/export
	/// </summary>
	public class ClassPVCReportGraph
		:ClassPVCReportElement
	{
		/// <summary>
		/// One plotted series: a line colour, a single marker object reused for every point, and
		/// the points in the order they were added. It is a struct stored boxed in an ArrayList, so
		/// unboxed copies still share the points list and the marker object with the stored plot.
		/// </summary>
		private struct splot
		{
			public Color linecolour;
			public ClassPVCReportGraphMarker marker;
			public ArrayList points;
			public void Draw(System.Drawing.Graphics gdi, ClassPVCReportGraphScale GraphScale)
			{
				System.Drawing.Pen pxy = new System.Drawing.Pen(linecolour, 1);
				PointF lp;
				lp = new PointF();
				bool bnew = true;
				// Each point after the first is joined to the previous one by a line mapped
				// through the scale, so a plot with a single point shows only its marker.
				foreach(PointF p in points)
				{
					if(!bnew)
					{
						gdi.DrawLine(pxy, GraphScale.PlotPointToGDI(lp), GraphScale.PlotPointToGDI(p));
					}
					lp = p;
					bnew = false;
					// The one marker is moved to each point and drawn there, so after Draw it
					// stays at the last point.
					marker.position = p;
					marker.Draw(gdi, GraphScale);
				}
				pxy.Dispose();
			}
			public bool Export(expaction action, exportinfo exportInfo)
			{
				bool success = true;
				PointF p;
				switch(action)
				{
					case expaction.save:
						// Plots with no points are left out of the save file entirely.
						if(points.Count > 0)
						{
							exportInfo.mSV.Cell("$PXY");
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(marker.pvcstyle.ToString());
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(ClassPVCAttributes.pvccolour(linecolour));
							exportInfo.mSV.CellNext();
							// $PXY reads the count from the fourth argument, after the colour.
							exportInfo.mSV.Cell(ClassPVCAttributes.pvccolour(linecolour));
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(points.Count.ToString());
							// All points follow the count on the same row as X,Y pairs, e.g. two
							// points give ...,2,x1,y1,x2,y2.
							foreach(object op in points)
							{
								p = (PointF)op;
								exportInfo.mSV.CellNext();
								exportInfo.mSV.Cell(p.X);
								exportInfo.mSV.CellNext();
								exportInfo.mSV.Cell(p.Y);
							}
							exportInfo.mSV.RowNext();
						}
						break;
					case expaction.expcsv:
					case expaction.exptsv:
						// Tables get one row per point, with X and Y in adjacent cells.
						foreach(object op in points)
						{
							p = (PointF)op;
							exportInfo.mSV.Cell(p.X);
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(p.Y);
							exportInfo.mSV.RowNext();
						}
						break;
					// Other actions write nothing here and still return true; the graph's own
					// Export covers those formats without calling this.
					case expaction.expemf:
						break;
					case expaction.expemfgraph:
						break;
					case expaction.exprtf:
						break;
					case expaction.expxlsReport:
						break;
					case expaction.expxlsTable:
						break;
					case expaction.print:
						break;
					case expaction.display:
						break;
				}
				return success;
			}
		}

		/// <summary>
		/// One paper: its axes, plots, markers and annotations, plus the rectangle it takes in the
		/// graph block, in block units. As a boxed struct, its lists are shared by every unboxed
		/// copy, while a change to bounds made on a copy is not stored.
		/// </summary>
		private struct spaper
		{
			public ClassPVCReportGraphAxes mAxes;
			public ArrayList plots;
			public ArrayList markers;
			public ArrayList annotations;
			public RectangleF bounds;
		}
		/// <summary>
		/// Papers in the order they were added; every Add method after AddPaper works on the last
		/// one.
		/// </summary>
		private ArrayList mPapers;

		public ClassPVCReportGraph()
			:base(ereportelementtype.graph)
		{
			mPapers = new ArrayList();
		}

		/// <summary>
		/// A graph counts as valid only when the first paper has at least one plot; plots on later
		/// papers alone do not count.
		/// </summary>
		public bool IsValid()
		{
			bool success = false;
			if(mPapers.Count > 0)
			{
				if(((spaper)mPapers[0]).plots.Count > 0)
				{
					success = true;
				}
			}
			return success;
		}

		/// <summary>
		/// The paper covers the whole graph block from origin 0,0 with labelled axes; any exception
		/// while building it turns into a false return.
		/// </summary>
		public bool AddPaper(string xlabel, bool xlog, float xmin, float xmax, string ylabel, bool ylog, float ymin, float ymax)
		{
			bool success;
			try
			{
				spaper Paper;
				Paper = new spaper();
				Paper.mAxes = new ClassPVCReportGraphAxes(xlabel, xlog, xmin, xmax, ylabel, ylog, ymin, ymax);
				Paper.plots = new ArrayList();
				Paper.markers = new ArrayList();
				Paper.annotations = new ArrayList();
				Paper.bounds.X = 0.0F;
				Paper.bounds.Y = 0.0F;
				Paper.bounds.Height = ClassPVCReportGraphScale.BlockSize.Height;
				Paper.bounds.Width = ClassPVCReportGraphScale.BlockSize.Width;
				mPapers.Add(Paper);
				success = true;
			}
			catch
			{
				success = false;
			}
			return success;
		}

		public bool AddPaper(short width, short height, short xpos, short ypos, float xmin, float xmax, float ymin, float ymax)
		{
			bool success = false;
			// Rejects a paper that does not sit wholly inside the block. With a block 10 wide,
			// xpos 6 and width 4 pass, but xpos 6 and width 5 fail since 11 > 10. Zero or negative
			// sizes fail as well.
			if(xpos < 0 || xpos >= ClassPVCReportGraphScale.BlockSize.Width || ypos < 0 || ypos >= ClassPVCReportGraphScale.BlockSize.Height || width <= 0 || (xpos + width) > ClassPVCReportGraphScale.BlockSize.Width || height <= 0 || (ypos + height) > ClassPVCReportGraphScale.BlockSize.Height)
			{
				// bad args - return false
			}
			else
			{
				try
				{
					spaper Paper;
					Paper = new spaper();
					// Papers placed this way get unlabelled, linear axes.
					Paper.mAxes = new ClassPVCReportGraphAxes("", false, xmin, xmax, "", false, ymin, ymax);
					Paper.plots = new ArrayList();
					Paper.markers = new ArrayList();
					Paper.annotations = new ArrayList();
					Paper.bounds.X = xpos;
					Paper.bounds.Y = ypos;
					Paper.bounds.Height = height;
					Paper.bounds.Width = width;
					mPapers.Add(Paper);
					success = true;
				}
				catch
				{
				}
			}
			return success;
		}

		public bool AddPlot(short marker, short colour)
		{
			bool success = false;
			// Without a paper there is nowhere to add the plot, so false is returned.
			if(mPapers.Count > 0)
			{
				splot Plot;
				Plot = new splot();
				// The colour code is turned into a Color once for the line; the marker receives
				// the same code and converts it itself.
				ClassPVCAttributes attributes = new ClassPVCAttributes(colour);
				Plot.linecolour = attributes.Colour;
				Plot.marker = new ClassPVCReportGraphMarker(new PointF(0.0F, 0.0F), marker, colour);
				// Unboxing the last paper on the next line gives a copy, but its plots list is the
				// same object, so the add reaches the stored paper.
				Plot.points = new ArrayList();
				((spaper)mPapers[mPapers.Count - 1]).plots.Add(Plot);
				success = true;
			}
			return success;
		}

		public bool AddPlotPoint(float x, float y)
		{
			bool success = false;
			if(mPapers.Count > 0)
			{
				// Points go to the last plot of the last paper; with no plot there, the point is
				// dropped and false is returned.
				int np = ((spaper)mPapers[mPapers.Count - 1]).plots.Count;
				if(np > 0)
				{
					PointF point = new PointF(x, y);
					((splot)((spaper)mPapers[mPapers.Count - 1]).plots[np - 1]).points.Add(point);
					success = true;
				}
			}
			return success;
		}

		public bool AddMarker(float x, float y, short style, short colour)
		{
			bool success = false;
			if(mPapers.Count > 0)
			{
				ClassPVCReportGraphMarker Marker = new ClassPVCReportGraphMarker(new PointF(x, y), style, colour);
				((spaper)mPapers[mPapers.Count - 1]).markers.Add(Marker);
				success = true;
			}
			return success;
		}

		public bool AddAnnotation(float x, float y, string text, short attribs)
		{
			bool success = false;
			if(mPapers.Count > 0)
			{
				ClassPVCReportGraphAnnotation Point = new ClassPVCReportGraphAnnotation(new PointF(x, y), text, attribs);
				((spaper)mPapers[mPapers.Count - 1]).annotations.Add(Point);
				success = true;
			}
			return success;
		}

		public override bool Export(expaction action, exportinfo exportInfo)
		{
			bool success = true;
			// An invalid graph writes nothing yet still returns true, so an empty graph is skipped
			// quietly.
			if(IsValid())
			{
				if(action == expaction.save)
				{
					// save pvc file
					exportInfo.mSV.Cell("$PSG");
					exportInfo.mSV.RowNext();
					// The graph is framed by a $PSG row and a closing $PEG row, with each paper's
					// definition written between them in order.
					foreach(object op in mPapers)
					{
						spaper Paper = (spaper)op;
						// A single paper saves only its axes. With several papers, each one starts
						// with $PMG and its rounded size and position, and its axes continue on
						// that same row with no row break.
						if(mPapers.Count == 1)
						{
							Paper.mAxes.Export(action, exportInfo, false);
						}
						else
						{
							// several papers each have their own axes; the size of
							// each paper and its position in the report go at the
							// start of the paper definition
							short width = Convert.ToInt16(Math.Round(Paper.bounds.Width));
							// Bounds are rounded to whole block units with Math.Round, whose
							// default rounds halves to even, e.g. 12.5 becomes 12 and 13.5 becomes
							// 14.
							short height = Convert.ToInt16(Math.Round(Paper.bounds.Height));
							short xpos = Convert.ToInt16(Math.Round(Paper.bounds.X));
							short ypos = Convert.ToInt16(Math.Round(Paper.bounds.Y));
							exportInfo.mSV.Cell("$PMG");
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(width.ToString());
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(height.ToString());
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(xpos.ToString());
							exportInfo.mSV.CellNext();
							exportInfo.mSV.Cell(ypos.ToString());
							Paper.mAxes.Export(action, exportInfo, true);
						}
						// After the axes come the plots, then the markers, then the annotations,
						// which fixes the order of rows inside each paper.
						foreach(object opPlot in Paper.plots)
						{
							splot Plot = (splot)opPlot;
							Plot.Export(action, exportInfo);
						}
						foreach(object opMarker in Paper.markers)
						{
							ClassPVCReportGraphMarker Marker = (ClassPVCReportGraphMarker)opMarker;
							Marker.Export(action, exportInfo);
						}
						foreach(object opAnnotation in Paper.annotations)
						{
							ClassPVCReportGraphAnnotation Annotation = (ClassPVCReportGraphAnnotation)opAnnotation;
							Annotation.Export(action, exportInfo);
						}
					}
					exportInfo.mSV.Cell("$PEG");
					exportInfo.mSV.RowNext();
				}
				else if(action == expaction.expcsv || action == expaction.exptsv)
				{
					foreach(object op in mPapers)
					{
						spaper Paper = (spaper)op;
						// The heading row repeats the axes export once per plot, with a cell break
						// before each one after the first.
						for(int i = 0; i < Paper.plots.Count; i++)
						{
							if(i != 0)
								exportInfo.mSV.CellNext();
							if(mPapers.Count == 1)
							{
								Paper.mAxes.Export(action, exportInfo, false);
							}
							else
							{
								Paper.mAxes.Export(action, exportInfo, true);
							}
						}
						exportInfo.mSV.RowNext();
						// Points are written side by side across plots. The pass with pc 0 finds
						// the longest plot, and the loop runs until that many rows are written.
						// With plots of 3 and 1 points, three rows are written and the second plot
						// gets an empty cell in rows two and three. The do-while writes one row
						// even when every plot is empty.
						int maxpoints = 0;
						int pc = 0;
						int nc;
						do
						{
							for(int i = 0; i < Paper.plots.Count; i++)
							{
								splot Plot = (splot)Paper.plots[i];
								nc = Plot.points.Count;
								// maxpoints is updated only on the first pass, which is enough
								// because that pass sees every plot once.
								if(pc == 0)
								{
									if(nc > maxpoints)
										maxpoints = nc;
								}
								if(i != 0)
								{
									exportInfo.mSV.CellNext();
								}
								if(pc < Plot.points.Count)
								{
									PointF p = (PointF)Plot.points[pc];
									exportInfo.mSV.Cell(p.X);
									exportInfo.mSV.CellNext();
									exportInfo.mSV.Cell(p.Y);
								}
								else
								{
									exportInfo.mSV.CellNext();
								}
							}
							pc++;
							exportInfo.mSV.RowNext();
						}
						while(pc < maxpoints);
						// Markers and annotations follow the point rows, each group under its own
						// heading row, and each item writes its own row.
						if(Paper.markers.Count > 0)
						{
							exportInfo.mSV.Cell("Markers");
							exportInfo.mSV.RowNext();
							foreach(object opMarker in Paper.markers)
							{
								ClassPVCReportGraphMarker Marker = (ClassPVCReportGraphMarker)opMarker;
								Marker.Export(action, exportInfo);
							}
						}
						if(Paper.annotations.Count > 0)
						{
							exportInfo.mSV.Cell("Annotations");
							exportInfo.mSV.RowNext();
							foreach(object opAnnotation in Paper.annotations)
							{
								ClassPVCReportGraphAnnotation Annotation = (ClassPVCReportGraphAnnotation)opAnnotation;
								Annotation.Export(action, exportInfo);
							}
						}
					}
				}
				else
				{
					// RTF repeats the CSV/TSV table layout in the normal regular font, with
					// coordinates converted to text.
					if(action == expaction.exprtf)
					{
						exportInfo.mRTF.AttributeReset();
						exportInfo.mRTF.AttributeFont = ClassPVCReportFont.Get(ClassPVCReportFont.fonttype.normal, System.Drawing.FontStyle.Regular);
						foreach(object op in mPapers)
						{
							spaper Paper = (spaper)op;
							for(int i = 0; i < Paper.plots.Count; i++)
							{
								if(i != 0)
									exportInfo.mRTF.CellNext();
								if(mPapers.Count == 1)
								{
									Paper.mAxes.Export(action, exportInfo, false);
								}
								else
								{
									Paper.mAxes.Export(action, exportInfo, true);
								}
							}
							exportInfo.mRTF.RowNext();
							int maxpoints = 0;
							int pc = 0;
							int nc;
							do
							{
								for(int i = 0; i < Paper.plots.Count; i++)
								{
									splot Plot = (splot)Paper.plots[i];
									nc = Plot.points.Count;
									if(pc == 0)
									{
										if(nc > maxpoints)
											maxpoints = nc;
									}
									if(i != 0)
									{
										exportInfo.mRTF.CellNext();
									}
									if(pc < Plot.points.Count)
									{
										PointF p = (PointF)Plot.points[pc];
										exportInfo.mRTF.Cell(p.X.ToString());
										exportInfo.mRTF.CellNext();
										exportInfo.mRTF.Cell(p.Y.ToString());
									}
									else
									{
										exportInfo.mRTF.CellNext();
									}
								}
								pc++;
								exportInfo.mRTF.RowNext();
							}
							while(pc < maxpoints);
							if(Paper.markers.Count > 0)
							{
								exportInfo.mRTF.Cell("Markers");
								exportInfo.mRTF.RowNext();
								foreach(object opMarker in Paper.markers)
								{
									ClassPVCReportGraphMarker Marker = (ClassPVCReportGraphMarker)opMarker;
									Marker.Export(action, exportInfo);
								}
							}
							if(Paper.annotations.Count > 0)
							{
								exportInfo.mRTF.Cell("Annotations");
								exportInfo.mRTF.RowNext();
								foreach(object opAnnotation in Paper.annotations)
								{
									ClassPVCReportGraphAnnotation Annotation = (ClassPVCReportGraphAnnotation)opAnnotation;
									Annotation.Export(action, exportInfo);
								}
							}
						}
					}
					else
					{
						if(action == expaction.expxlsReport)
						{
							// Excel output opens a block sized by the paper count, starts and ends
							// each paper inside it, and then closes the block; the calls below
							// keep that nesting.
							exportInfo.mExcel.GraphBlockStart(mPapers.Count);
							for(int i = 1; i <= mPapers.Count; i++)
							{
								spaper Paper = (spaper)mPapers[i-1];
								if(mPapers.Count == 1)
								{
									// A lone paper gets an empty name; with several papers, each
									// is named by its 1-based index.
									exportInfo.mExcel.GraphPaperStart("");
									Paper.mAxes.Export(action, exportInfo, false);
								}
								else
								{
									exportInfo.mExcel.GraphPaperStart(i.ToString());
									Paper.mAxes.Export(action, exportInfo, true);
								}
								for(int j = 0; j < Paper.plots.Count; j++)
								{
									splot Plot = (splot)Paper.plots[j];
									// first is passed as true only for the opening point of each
									// plot; every point of every plot on the paper goes through
									// this call before GraphPaperPlotPointsDone.
									bool first = true;
									foreach(object op in Plot.points)
									{
										PointF p = (PointF)op;
										exportInfo.mExcel.GraphPaperPlotPoint(p, first);
										first = false;
									}
								}
								exportInfo.mExcel.GraphPaperPlotPointsDone();

								foreach(object op in Paper.markers)
								{
									ClassPVCReportGraphMarker Marker = (ClassPVCReportGraphMarker)op;
									Marker.Export(action, exportInfo);
								}
								foreach(object op in Paper.annotations)
								{
									ClassPVCReportGraphAnnotation Annotation = (ClassPVCReportGraphAnnotation)op;
									Annotation.Export(action, exportInfo);
								}
								
								exportInfo.mExcel.GraphPaperEnd();
							}
							exportInfo.mExcel.GraphBlockEnd();
						}
						else if(action == expaction.expemf || action == expaction.expemfgraph || action == expaction.print)
						{
							// export to image
							success = false;
							// Areas under half the block in either direction are refused, and the
							// export fails. Larger areas are cut down to the block size, e.g. a
							// drawWidth of twice the block width is drawn at the block width.
							if(exportInfo.drawInfo.drawWidth < (ClassPVCReportGraphScale.BlockSize.Width / 2) || exportInfo.drawInfo.drawHeight < (ClassPVCReportGraphScale.BlockSize.Height / 2))
							{
								// smaller than half size - seems rather small; ignore
							}
							else
							{
								success = true;
								if(exportInfo.drawInfo.drawWidth > ClassPVCReportGraphScale.BlockSize.Width)
									exportInfo.drawInfo.drawWidth = ClassPVCReportGraphScale.BlockSize.Width;
								if(exportInfo.drawInfo.drawHeight > ClassPVCReportGraphScale.BlockSize.Height)
									exportInfo.drawInfo.drawHeight = ClassPVCReportGraphScale.BlockSize.Height;
								Draw(ref exportInfo.drawInfo);
							}
						}
						else if(action == expaction.display)
						{
							// display to image
							Draw(ref exportInfo.drawInfo);
						}
						else
						{
							// Actions with no graph output here, such as expxlsTable, return
							// false.
							success = false;
						}
					}
				}
			}
			return success;
		}

		public override System.Drawing.SizeF DrawSize(System.Drawing.Graphics gdi, float Width)
		{
			// The graph always asks for one full block, whatever width is offered.
			return ClassPVCReportGraphScale.BlockSize;
		}

		private bool Draw(ref expdraw drawInfo)
		{
			bool success = false;
			if(IsValid())
			{
				success = true;
				// One scale covers the whole drawing area; each paper then sets its own rectangle,
				// label room and plot limits on that scale before any of its parts are drawn.
				ClassPVCReportGraphScale GraphScale = new ClassPVCReportGraphScale(new RectangleF(drawInfo.drawOrigin.X, drawInfo.drawOrigin.Y, drawInfo.drawWidth, drawInfo.drawHeight));
				foreach(spaper Paper in mPapers)
				{
					GraphScale.Paper(Paper.bounds, Paper.mAxes.IsXlabelled(), Paper.mAxes.IsYlabelled());
					GraphScale.PlotLimits(Paper.mAxes.LimitsMin, Paper.mAxes.LimitsMax);
					GraphScale.Draw(drawInfo.gdi);

					// Axes are drawn over the scale's own drawing, followed by plot lines, then
					// annotations, with standalone markers last on top.
					Paper.mAxes.Draw(drawInfo.gdi, GraphScale);
					foreach(splot Plot in Paper.plots)
					{
						Plot.Draw(drawInfo.gdi, GraphScale);
					}
					foreach(ClassPVCReportGraphAnnotation Annotation in Paper.annotations)
					{
						Annotation.Draw(drawInfo.gdi, GraphScale);
					}
					foreach(ClassPVCReportGraphMarker Marker in Paper.markers)
					{
						Marker.Draw(drawInfo.gdi, GraphScale);
					}
				}

				// The origin moves down by the full drawing height rather than the block size, so
				// any clamping done in Export decides how much room the graph takes.
				drawInfo.drawOrigin.Y += drawInfo.drawHeight;
			}
			return success;
		}
	}
}
