/*
 * Writes delimited text to a file through one StreamWriter. A caller picks the separator in the
 * constructor and calls Open, which must succeed first because it is the only place sw is
 * assigned. It then writes values with Cell, puts CellNext between cells and RowNext between rows,
 * and finishes with Close.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace PVCSVClassLibrary
{
  public class ClassPVCSV
  {
    /// <summary>
    /// Any value outside the named cases falls to the current culture's list separator, the same as
    /// ctrlpanellistsep.
    /// </summary>
    private string separator
    {
      get
      {
        switch (mSeparator)
        {
          case separators.comma:
            return ",";
          case separators.semicolon:
            return ";";
          case separators.space:
            return " ";
          case separators.tab:
            return "\t";
          case separators.ctrlpanellistsep:
            return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
          default:
            return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        }
      }
    }


    public enum separators
    {
      comma = 0,
      tab = 1,
      space = 2,
      semicolon = 3,
      ctrlpanellistsep = 4,
    }

    private System.IO.StreamWriter sw;


    private separators mSeparator;

    public ClassPVCSV(separators sep)
    {
      mSeparator = sep;
    }

    public bool Open(string destination)
    {
      bool result = true;
      try
      {
        sw = new System.IO.StreamWriter(destination);
      }
      catch (Exception e)
      {
        // On failure a message box is shown and false is returned, and sw is not assigned by this
        // call.
        MessageBox.Show("PVC Separator format problem\r\n" + e.Message);
        result = false;
      }
      return result;
    }

    public void Close()
    {
      // Flush pushes buffered text to the file before the writer is released.
      sw.Flush();
      sw.Dispose();
    }

    public void RowNext()
    {
      sw.WriteLine();
    }

    public void CellNext()
    {
      sw.Write(this.separator);
    }

    public void Cell(string field)
    {
      // An empty string skips the quoting check and writes nothing.
      if (field != string.Empty)
      {
        int index = field.IndexOf(this.separator);
        // Quotes text containing the separator so it stays one cell, doubling any quote inside.
        // Text already starting with a quote or "$X" is written as given.
        if (index >= 0 && !field.StartsWith("\"") && !field.StartsWith("$X"))
          field = "\"" + field.Replace("\"", "\"\"") + "\"";
      }
      sw.Write(field);
    }
    public void Cell(float field)
    {
      string s;
      // This fixes the decimal mark to "." so that it never depends on culture.
      if (mSeparator == separators.space)
      {
        NumberFormatInfo nf = new NumberFormatInfo();
        nf.NumberDecimalSeparator = ".";
        nf.NumberGroupSeparator = " ";
        s = Convert.ToString(field, nf);
      }
      else
        s = field.ToString();
      // Routing through the string overload quotes the number if its text contains the separator.
      // For example, 1.5 under a decimal-comma culture with the comma separator becomes "1,5" with
      // quotes.
      Cell(s);
    }

  }
}
