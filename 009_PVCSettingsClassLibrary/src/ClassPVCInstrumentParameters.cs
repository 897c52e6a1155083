namespace PVCSettingsClassLibrary
{
    /// <summary>
    /// Container for settings for a particular device.
    /// </summary>
    public class ClassPVCInstrumentParameters
    {
        /// <summary>
        /// Enum member names are written to the XML file, so renaming or reordering them breaks
        /// files already saved.
        /// </summary>
        public enum DisplayFormat { No, Complete, Graph_only };
        public enum EMFFormat { No, Complete, Graph_only };
        public enum yesno { No, Yes };
        public enum excelFormat { No, Report, Table, Both };

        /// <summary>
        /// Marker for an instrument whose access code has not been assigned yet.
        /// </summary>
        private const string accessnotused = "Not Used";

        private string mUniqueID;

        private string mAccess;

        private string mDirectSave;
        private string mDirectCSV;
        private string mDirectTSV;
        private string mDirectEMF;
        private string mDirectEMFGraph;
        private string mDirectRTF;
        private string mDirectXLS;

        private DisplayFormat mActionDisplay;
        private yesno mActionSave;
        private yesno mActionCSV;
        private yesno mActionTSV;
        private EMFFormat mActionEMF;
        private yesno mActionRTF;
        private excelFormat mActionXLS;
        private yesno mActionPrint;

        private yesno mExcelEnableXLT;
        private string mExcelFileXLT;

        private string mRoot;
        private string mTitle;
        private string mDescription;

        /// <summary>
        /// Default constructor is required by XmlSerializer; values not present in the XML file
        /// keep these defaults.
        /// </summary>
        public ClassPVCInstrumentParameters()
        {
            mUniqueID = "";

            mAccess = accessnotused;

            // Reading datadefdir creates the shared data folder on disk, so constructing an
            // instance touches the file system.
            mDirectSave = mDirectCSV = mDirectTSV = mDirectEMF = mDirectEMFGraph = mDirectRTF = mDirectXLS = ClassPVCAppSettings.datadefdir;

            mActionDisplay = DisplayFormat.No;
            // New instruments save and print by default; all other exports start disabled.
            mActionSave = mActionPrint = yesno.Yes;
            mActionCSV = mActionTSV = mActionRTF = yesno.No;
            mActionEMF = EMFFormat.No;
            mActionXLS = excelFormat.No;

            mExcelEnableXLT = yesno.No;
            // Builds a file dialog style pattern from the template folder, such as
            // "...\xltemplate\*.xlt;*.xltx", and reading xltemplatedefdir may copy the shipped
            // templates the first time.
            mExcelFileXLT = ClassPVCAppSettings.xltemplatedefdir + "\\*.xlt;*.xltx";

            mRoot = "PVC";
            mTitle = "";
            mDescription = "";
        }

        /// <summary>
        /// Key used by ClassPVCInstrumentSettings for lookup: code "AB" and serial "123" give
        /// "AB#123". A "#" inside code or serial makes keys ambiguous.
        /// </summary>
        public static string MakeUniqueID(string code, string serial)
        {
            return code + "#" + serial;
        }

        /// <summary>
        /// Unique identification of this instrument parameter.
        /// Build by MakeUniqueID
        /// </summary>
        public string UniqueID
        {
            // Changing UniqueID on an object already in the list changes its lookup key without
            // any check for duplicates.
            set { mUniqueID = value; }
            get { return mUniqueID; }
        }

        /// <summary>
        /// Instrument model - listed in PVCInstrumentModel
        /// </summary>
        public string AccessCode
        {
            set { mAccess = value; }
            get { return mAccess; }
        }

        /// <summary>
        /// Default file for the save action
        /// </summary>
        public string DirectSave
        {
            set
            {
                mDirectSave = value;
            }
            get
            {
                return mDirectSave;
            }
        }

        /// <summary>
        /// Default file for the CSV export
        /// </summary>
        public string DirectCSV
        {
            set
            {
                mDirectCSV = value;
            }
            get
            {
                return mDirectCSV;
            }
        }

        /// <summary>
        /// Default file for the TSV export
        /// </summary>
        public string DirectTSV
        {
            set
            {
                mDirectTSV = value;
            }
            get
            {
                return mDirectTSV;
            }
        }

        /// <summary>
        /// Default file for the EMF export
        /// </summary>
        public string DirectEMF
        {
            set
            {
                mDirectEMF = value;
            }
            get
            {
                return mDirectEMF;
            }
        }

        /// <summary>
        /// Default file for the RTF export
        /// </summary>
        public string DirectRTF
        {
            set
            {
                mDirectRTF = value;
            }
            get
            {
                return mDirectRTF;
            }
        }

        /// <summary>
        /// Default file for the Excel export
        /// </summary>
        public string DirectXLS
        {
            set { mDirectXLS = value; }
            get { return mDirectXLS; }
        }

        /// <summary>
        /// Present data in the report display (text and graph)
        /// </summary>
        public DisplayFormat ActionDisplay
        {
            set { mActionDisplay = value; }
            get { return mActionDisplay; }
        }

        /// <summary>
        /// Save the report displayed after import
        /// </summary>
        public yesno ActionSave
        {
            set { mActionSave = value; }
            get { return mActionSave; }
        }

        /// <summary>
        /// Open the standard Windows printing dialog after import
        /// </summary>
        public yesno ActionPrint
        {
            set { mActionPrint = value; }
            get { return mActionPrint; }
        }

        /// <summary>
        /// Save a CSV file after import
        /// </summary>
        public yesno ActionCSV
        {
            set { mActionCSV = value; }
            get { return mActionCSV; }
        }

        /// <summary>
        /// Save a TSV file after import
        /// </summary>
        public yesno ActionTSV
        {
            set { mActionTSV = value; }
            get { return mActionTSV; }
        }

        /// <summary>
        /// Save an EMF file after import
        /// </summary>
        public EMFFormat ActionEMF
        {
            set { mActionEMF = value; }
            get { return mActionEMF; }
        }

        /// <summary>
        /// Save an RTF file after import
        /// </summary>
        public yesno ActionRTF
        {
            set { mActionRTF = value; }
            get { return mActionRTF; }
        }

        /// <summary>
        /// Save an XLS file after import
        /// </summary>
        public excelFormat ActionXLS
        {
            set { mActionXLS = value; }
            get { return mActionXLS; }
        }

        /// <summary>
        /// Process using a template for Excel
        /// </summary>
        public yesno ExcelEnableXLT
        {
            set { mExcelEnableXLT = value; }
            get { return mExcelEnableXLT; }
        }

        /// <summary>
        /// Template name to be used
        /// Accept multiple templates using ";" as a separator
        /// </summary>
        public string ExcelFileXLT
        {
            // Stored as a single string; splitting on ";" is left to the reader of this value.
            set { mExcelFileXLT = value; }
            get { return mExcelFileXLT; }
        }

        /// <summary>
        /// Used when data file combine instrument's serial number and measurements
        /// </summary>
        public string FileRoot
        {
            // Default is "PVC".
            set
            {
                mRoot = value;
            }

            get
            {
                return mRoot;
            }
        }

        /// <summary>
        /// Used in RTF report export
        /// </summary>
        public string Title
        {
            set
            {
                mTitle = value;
            }

            get
            {
                return mTitle;
            }
        }

        /// <summary>
        /// Used in RTF report export
        /// </summary>
        public string Description
        {
            set
            {
                mDescription = value;
            }

            get
            {
                return mDescription;
            }
        }
    }
}
