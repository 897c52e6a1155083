/*
 * Builds a document in a RichTextBox that is never shown, appending cells separated by tabs and
 * rows ended by newlines, then saves it to a file. The Attribute properties read and set the
 * formatting of the control's current selection.
 */
using System;
using System.Windows.Forms;

namespace ZenlaVan {
  public class ClassPVCRTF {
    private RichTextBox mREB;

    public ClassPVCRTF() {
      mREB = new RichTextBox();
      mREB.ResetText();
      mREB.Multiline = true;
      mREB.AcceptsTab = true;
      mREB.WordWrap = true;
      mREB.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10);

      // Sets the selection to the base font, black and left alignment.
      AttributeReset();
    }

    public void AttributeReset() {
      mREB.SelectionFont = mREB.Font;
      mREB.SelectionColor = System.Drawing.Color.Black;
      mREB.SelectionAlignment = HorizontalAlignment.Left;
    }

    public System.Drawing.Font AttributeFont { get { return mREB.SelectionFont; } set { mREB.SelectionFont = value; } }
    public System.Drawing.Color AttributeColour { get { return mREB.SelectionColor; } set { mREB.SelectionColor = value; } }
    public HorizontalAlignment AttributeAlignment { get { return mREB.SelectionAlignment; } set { mREB.SelectionAlignment = value; } }

    public void RowNext() {
      mREB.AppendText(Environment.NewLine);
    }

    public void CellNext() {
      mREB.AppendText("\t");
    }

    public void Cell(string text) {
      mREB.AppendText(text);
    }

    public void Save(string path) {
      // SaveFile given only a path writes the content as RTF.
      mREB.SaveFile(path);
    }
  }
}
