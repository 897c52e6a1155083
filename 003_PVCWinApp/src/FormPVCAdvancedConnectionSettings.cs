/*
 * Lets the user edit the port open delay and the USB and Bluetooth port name filters in a
 * PropertyGrid. The private constructor copies the current ClassPVCPortSettings values into an
 * advancedconnections object shown in the grid. Only OK writes them back, so Cancel leaves the
 * settings as they were. A static flag allows one open form at a time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.ObjectModel;

using PVCSettingsClassLibrary;

namespace PVCWinApp
{
    public partial class FormPVCAdvancedConnectionSettings : Form
    {
        static bool created = false;
        advancedconnections advc;

        private FormPVCAdvancedConnectionSettings()
        {
            created = true;

            InitializeComponent();

            advc = new advancedconnections();

            advc.delay = ClassPVCPortSettings.PortOpenDelay;

            foreach(string str in ClassPVCPortSettings.BluetoothPortNameFilter)
            {
                advc.Bluetooth_Name_Filter.Add(str);
            }
            foreach(string str in ClassPVCPortSettings.USBPortNameFilter)
            {
                advc.USB_Name_Filter.Add(str);
            }
            propertyGrid.SelectedObject = advc;
        }

        /// <summary>
        /// Returns null while a form is open; the flag is set in the constructor and cleared only
        /// on FormClosed.
        /// </summary>
        public static FormPVCAdvancedConnectionSettings GetForm()
        {
            if (!created)
                return new FormPVCAdvancedConnectionSettings();
            else
                return null;
        }

        public class advancedconnections
        {
            /// <summary>
            /// The grid lists the attributed properties below, not these fields; each property
            /// reads and writes its own field.
            /// </summary>
            public int delay;
            public Collection<string> usbfilter = new Collection<string>();
            public Collection<string> btfilter = new Collection<string>();

            [System.ComponentModel.Description("Open port connection delay")]
            [System.ComponentModel.Category("Timing")]
            public int OpenDelay { get { return (delay); } set { delay = value; } }

            [System.ComponentModel.Description("Used to recognise USB connections in DEVICEMAP SERIALCOMM")]
            [System.ComponentModel.Category("Filters")]
            public Collection<string> USB_Name_Filter { get { return (usbfilter); } set { usbfilter = value; } }

            [System.ComponentModel.Description("Used to recognise bluetooth connections in DEVICEMAP SERIALCOMM")]
            [System.ComponentModel.Category("Filters")]
            public Collection<string> Bluetooth_Name_Filter { get { return (btfilter); } set { btfilter = value; } }
        }

        private void FormPVCAdvancedConnectionSettings_FormClosed(object sender, FormClosedEventArgs e)
        {
            created = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            ClassPVCPortSettings.PortOpenDelay = advc.delay;
            int cnt = advc.Bluetooth_Name_Filter.Count;

            // An emptied filter list gets one default entry before saving, so the settings never
            // receive an empty array. The same holds for the USB list below.
            if (cnt == 0)
            {
                cnt = 1;
                advc.Bluetooth_Name_Filter.Add("Bt");
            }
            string[] bts = new string[cnt];
          
            for(int i = 0; i < cnt; i++)
            {
                bts[i] = advc.Bluetooth_Name_Filter[i];
            }
            ClassPVCPortSettings.BluetoothPortNameFilter = bts;

            cnt = advc.USB_Name_Filter.Count;

            if (cnt == 0)
            {
                cnt = 1;
                advc.USB_Name_Filter.Add("VCP");
            }
            string[] usbs = new string[cnt];

            for (int i = 0; i < cnt; i++)
            {
                usbs[i] = advc.USB_Name_Filter[i];
            }
            ClassPVCPortSettings.USBPortNameFilter = usbs;

            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
