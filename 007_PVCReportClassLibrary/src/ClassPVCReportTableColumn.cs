namespace PVCReportClassLibrary
{
    /// <summary>
    /// Widths start at zero and are plain settable values. Nothing here keeps WidthLeft plus
    /// WidthRight within Width.
    /// </summary>
    class ClassPVCReportTableColumn
    {
        // this class performs 2 functions
        // * keeps the width of a column of text in a table
        // * keeps the widths of left and right sides of number columns
        
        // this does left right alignment of numbers
        
        private int mWidth;
        private int mWidthLeft;
        private int mWidthRight;
        private bool mBoxed;

        public ClassPVCReportTableColumn()
        {
            mWidth = mWidthLeft = mWidthRight = 0;
            mBoxed = false;
        }
        public int Width
        {
            get
            {
                return (mWidth);
            }
            set
            {
                mWidth = value;
            }
        }
        public int WidthLeft
        {
            get
            {
                return (mWidthLeft);
            }
            set
            {
                mWidthLeft = value;
            }
        }
        public int WidthRight
        {
            get
            {
                return (mWidthRight);
            }
            set
            {
                mWidthRight = value;
            }
        }
        public bool Boxing
        {
            get
            {
                return(mBoxed);
            }
            set
            {
                mBoxed = value;
            }
        }
    }
}
