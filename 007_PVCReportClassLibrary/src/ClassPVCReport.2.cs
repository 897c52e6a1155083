/*
 * Declares the export actions that report elements switch on, from saving and CSV, TSV, RTF or
 * Excel export to printing and display, plus a spreadsheet cell record holding position, text,
 * format and merge count.
 */
using System.Runtime.InteropServices;		//gdi
using System.Globalization;					//gdi

using PVCExcelClassLibrary;
using PVCSVClassLibrary;
using ZenlaVan;
using DorteVex;


namespace PVCReportClassLibrary
{
	//drawing,printing,export helper classes
	public enum expaction
	{
		save,
		expcsv,
		exptsv,
		expemf,
		expemfgraph,
		exprtf,
		expxlsReport,
		expxlsTable,
		print,
		display
	}

	public struct xlsCellData
	{
		public int row, column;
		public string value;
		public DorteVex.xlsDataType format;
		public int MergeCells;
	}
}
