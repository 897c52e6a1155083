using System;
using System.IO.Ports;
using System.Threading;

using NLSClassLibrary;
using PVCSettingsClassLibrary;

namespace PVCCommsClassLibrary
{
    /// <summary>
    /// A serial line to a PVC instrument: 9600 baud, 8 data bits, no parity, 1 stop bit, lines
    /// ending in CR LF both ways. The port is polled; nothing waits on received-data events.
    /// </summary>
    public class ClassPVCSerialComms
    {
        public enum eComStates { ComClosed, ComOpen }

        /// <summary>
        /// How long a command waits for its reply before Read gives up with "".
        /// </summary>
        private const int ReplyTimeout = 1000;

        private SerialPort mPort = null;
        private bool mListening;
        private ClassNLS mNLS = new ClassNLS();
        private string mReceived = "";

        /// <summary>
        /// listening is true for a port kept open to receive reports, whose Read never waits, and
        /// false for command-reply exchanges.
        /// </summary>
        public ClassPVCSerialComms(bool listening)
        {
            mListening = listening;
        }

        public bool Open(string name)
        {
            Close();
            try
            {
                mPort = new SerialPort(name, 9600, Parity.None, 8, StopBits.One);
                mPort.Open();
                // A newly opened port has received nothing yet, whatever the line held before.
                mPort.DiscardInBuffer();
                Thread.Sleep(ClassPVCPortSettings.PortOpenDelay);
            }
            catch (Exception e)
            {
                Console.WriteLine("Port " + name + " not opened\r\n" + e.Message);
                mPort = null;
            }
            return IsOpen();
        }

        public void Close()
        {
            if (mPort != null)
            {
                try
                {
                    mPort.Close();
                }
                catch (Exception)
                {
                }
                mPort = null;
            }
            mReceived = "";
        }

        public bool IsOpen()
        {
            return (mPort != null) && mPort.IsOpen;
        }

        public string GetPortName()
        {
            return (mPort != null) ? mPort.PortName : "";
        }

        public eComStates Status
        {
            get { return IsOpen() ? eComStates.ComOpen : eComStates.ComClosed; }
        }

        public bool Write(string cmd)
        {
            bool ret = false;
            if (IsOpen())
            {
                try
                {
                    mPort.Write(cmd + "\r\n");
                    ret = true;
                }
                catch (Exception)
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the next whole line with its CR LF, or "" when none is there (in command-reply
        /// use, none came within ReplyTimeout).
        /// </summary>
        public string Read()
        {
            DateTime end = DateTime.Now.AddMilliseconds(mListening ? 0 : ReplyTimeout);
            while (!InputAvailable() && (DateTime.Now < end))
            {
                Thread.Sleep(10);
            }

            string line = "";
            int eol = mReceived.IndexOf('\n');
            if (eol >= 0)
            {
                line = mReceived.Substring(0, eol + 1);
                mReceived = mReceived.Substring(eol + 1);
            }
            return line;
        }

        /// <summary>
        /// True while a whole line is waiting to be read.
        /// </summary>
        public bool InputAvailable()
        {
            if (IsOpen())
            {
                try
                {
                    int count = mPort.BytesToRead;
                    if (count > 0)
                    {
                        byte[] input = new byte[count];
                        count = mPort.Read(input, 0, count);
                        Array.Resize(ref input, count);
                        // The decoder keeps a character split across two reads.
                        mReceived += mNLS.GetChars(input);
                    }
                }
                catch (Exception)
                {
                }
            }
            return mReceived.IndexOf('\n') >= 0;
        }

        /// <summary>
        /// True while the name stands in the system's list of serial ports.
        /// </summary>
        public static bool IsPortListed(string name)
        {
            bool listed = false;
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");
            if (key != null)
            {
                foreach (string value in key.GetValueNames())
                {
                    if (name == Convert.ToString(key.GetValue(value)))
                    {
                        listed = true;
                    }
                }
                key.Close();
            }
            return listed;
        }
    }
}
