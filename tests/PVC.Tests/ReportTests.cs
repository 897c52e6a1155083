using System.IO;
using System.Linq;
using System.Text;
using PVCReportClassLibrary;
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
            ClassPVCReportData.ReportData data = report.Copy();

            Assert.True(report.IsComplete());
            Assert.Equal("Nucleic acid concentration", report.Title);
            Assert.Equal("Samples measured at 260 nm against a water blank", report.Description);
            Assert.Equal("Concentration", report.ApplicationName);
            Assert.Equal("Biowave II", data.mProduct);
            Assert.Equal("12345", data.mSerial);
            Assert.Equal("13/12/2026", data.mDate);
            Assert.Equal("PVC Laboratory", data.mHeader.Left);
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
            Assert.True(report.Export(expaction.save, Path.Combine(dir, "first.pvc"), null));

            ClassPVCReport again = Load(Path.Combine(dir, "first.pvc"));
            Assert.True(again.IsComplete());
            Assert.Equal(report.Title, again.Title);
            Assert.True(again.Export(expaction.save, Path.Combine(dir, "second.pvc"), null));
            Assert.Equal(File.ReadAllText(Path.Combine(dir, "first.pvc")), File.ReadAllText(Path.Combine(dir, "second.pvc")));
            Assert.StartsWith("$PSD 4 \"Concentration\" \"7121\" 12345 32 \"utf-8\"", File.ReadAllText(Path.Combine(dir, "first.pvc")));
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
            Assert.Contains("S30,3.000,150.0", csv);
            Assert.Contains("S30\t3.000\t150.0", File.ReadAllText(Path.Combine(dir, "r.txt")));
            string rtf = File.ReadAllText(Path.Combine(dir, "r.rtf"));
            Assert.StartsWith("{\\rtf", rtf);
            Assert.Contains("Nucleic acid concentration", rtf);
            string xls = File.ReadAllText(Path.Combine(dir, "r.xls"));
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
        }

        [Fact]
        public void CommandsBeforeThePSDLineAreRefused()
        {
            ClassPVCReport report = new ClassPVCReport();
            Assert.False(report.LoadLine("$PTITLE \"Too early\""));
            Assert.False(report.EnsureComplete());
            Assert.Equal("", report.Title);
            Assert.False(report.Export(expaction.expcsv, Path.Combine(Paths.NewFolder(), "none.csv"), null));
        }

        [Fact]
        public void EnsureCompleteClosesAReportWithoutEnd()
        {
            ClassPVCReport report = new ClassPVCReport();
            Assert.True(report.LoadLine("$PSD 4 \"Absorbance\" \"7121\" 12345 32"));
            Assert.True(report.LoadLine("$PST"));
            Assert.True(report.LoadLine("$PC \"A\" 0"));
            Assert.False(report.IsComplete());
            Assert.True(report.EnsureComplete());
            Assert.Single(report.Copy().mItems);
        }
    }
}
