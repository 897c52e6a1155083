/*
 * Writes a report into a single Excel worksheet through COM interop. The constructor starts Excel,
 * opens a workbook, and fixes the one sheet that every later call writes to. The callers then
 * place text with Header, Title, Description, Add and Footer, each addressed by zero-based row and
 * column, which CellName turns into A1-style references. Save writes the book to disk and Close
 * shuts the book and Excel, so Close should come last.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace DorteVex{
    /// <summary>
    /// セルのデータ種別
    /// </summary>
    public enum xlsDataType : int{
        General = 0,
        String = 1,
        Number = 2,
        /// <summary>
        ///  Time yyyy/MM/dd H:mm:ss.fff
        /// </summary>
        Time = 3,
        /// <summary>
        /// ヘッダー
        /// </summary>
        Header = 10,
        /// <summary>
        /// フッター
        /// </summary>
        Footer = 11,
    }

    /// <summary>
    /// エクセル書出管理
    /// </summary>
    public class PVCExcel{
        /// <summary>
        /// エクセルclass
        /// </summary>
        private Excel.Application xlsApp;
        /// <summary>
        /// ワークブック
        /// </summary>
        private Excel.Workbook theBook;
        /// <summary>
        /// ワークシート
        /// </summary>
        private Excel.Worksheet theSheet;

        /// <summary>
        /// Passed for optional COM parameters so Excel applies its own defaults.
        /// </summary>
        private object missing = System.Type.Missing;
 
        private enum xltemplates : int{
            none = 0,
            xlt = 1,
            xltx = 2,
        }
        /// <summary>
        /// Records which kind of template the constructor accepted. Save reads it to decide whether
        /// a ".xls" name becomes ".xlsx".
        /// </summary>
        private PVCExcel.xltemplates xltemp;

        /// <summary>
        /// 新規作成
        /// </summary>
        public PVCExcel(string wbtemplate){
            // Each instance starts its own Excel application, which stays running until Close
            // calls Quit.
            xlsApp = new Excel.ApplicationClass();
            xltemp = xltemplates.none;
            // A template is used only if the path is non-empty, exists, and ends in .xlt or .XLT,
            // or in .xltx or .XLTX on Excel version 12 or later; any other path falls back to a
            // blank book.
            if(wbtemplate != null && wbtemplate != string.Empty){
                if(System.IO.File.Exists(wbtemplate)){
                    if(wbtemplate.EndsWith(".xlt") || wbtemplate.EndsWith(".XLT")){
                        xltemp = xltemplates.xlt;
                    }else if(wbtemplate.EndsWith(".xltx") || wbtemplate.EndsWith(".XLTX")){
                        //エクセル2007以降
                        if(Convert.ToSingle(xlsApp.Version, System.Globalization.CultureInfo.InvariantCulture) >= 12){
                            xltemp = xltemplates.xltx;
                        }
                    }
                }
            }
            if(xltemp != xltemplates.none){
                theBook = xlsApp.Workbooks.Add(wbtemplate);
                // Adds one more sheet to the book created from the template.
                theBook.Sheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, 1, System.Reflection.Missing.Value);
            }else{
                theBook = xlsApp.Workbooks.Add(Excel.XlSheetType.xlWorksheet);
            }
            // Every later write goes to the sheet that is active at this point.
            theSheet = (Excel.Worksheet)theBook.ActiveSheet;
        }
        
        /// <summary>
        /// ヘッダー作成
        /// </summary>
        public void Header(string s, int length){
            // Columns run from 0 to length inclusive, so a length of 3 merges A1:D1 on the first
            // row.
            Excel.Range range = theSheet.get_Range(this.CellName(0, 0), this.CellName(0, length));
            range.Merge(false);
            range.Value2 = s;
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            range.BorderAround(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, missing);
        }
        /// <summary>
        /// フッター
        /// </summary>
        public void Footer(string s, Int32 length, Int32 row){
            // Same layout as Header, but on the given zero-based row; row 9 with length 2 gives
            // A10:C10.
            Excel.Range range = theSheet.get_Range(this.CellName(row, 0), this.CellName(row, length));
            range.Merge(false);
            range.Value2 = s;
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            range.BorderAround(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, missing);
        }
        /// <summary>
        /// データ追加
        /// </summary>
        public void Add(string s, Int32 row, Int32 column, Int32 cellLength, Int32 mergeCount) {
            // Without a split, the range spans mergeCount extra columns on a single row.
            Int32 heightMergeCount = 0;
            Int32 widthMergeCount = mergeCount;

            //縦方向にセルを増やす
            if(mergeCount > cellLength && cellLength > 0){
                // Integer division: mergeCount 7 with cellLength 3 spans 2 extra rows and 3 extra
                // columns; a cellLength of 0 merges across only.
                heightMergeCount = mergeCount / cellLength;
                widthMergeCount = cellLength;
            }
            // Both ends are inclusive; mergeCount 7 and cellLength 3 at row 0, column 0 give
            // A1:D3.
            Excel.Range range = theSheet.get_Range(this.CellName(row, column), this.CellName(row + heightMergeCount, column + widthMergeCount));
            // A mergeCount of 0 leaves a single unmerged cell, because both range ends are then
            // equal.
            if (mergeCount!=0){
                range.Merge(false);
                range.WrapText = true;
            }
            range.Value2 = s;
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            range.ShrinkToFit = true;
        }
        public void Add(string s, Int32 row, Int32 column) {
            // Passing missing as the second corner selects just the one cell.
            Excel.Range range = theSheet.get_Range(this.CellName(row, column), missing);
            range.Value2 = s;
            range.ShrinkToFit = true;
        }
        public void Add(Double num, Int32 row, Int32 column) {
            Excel.Range range = theSheet.get_Range(this.CellName(row, column), missing);
            // The pattern always shows at least one decimal digit, so 3 becomes "3.0" and 2.5
            // stays "2.5". The same pattern is used for both the written text and the cell's
            // number format.
            string cparent = "####0.0####";
            range.Value2 = num.ToString(cparent);
            range.NumberFormat = cparent;
        }
        /// <summary>
        /// エクセルファイルの保存
        /// </summary>
        /// <param name="filename">保存先ファイル名</param>
        public void Save(string filename){
            // Version is parsed with the invariant culture so that a value such as "12.0" reads
            // the same on any locale.
            if(Convert.ToSingle(xlsApp.Version, System.Globalization.CultureInfo.InvariantCulture) >= 12){
                //エクセルバージョン２００７以上
                if(this.xltemp != xltemplates.xlt && filename.EndsWith(".xls")){
                    // Only the extension changes, and a name ending in ".xlsx" is left as it is.
                    filename += "x";
                }
            }
            // Any existing file at the final name is removed first, so SaveAs always writes to a
            // new file.
            if(System.IO.File.Exists(filename)){
                System.IO.File.Delete(filename);
            }
            theBook.SaveAs(
                filename,
                missing,
                missing,
                missing,
                missing,
                missing,
                Excel.XlSaveAsAccessMode.xlNoChange,
                missing,
                missing,
                missing,
                missing);
        }

        /// <summary>
        /// タイトル作成
        /// </summary>
        /// <param name="s">タイトル名</param>
        /// <param name="length">タイトルセル長</param>
        /// <param name="height">セル高</param>
        public void Title(string s, Int32 row, Int32 length, Int32 height){
            // The title spans rows row through row+height and columns 0 through length; a height
            // of 0 keeps it on one row.
            Excel.Range range = theSheet.get_Range(this.CellName(row, 0), this.CellName(row + height, length));
            range.Merge(false);
            range.WrapText = true;
            range.ShrinkToFit = true;
            range.Value2 = s;
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            range.Font.Bold = true;
            range.Font.Underline = true;
        }

        /// <summary>
        /// 説明文
        /// </summary>
        /// <param name="s">説明文</param>
        /// <param name="row">説明文から２行目</param>
        /// <param name="length">説明文セル長</param>
        /// <param name="height">セル高</param>
        public void Description(string s, Int32 row, Int32 length, Int32 height){
            // Uses the same span rules as Title, but the text is italic and fill-aligned rather
            // than bold, underlined and left-aligned.
            Excel.Range range = theSheet.get_Range(this.CellName(row, 0), this.CellName(row + height, length));
            range.Merge(false);
            range.WrapText = true;
            range.ShrinkToFit = true;
            range.Value2 = s;
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignFill;
            range.Font.Italic = true;
        }

        /// <summary>
        /// エクセルの終了
        /// </summary>
        public void Close(){
            if(theBook != null){
                // True saves changes on close; then the Excel application is quit.
                theBook.Close(true, missing, missing);
            }
            xlsApp.Quit();
        }

        /// <summary>
        /// セルの名前を変換
        /// </summary>
        private string CellName(Int32 row, Int32 column){
            string ret = "";
            // Last letter of the column; for column 27 this is 'A'+1, which is 'B'.
            char columnName = (char)('A' + (column % 26));
            // Excel rows start at 1, so row 0 becomes 1.
            Int32 rowName = (row + 1);
            if(column > 701) column = 701;
            // Columns 26 and above get a leading letter; for column 27 it is 'A'+1-1, which is
            // 'A', so row 0 gives "AB1".
            if(column >= 26) ret = ((char)('A' + column / 26 - 1)).ToString();
            ret += columnName.ToString() + rowName.ToString();
            return ret;
        }
    }
}
