/*
 * Tests ClassPVCReport on the sample report file. It checks what loading reads, that save and
 * reload give the same text, graph axis lines and the plot-to-device mapping, and how the display
 * splits pages. It also checks the CSV, TSV, RTF and Excel table exports, filling a
 * ClassPVCReportData window from a loaded report, and how incomplete or premature report lines are
 * handled. Load reads a file as UTF-8 into a new report. Each test that writes files uses a fresh
 * folder from Paths.NewFolder. The Excel exports go through the Excel stub, which writes one
 * "cell<TAB>value" line per cell.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PVCReportClassLibrary;
using PVCSettingsClassLibrary;
using Xunit;

namespace PVC.Tests
{
    public class ReportTests
    {
        static ClassPVCReport Load(string file)
        {
            ClassPVCReport report = new ClassPVCReport();
            report.LoadFile(file, Encoding.UTF8);
            return report;
        }

        [Fact]
        public void LoadFileReadsHeaderTitleTablesAndGraphs()
        {
            ClassPVCReport report = Load(Paths.Sample);
            // Copy gives the report's data, which holds the header, product, serial, date and the
            // list of elements.
            ClassPVCReportData.ReportData data = report.Copy();

            Assert.True(report.IsComplete());
            Assert.Equal("Nucleic acid concentration", report.Title);
            Assert.Equal("Samples measured at 260 nm against a water blank", report.Description);
            Assert.Equal("Concentration", report.ApplicationName);
            Assert.Equal("Biowave II", data.mProduct);
            Assert.Equal("12345", data.mSerial);
            Assert.Equal("13/12/2026", data.mDate);
            Assert.Equal("PVC Laboratory", data.mHeader.Left);
            // The sample holds a table, a note, a graph, a page break and a second graph, in that
            // order.
            Assert.Equal(new[] {
                ClassPVCReportElement.ereportelementtype.table,
                ClassPVCReportElement.ereportelementtype.plaintext,
                ClassPVCReportElement.ereportelementtype.graph,
                ClassPVCReportElement.ereportelementtype.newpage,
                ClassPVCReportElement.ereportelementtype.graph },
                data.mItems.Cast<ClassPVCReportElement>().Select(e => e.ReportElement).ToArray());
        }

        [Fact]
        public void SavedReportLoadsBackTheSame()
        {
            string dir = Paths.NewFolder();
            ClassPVCReport report = Load(Paths.Sample);
            // A title with backslashes and digits must survive save and reload unchanged.
            report.Title = @"Results in C:\1a\data";
            Assert.True(report.Export(expaction.save, Path.Combine(dir, "first.pvc"), null));
            // Saved a second time, the same report still writes its Excel table commands.
            Assert.True(report.Export(expaction.save, Path.Combine(dir, "twice.pvc"), null));
            // Two saves of the same report must give identical text.
            Assert.Equal(File.ReadAllText(Path.Combine(dir, "first.pvc")), File.ReadAllText(Path.Combine(dir, "twice.pvc")));

            ClassPVCReport again = Load(Path.Combine(dir, "first.pvc"));
            Assert.True(again.IsComplete());
            Assert.Equal(report.Title, again.Title);
            Assert.Equal("Concentration", again.Copy().mHeader.Centre);
            // Saving the reloaded report must give the first file's text again, so loading and
            // saving keep everything the save wrote.
            Assert.True(again.Export(expaction.save, Path.Combine(dir, "second.pvc"), null));
            Assert.Equal(File.ReadAllText(Path.Combine(dir, "first.pvc")), File.ReadAllText(Path.Combine(dir, "second.pvc")));
            // The first line of the saved file is the $PSD line built from the report's
            // application name, product code, serial and encoding.
            Assert.StartsWith("$PSD 4 \"Concentration\" \"7121\" 12345 32 \"utf-8\"", File.ReadAllText(Path.Combine(dir, "first.pvc")));
            Assert.Contains("$XC \"S03\"", File.ReadAllText(Path.Combine(dir, "second.pvc")));
        }

        [Fact]
        public void LogAxisLimitsAreSavedAsLoaded()
        {
            string dir = Paths.NewFolder();
            ClassPVCReport report = new ClassPVCReport();
            // Each line is fed on its own through LoadLine and must be accepted: the $PSD header,
            // then a graph block from $PSG to $PEG, then $PED to close the report.
            foreach (string line in new[] { "$PSD 4 \"Absorbance\" \"7121\" 12345 32", "$PSG",
                "$PAX \"Dilution\" 1 0.1 100000 \"Signal\" 1 1 50000", "$PPY 1 1 1 3 0.5 5 50", "$PEG", "$PED" })
            {
                Assert.True(report.LoadLine(line));
            }
            Assert.True(report.Export(expaction.save, Path.Combine(dir, "log.pvc"), null));
            // The axis line must come back character for character, so limits such as 0.1 and
            // 100000 may not be reformatted.
            Assert.Contains("$PAX \"Dilution\" 1 0.1 100000 \"Signal\" 1 1 50000", File.ReadAllText(Path.Combine(dir, "log.pvc")));
        }

        [Fact]
        public void PlotPointsMapToTheDeviceAndBack()
        {
            ClassPVCReportGraphScale scale = new ClassPVCReportGraphScale(new RectangleF(0, 0, 640, 480));
            scale.Paper(new RectangleF(0, 0, 640, 480), true, true);
            // The x range is 200 to 400 and the y range 0.5 to 2; (300, 1.5) lies inside both.
            scale.PlotLimits(new PointF(200, 0.5F), new PointF(400, 2));
            PointF back = scale.GDIToPlotPoint(scale.PlotPointToGDI(new PointF(300, 1.5F)));
            // The point is mapped to device coordinates and back, and must match to two decimal
            // places.
            Assert.Equal(300, back.X, 2);
            Assert.Equal(1.5, back.Y, 2);
        }

        [Fact]
        public void ItemsAfterAContinuedTableFollowItOnTheSamePage()
        {
            ClassPVCReport report = Load(Paths.Sample);
            // pages counts the page drawn by DisplayPageCurrent, and the loop adds one for each
            // DisplayPageNext.
            int pages = 1;
            using (Bitmap panel = new Bitmap(800, 500))
            using (Graphics gdi = Graphics.FromImage(panel))
            {
                PointF origin = new PointF(0, 0);
                // DisplayPageReset comes before the first page is drawn; every page is drawn onto
                // the same 800 by 500 bitmap.
                report.DisplayPageReset(ClassPVCInstrumentParameters.DisplayFormat.Complete);
                report.DisplayPageCurrent(new expdraw(gdi, ref origin, 800, 500), ClassPVCInstrumentParameters.DisplayFormat.Complete);
                for (; report.DisplayHasNextPage(); pages++)
                {
                    report.DisplayPageNext(new expdraw(gdi, ref origin, 800, 500), ClassPVCInstrumentParameters.DisplayFormat.Complete);
                }
            }
            // The first rows; the last rows, the note and the first graph; the second graph.
            Assert.Equal(3, pages);
        }

        [Fact]
        public void ExportsHoldTheReportValues()
        {
            string dir = Paths.NewFolder();
            ClassPVCReport report = Load(Paths.Sample);

            Assert.True(report.Export(expaction.expcsv, Path.Combine(dir, "r.csv"), null));
            Assert.True(report.Export(expaction.exptsv, Path.Combine(dir, "r.txt"), null));
            Assert.True(report.Export(expaction.exprtf, Path.Combine(dir, "r.rtf"), null));
            Assert.True(report.Export(expaction.expxlsTable, Path.Combine(dir, "r.xls"), null));

            string csv = File.ReadAllText(Path.Combine(dir, "r.csv"));
            Assert.Contains("Biowave II,12345", csv);
            // The values come from a row of the sample table; the TSV export holds the same row
            // with tabs.
            Assert.Contains("S30,3.000,150.0", csv);
            Assert.Contains("S30\t3.000\t150.0", File.ReadAllText(Path.Combine(dir, "r.txt")));
            string rtf = File.ReadAllText(Path.Combine(dir, "r.rtf"));
            Assert.StartsWith("{\\rtf", rtf);
            Assert.Contains("Nucleic acid concentration", rtf);
            string xls = File.ReadAllText(Path.Combine(dir, "r.xls"));
            // The Excel stub writes cells as "name<TAB>value", so this checks the cells A9, B9 and
            // A1 of the table.
            Assert.Contains("A9\tS03", xls);
            Assert.Contains("B9\t0.3", xls);
            Assert.Contains("A1\tConcentration", xls);
        }

        [Fact]
        public void ReportWindowFilledAgainExportsTheNewExcelTable()
        {
            string dir = Paths.NewFolder();
            ClassPVCReport loaded = new ClassPVCReport();
            ClassPVCReportData window = new ClassPVCReportData();
            window.Reset();
            // Each round resets the loaded report, reads the sample again and fills the window
            // from a fresh copy, so the window is filled twice.
            for (int fill = 0; fill < 2; fill++)
            {
                loaded.Reset();
                loaded.LoadFile(Paths.Sample, Encoding.UTF8);
                window.Fill(loaded.Copy());
            }

            Assert.True(window.Export(expaction.expxlsTable, Path.Combine(dir, "second.xls"), null));
            string xls = File.ReadAllText(Path.Combine(dir, "second.xls"));
            Assert.Contains("A9\tS03", xls);
            Assert.Contains("B9\t0.3", xls);
            // Saved from the window, the report keeps its Excel table commands.
            Assert.True(window.Export(expaction.save, Path.Combine(dir, "window.pvc"), null));
            Assert.Contains("$XC \"S03\"", File.ReadAllText(Path.Combine(dir, "window.pvc")));

            // A window reset for another report leaves the Excel table it was filled from.
            int cells = loaded.Copy().xlsData.Count;
            window.Reset();
            Assert.Equal(cells, loaded.Copy().xlsData.Count);

            // A report filled from its own copy keeps what it held.
            loaded.Fill(loaded.Copy());
            Assert.Equal("Nucleic acid concentration", loaded.Title);
            Assert.Equal(5, loaded.Copy().mItems.Count);
        }

        [Fact]
        public void CommandsBeforeThePSDLineAreRefused()
        {
            ClassPVCReport report = new ClassPVCReport();
            // Before a $PSD line, LoadLine refuses the line, EnsureComplete fails, the title stays
            // empty and export writes nothing.
            Assert.False(report.LoadLine("$PTITLE \"Too early\""));
            Assert.False(report.EnsureComplete());
            Assert.Equal("", report.Title);
            Assert.False(report.Export(expaction.expcsv, Path.Combine(Paths.NewFolder(), "none.csv"), null));
        }

        [Fact]
        public void EnsureCompleteClosesAReportWithoutEnd()
        {
            ClassPVCReport report = new ClassPVCReport();
            // The table begun by $PST has no end line, so the report is not complete until
            // EnsureComplete closes it and keeps the table as its one element.
            Assert.True(report.LoadLine("$PSD 4 \"Absorbance\" \"7121\" 12345 32"));
            Assert.True(report.LoadLine("$PST"));
            Assert.True(report.LoadLine("$PC \"A\" 0"));
            Assert.False(report.IsComplete());
            Assert.True(report.EnsureComplete());
            Assert.Single(report.Copy().mItems);
        }
    }
}
