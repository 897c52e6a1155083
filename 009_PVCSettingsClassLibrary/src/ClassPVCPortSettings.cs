using System;
using System.Collections.Generic;

namespace PVCSettingsClassLibrary
{
    /// <summary>
    /// Management of the port settings : manipulates a WrapperClass PVCAppSettings
    /// </summary>
    public class ClassPVCPortSettings
    {
        /// <summary>
        /// Port interface type use for Autoconnect
        /// </summary>
        public class FoundPort
        {
            /// <summary>
            /// Line Type for serial port
            /// </summary>
            public enum ptype { ptype_unknown, ptype_USB, ptype_Bluetooth };

            private string mname = "";

            public string Name
            {
                // Empty when cleanportname finds no registered port.
                set { mname = value; }
                get { return mname; }
            }

            private ptype mtype = ptype.ptype_unknown;

            public ptype LineType
            {
                set { mtype = value; }
                get { return mtype; }
            }
        };

        /// <summary>
        /// List of prefix for USB ports
        /// </summary>
        public static string[] USBPortNameFilter
        {
            get
            {
                string[] separatorstring = { "\n" };
                // Stored as one string with one prefix per line. The default "VCP" gives {"VCP"},
                // and an empty string gives an empty array, which matches no port.
                return PVCAppSettings.Default.USBPortNameFilter.Split(separatorstring, StringSplitOptions.RemoveEmptyEntries);
            }
            set
            {
                PVCAppSettings.Default.USBPortNameFilter = string.Join("\n", value);
            }
        }

        /// <summary>
        /// List of prefix for Bluetooth ports
        /// </summary>
        public static string[] BluetoothPortNameFilter
        {
            get
            {
                string[] separatorstring = { "\n" };
                return PVCAppSettings.Default.BluetoothPortNameFilter.Split(separatorstring, StringSplitOptions.RemoveEmptyEntries);
            }
            set
            {
                PVCAppSettings.Default.BluetoothPortNameFilter = string.Join("\n", value);
            }
        }

        /// <summary>
        /// List of ports to exclude from detection.
        /// </summary>
        public static string[] ExcludePorts
        {
            get
            {
                string[] separatorstring = { "\n" };
                return PVCAppSettings.Default.ExcludePorts.Split(separatorstring, StringSplitOptions.RemoveEmptyEntries);
            }
            set
            {
                PVCAppSettings.Default.ExcludePorts = string.Join("\n", value);
            }
        }

        /// <summary>
        /// Find the registered COM port matching a device port name.
        /// </summary>
        /// <param name="portname">Port name as read from the device map</param>
        /// <returns>The registered port name, empty when not found</returns>
        private static string cleanportname(string portname)
        {
            string rval = "";

            // so some ports are named like COM1:\Device\\VSerial0
            // 1.Check from the registry that it is actually a port
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Ports");
            if (registryKey != null)
            {
                string[] registeredPorts = registryKey.GetValueNames();

                // Do we have a match? Some ports are of the X:\.....
                while (rval != portname)
                {
                    foreach (string registeredPort in registeredPorts)
                    {
                        // Registry value names carry a trailing colon, as in "COM3:", and are
                        // matched case-insensitively.
                        if ((registeredPort.StartsWith(@"COM"))
                            && (registeredPort.Equals(portname + ":", StringComparison.OrdinalIgnoreCase)))
                        {
                            // Is it actually one of the registered ports?
                            rval = portname;
                            break;
                        }
                    }
                    if (rval != portname)
                    {
                        if (portname.Length > 4)
                        {
                            portname = portname.Substring(0, portname.Length - 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                registryKey.Close();
            }
            return rval;
        }

        /// <summary>
        /// Search all available port, excluding those that are excluded. Use USBPortNameFilter and BluetoothPortNameFilter to recognize what kind of interface they are.
        /// </summary>
        public static FoundPort[] SearchPorts
        {
            get
            {
                // Read once before the loop so that all ports are checked against the same
                // exclusion list.
                string[] exports = ExcludePorts;
                List<FoundPort> foundports = new List<FoundPort>();
                try
                {
                    Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");
                    if (hklm != null)
                    {
                        string[] trialports = hklm.GetValueNames();
                        // The value name is the device path used to classify the port, and the
                        // value data is the COM name.
                        foreach (string port in trialports)
                        {
                            FoundPort f = new FoundPort();

                            // 1. Identify what type of port is
                            f.LineType = FoundPort.ptype.ptype_unknown;
                            //   Usually the device has a prefix that we can find
                            foreach (string prefix in USBPortNameFilter)
                            {
                                // Contains, not StartsWith: the filter text may appear anywhere in
                                // the device path.
                                if (port.Contains(prefix))
                                {
                                    f.LineType = FoundPort.ptype.ptype_USB;
                                    break;
                                }
                            }
                            // USB is checked first, so a device path that matches both filters is
                            // classified as USB.
                            if (f.LineType != FoundPort.ptype.ptype_USB)
                            {
                                foreach (string prefix in BluetoothPortNameFilter)
                                {
                                    if (port.Contains(prefix))
                                    {
                                        f.LineType = FoundPort.ptype.ptype_Bluetooth;
                                        break;
                                    }
                                }
                            }
                            // Ports that match neither filter are never returned.
                            if (f.LineType != FoundPort.ptype.ptype_unknown)
                            {
                                f.Name = cleanportname(hklm.GetValue(port).ToString());
                                // 2. check that the port is not on the _excluded list
                                bool found = false;
                                if (exports != null)
                                {
                                    for (int i = 0; (i < exports.GetLength(0)) && (!found); i++)
                                    {
                                        // Exact, case-sensitive comparison with the cleaned name,
                                        // so "com3" does not exclude "COM3".
                                        if (f.Name == exports[i])
                                        {
                                            found = true;
                                        }
                                    }
                                }
                                if (!found)
                                {
                                    foundports.Add(f);
                                }
                            }
                        }
                        hklm.Close();
                    }
                }
                catch
                {
                }

                return foundports.ToArray();
            }
        }

        /// <summary>
        /// Utility function to chek the delay range.
        /// </summary>
        /// <param name="delay">time in milliseconds</param>
        /// <returns>Same value if in range, 0 other</returns>
        private static int PortOpenDelayCheck(int delay)
        {
            // Valid range is 0 to 9999 ms; anything else, such as -5 or 10000, becomes 0, meaning
            // no delay.
            if ((delay < 0) || (delay >= 10000))
            {
                delay = 0;
            }
            return delay;
        }
        /// <summary>
        /// Time to wait once port has been open in milliseconds
        /// </summary>
        public static int PortOpenDelay
        {
            get
            {
                return PortOpenDelayCheck(PVCAppSettings.Default.PortOpenDelay);
            }
            set
            {
                // Clamped both on write and on read, so a value edited directly in the user config
                // file is also bounded.
                PVCAppSettings.Default.PortOpenDelay = PortOpenDelayCheck(value);
            }
        }

    }
}
