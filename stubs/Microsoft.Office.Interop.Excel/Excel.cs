// STAND-IN for Microsoft Excel and its interop assembly, which this machine cannot have (no COM,
// the interop package is not served). It holds just the types and members that
// PVCExcelClassLibrary.ClassPVCExcel and DorteVex.PVCExcel call. Workbooks keep their cell values
// per sheet; SaveAs writes them as plain text, one "cell name<TAB>value" line per cell under a
// "[sheet name]" line, so a run can read what the code computed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignFill = 5, xlHAlignLeft = -4131, xlHAlignRight = -4152 }
    public enum XlLineStyle { xlContinuous = 1 }
    public enum XlBorderWeight { xlThin = 2, xlMedium = -4138 }
    public enum XlColorIndex { xlColorIndexAutomatic = -4105 }
    public enum XlSheetType { xlWorksheet = -4167 }
    public enum XlWBATemplate { xlWBATWorksheet = -4167 }
    public enum XlSaveAsAccessMode { xlNoChange = 1 }
    public enum XlChartType { xlXYScatter = -4169, xlXYScatterLines = 74 }
    public enum XlRowCol { xlColumns = 2 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public bool DisplayAlerts { get; set; } = true;
        // 11.0 is the version before the .xlsx format, so files keep the names they are given.
        public string Version { get { return "11.0"; } }
        public void Quit() { Workbooks.Close(); }
    }

    public class ApplicationClass : Application { }

    public class Workbooks
    {
        private readonly List<Workbook> books = new List<Workbook>();
        public int Count { get { return books.Count; } }
        public Workbook this[object index] { get { return books[Convert.ToInt32(index) - 1]; } }

        // A template or a sheet type alike gives a book with one empty worksheet.
        public Workbook Add(object Template)
        {
            Workbook book = new Workbook();
            books.Add(book);
            return book;
        }

        public void Close() { books.Clear(); }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; }
        public Sheets Charts { get; }
        public Sheets Sheets { get { return Worksheets; } }
        public object ActiveSheet { get { return Worksheets.Active; } }

        public Workbook()
        {
            Worksheets = new Sheets(false);
            Charts = new Sheets(true);
            Worksheets.Add(null, null, 1, null);
            ((Worksheet)Worksheets.Active).Name = "Sheet1";
        }

        /// <summary>
        /// FileFormat, the passwords and the other options are ignored here and the text goes to
        /// Filename as given, whereas Excel writes a workbook in the chosen format.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode,
            object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout)
        {
            using (StreamWriter writer = new StreamWriter((string)Filename))
            {
                foreach (Worksheet sheet in Worksheets.Items)
                {
                    writer.WriteLine("[" + sheet.Name + "]");
                    foreach (KeyValuePair<Tuple<int, int>, object> cell in sheet.Values.OrderBy(c => c.Key.Item1).ThenBy(c => c.Key.Item2))
                    {
                        writer.WriteLine(Worksheet.CellName(cell.Key.Item1, cell.Key.Item2) + "\t" + cell.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing in this stub; Excel closes the workbook and removes it from Workbooks.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }

    public class Sheets
    {
        private readonly bool charts;
        internal readonly List<object> Items = new List<object>();
        internal object Active;

        internal Sheets(bool chartsheets) { charts = chartsheets; }

        public int Count { get { return Items.Count; } }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public object this[object index] { get { return get_Item(index); } }
        public object get_Item(object index) { return Items[Convert.ToInt32(index) - 1]; }

        // New sheets go in front of Before, or of the active one when neither Before nor After is
        // given, and become active.
        public object Add(object Before, object After, object Count, object Type)
        {
            int count = (Count is int) ? (int)Count : 1;
            for (int i = 0; i < count; i++)
            {
                object sheet = charts ? (object)new _Chart() : new Worksheet();
                int at = Items.Contains(Before) ? Items.IndexOf(Before) : (Active == null) ? 0 : Items.IndexOf(Active);
                Items.Insert(at, sheet);
                Active = sheet;
            }
            return Active;
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, object> Values = new Dictionary<Tuple<int, int>, object>();
        internal readonly Dictionary<int, double> Widths = new Dictionary<int, double>();
        public string Name { get; set; }
        public double StandardWidth { get; set; } = 8.43;
        public Range Cells { get { return new Range(this, 0, 0, int.MaxValue, int.MaxValue); } }

        public Range get_Range(object Cell1, object Cell2)
        {
            int row1, column1, row2, column2;
            ParseCell((string)Cell1, out row1, out column1);
            if (Cell2 is string)
            {
                ParseCell((string)Cell2, out row2, out column2);
            }
            else
            {
                row2 = row1;
                column2 = column1;
            }
            return new Range(this, Math.Min(row1, row2), Math.Min(column1, column2), Math.Max(row1, row2), Math.Max(column1, column2));
        }

        // "AB5" is row 4, column 27 (both counted from 0).
        private static void ParseCell(string name, out int row, out int column)
        {
            int i = 0;
            column = 0;
            while (i < name.Length && char.IsLetter(name[i]))
            {
                column = column * 26 + (char.ToUpperInvariant(name[i]) - 'A' + 1);
                i++;
            }
            column--;
            row = Convert.ToInt32(name.Substring(i)) - 1;
        }

        internal static string CellName(int row, int column)
        {
            string letters = "";
            for (int c = column + 1; c > 0; c = (c - 1) / 26)
            {
                letters = (char)('A' + (c - 1) % 26) + letters;
            }
            return letters + (row + 1);
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int top, left, bottom, right;
        private bool merged;

        internal Range(Worksheet owner, int row1, int column1, int row2, int column2)
        {
            sheet = owner;
            top = row1;
            left = column1;
            bottom = row2;
            right = column2;
        }

        /// <summary>
        /// Font and these formats are kept on this Range object alone and never reach the sheet, so
        /// another Range over the same cells starts blank, unlike Excel, where formatting belongs
        /// to the cells.
        /// </summary>
        public Font Font { get; } = new Font();
        public object NumberFormat { get; set; }
        public object HorizontalAlignment { get; set; }
        public object WrapText { get; set; }
        public object ShrinkToFit { get; set; }
        public Range Columns { get { return this; } }

        // A merged range keeps its value in its top left cell; otherwise every cell gets it.
        public object Value2
        {
            // A range of several cells gives only its top left value here, where Excel gives a
            // two-dimensional array.
            get
            {
                object value;
                sheet.Values.TryGetValue(Tuple.Create(top, left), out value);
                return value;
            }
            set
            {
                for (int row = top; row <= (merged ? top : bottom); row++)
                {
                    for (int column = left; column <= (merged ? left : right); column++)
                    {
                        sheet.Values[Tuple.Create(row, column)] = value;
                    }
                }
            }
        }

        public object ColumnWidth
        {
            get
            {
                double width;
                return sheet.Widths.TryGetValue(left, out width) ? width : sheet.StandardWidth;
            }
            set
            {
                for (int column = left; column <= right; column++)
                {
                    sheet.Widths[column] = Convert.ToDouble(value);
                }
            }
        }

        /// <summary>
        /// Across is ignored and the merge is only a flag on this Range object, so a new Range over
        /// the same cells is not merged, unlike Excel.
        /// </summary>
        public void Merge(object Across) { merged = true; }
        /// <summary>
        /// Draws nothing in this stub; Excel draws a border around the range.
        /// </summary>
        public object BorderAround(object LineStyle, XlBorderWeight Weight, XlColorIndex ColorIndex, object Color) { return null; }
        public object ClearFormats() { NumberFormat = null; return null; }

        // Each column becomes as wide as its longest text in the range.
        public object AutoFit()
        {
            for (int column = left; column <= right; column++)
            {
                sheet.Widths[column] = sheet.Values.Where(c => c.Key.Item2 == column && c.Key.Item1 >= top && c.Key.Item1 <= bottom)
                    .Select(c => (double)Convert.ToString(c.Value).Length).DefaultIfEmpty(0).Max();
            }
            return null;
        }
    }

    public class Font
    {
        public object Bold { get; set; }
        public object Italic { get; set; }
        public object Underline { get; set; }
        public object Size { get; set; }
        public object Color { get; set; }
    }

    public class _Chart
    {
        private readonly SeriesCollection series = new SeriesCollection();
        public string Name { get; set; }
        public XlChartType ChartType { get; set; }
        /// <summary>
        /// Index is ignored and the whole collection is returned, while Excel returns the single
        /// series at Index when one is given.
        /// </summary>
        public object SeriesCollection(object Index) { return series; }

        // The first series is made from the source range.
        public void ChartWizard(object Source, object Gallery, object Format, object PlotBy, object CategoryLabels,
            object SeriesLabels, object HasLegend, object Title, object CategoryTitle, object ValueTitle, object ExtraTitle)
        {
            ChartType = (XlChartType)Gallery;
            series.NewSeries().Values = Source;
        }
    }

    public class SeriesCollection
    {
        private readonly List<Series> items = new List<Series>();
        public Series Item(object Index) { return items[Convert.ToInt32(Index) - 1]; }

        public Series NewSeries()
        {
            Series added = new Series();
            items.Add(added);
            return added;
        }
    }

    public class Series
    {
        public object Values { get; set; }
        public object XValues { get; set; }
        public string Name { get; set; }
    }
}
