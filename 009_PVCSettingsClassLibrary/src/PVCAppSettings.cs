using System.Configuration;

namespace PVCSettingsClassLibrary
{
    /// <summary>
    /// Management of the wrapper class to handles settings core of the application - using settings
    /// To access the Default setting only use ClassPVCPortSettings and ClassPVCAppSettings
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed class PVCAppSettings : ApplicationSettingsBase
    {
        private static PVCAppSettings defaultInstance = ((PVCAppSettings)(ApplicationSettingsBase.Synchronized(new PVCAppSettings())));

        public static PVCAppSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [UserScopedSetting()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [DefaultSettingValue("VCP")]
        public string USBPortNameFilter
        {
            get
            {
                return ((string)(this["USBPortNameFilter"]));
            }
            set
            {
                this["USBPortNameFilter"] = value;
            }
        }

        [UserScopedSetting()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [DefaultSettingValue("Bt")]
        public string BluetoothPortNameFilter
        {
            get
            {
                return ((string)(this["BluetoothPortNameFilter"]));
            }
            set
            {
                this["BluetoothPortNameFilter"] = value;
            }
        }

        [UserScopedSetting()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [DefaultSettingValue("")]
        public string ExcludePorts
        {
            get
            {
                return ((string)(this["ExcludePorts"]));
            }
            set
            {
                this["ExcludePorts"] = value;
            }
        }

        [UserScopedSetting()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [DefaultSettingValue("False")]
        public bool RunInTray
        {
            get
            {
                return ((bool)(this["RunInTray"]));
            }
            set
            {
                this["RunInTray"] = value;
            }
        }

        [UserScopedSetting()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [DefaultSettingValue("")]
        public string Printer
        {
            get
            {
                return ((string)(this["Printer"]));
            }
            set
            {
                this["Printer"] = value;
            }
        }

        [UserScopedSetting()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [DefaultSettingValue("0")]
        public int PortOpenDelay
        {
            get
            {
                return ((int)(this["PortOpenDelay"]));
            }
            set
            {
                this["PortOpenDelay"] = value;
            }
        }

        [UserScopedSetting()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [DefaultSettingValue("False")]
        public bool ExportExcelValid
        {
            get
            {
                return ((bool)(this["ExportExcelValid"]));
            }
            set
            {
                this["ExportExcelValid"] = value;
            }
        }
    }
}
