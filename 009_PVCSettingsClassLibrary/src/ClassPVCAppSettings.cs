using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

namespace PVCSettingsClassLibrary
{
    /// <summary>
    /// Access to the general settings of the PVC application
    /// </summary>
    public class ClassPVCAppSettings
    {
        /// <summary>
        /// CSIDL_COMMON_DOCUMENTS module to handle the MyDocuments path
        /// </summary>
        private const int CSIDL_COMMON_DOCUMENTS = 46;
        /// <summary>
        /// Declared for shfolder.dll, the legacy shell folder API, with CSIDL_COMMON_DOCUMENTS (46)
        /// for the public documents folder.
        /// </summary>
        [DllImport("shfolder.dll", CharSet = CharSet.Auto)]
        internal static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);

        private const string applicationname = "PVC";
        private const string company = "PVC";

        /// <summary>
        /// Gets the root directory of application settings data within the All Users settings data and ensures the directory exists.
        /// </summary>
        private static string AppCommonDataFolderRoot
        {
            get
            {
                string dataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                if (!Directory.Exists(dataFolder))
                {
                    Directory.CreateDirectory(dataFolder);
                }
                return dataFolder;
            }
        }

        /// <summary>
        /// Gets the application-unique settings data folder within the common All Users settings data folder, and ensures the directory exists.
        /// </summary>
        protected internal static string AppCommonDataFolder
        {
            get
            {
                // Result is "<CommonApplicationData>\PVC\PVC".
                string dataFolder = AppCommonDataFolderRoot + @"\" + company + @"\" + applicationname;
                if (!Directory.Exists(dataFolder))
                {
                    Directory.CreateDirectory(dataFolder);
                }
                return dataFolder;
            }
        }

        private static string AppSharedDocumentsFolder
        {
            get
            {
                string myDocumentsPath = @"C:\Documents and Settings\All Users\Documents";
                try
                {
                    StringBuilder path = new StringBuilder(260);
                    // The return code is ignored; on failure the buffer stays empty and the path
                    // becomes relative. The catch only covers a missing DLL or entry point, and
                    // then the hard coded default is kept.
                    SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DOCUMENTS, IntPtr.Zero, 0, path);
                    myDocumentsPath = path.ToString();
                }
                catch
                {
                };
                // Result is "<public documents>\PVC\PVC".
                myDocumentsPath = myDocumentsPath + @"\" + company + @"\" + applicationname;
                if (!Directory.Exists(myDocumentsPath))
                {
                    Directory.CreateDirectory(myDocumentsPath);
                }
                return myDocumentsPath;
            }
        }

        public static string datadefdir
        {
            get
            {
                string datapath = AppSharedDocumentsFolder;
                datapath = datapath + @"\data";
                if (!Directory.Exists(datapath))
                {
                    Directory.CreateDirectory(datapath);
                }
                return datapath;
            }
        }


        public static string xltemplatedefdir
        {
            get
            {
                string xltpath = AppSharedDocumentsFolder + @"\xltemplate";
                if (!Directory.Exists(xltpath))
                {
                    // Templates are copied only when the folder is first created; files added to
                    // the install folder later are never copied.
                    Directory.CreateDirectory(xltpath);
                    // copy XLTemplate files the first time
                    string dtemplateDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + @"\xltemplate";
                    if (Directory.Exists(dtemplateDir))
                    {
                        string[] files = Directory.GetFiles(dtemplateDir);
                        foreach (string filename in files)
                        {
                            // File.Copy without overwrite; if the folder is created elsewhere
                            // between the check and here, it throws on existing files.
                            File.Copy(filename, xltpath + @"\" + Path.GetFileName(filename));
                        }
                    }
                }
                return xltpath;
            }
        }

        /// <summary>
        /// Save file setting permanently so it's available next time
        /// </summary>
        public static void Save()
        {
            // Needed for any change made through the setters below to persist; the setters alone
            // only change memory. Each setting is given its own value first: Mono writes a setting
            // still at its default as an empty value, which would read back blank.
            foreach (System.Configuration.SettingsProperty setting in PVCAppSettings.Default.Properties)
            {
                PVCAppSettings.Default[setting.Name] = PVCAppSettings.Default[setting.Name];
            }
            PVCAppSettings.Default.Save();
        }
        /// <summary>
        /// Run into the Window System Tray by default
        /// </summary>
        public static bool RunInTray
        {
            get
            {
                return PVCAppSettings.Default.RunInTray;
            }
            set
            {
                PVCAppSettings.Default.RunInTray = value;
            }
        }
        /// <summary>
        /// Used by the barcode capture command as the print destination (usually as PDF)
        /// </summary>
        public static string AppPrinter
        {
            get
            {
                return PVCAppSettings.Default.Printer;
            }
            set
            {
                PVCAppSettings.Default.Printer = value;
            }
        }

        /// <summary>
        /// Tells that the host machine has Excel Installed and allows the Export to XLS function
        /// </summary>
        public static bool ExportExcel
        {
            get
            {
                return PVCAppSettings.Default.ExportExcelValid;
            }
            set
            {
                PVCAppSettings.Default.ExportExcelValid = value;
            }
        }
    }
}
