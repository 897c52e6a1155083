/*
 * Talks to one PVC instrument over a serial port and keeps what it reports. Search opens the port
 * given by a FoundPort, asks serial?, ID? and PVC? in turn through comic, then closes the port.
 * SynchTime sends the PC clock between CONTROL and RELEASE. Both open the port through comicOpen,
 * which uses whatever port name mportfound holds, so that must be set first. Results stay in the
 * fields and are read back through the properties.
 */
using System;
using System.Windows.Forms;

using PVCCommsClassLibrary;
using PVCSettingsClassLibrary;
using ProductsClassLibrary;

namespace PVCWinApp
{
    class ClassPVCConnection
    {
        /// <summary>
        /// The numbering matches the printer digit in the PVC? reply; Search maps 1 to 3 onto these
        /// values and any other number to uprt_disabled.
        /// </summary>
        public enum unitprinter
        {
            uprt_disabled = 0,
            uprt_internal = 1,
            uprt_USB = 2,
            uprt_Bluetooth = 3
        }
        private string mserial;
        private string mcode;
        private string mversion;
        private string mID;
        /// <summary>
        /// Search sets this only once PVC? has answered; until then it has not set mok, mprinter or
        /// mautoprint, and ExtraInfoValid reports false.
        /// </summary>
        private bool   mpvcreply;
        private bool   mautoprint;
        private bool   mok;
        private unitprinter mprinter;
        ClassPVCSerialComms mPort;
        ClassPVCPortSettings.FoundPort mportfound;

        public ClassPVCConnection()
        {
            mPort = new ClassPVCSerialComms(false);
            mportfound = new ClassPVCPortSettings.FoundPort();
            Clean();
        }

        /// <summary>
        /// Resets serial, code and version to "Unknown", the ID to empty and the port to an unnamed
        /// USB one, so a failed Search does not keep the identity of an earlier instrument.
        /// </summary>
        private void Clean()
        {
            mserial =
            mcode     =
            mversion = "Unknown";

            mID = "";
            mportfound.Name = "";
            mportfound.LineType = ClassPVCPortSettings.FoundPort.ptype.ptype_USB;
            mpvcreply = false;
        }

        // search for PVC instruments
        //
        public bool Search(ClassPVCPortSettings.FoundPort port)
        {
            bool ret = false;
            Clean();

            mportfound = port;
            string replystr;

            if (comicOpen())
            {
                if (comic("serial?", 1, out replystr))
                {
                    mserial = replystr;
                    // Search succeeds once ID? answers. The reply splits as four code characters,
                    // one separator, then the version: "ABCD 1.2" gives code ABCD and version 1.2.
                    if (comic("ID?", 8, out replystr))
                    {
                        mcode = replystr.Substring(0, 4);
                        mversion = replystr.Substring(5);
                        mID = ClassPVCInstrumentParameters.MakeUniqueID(mcode, mserial);
                        ret = true;
                        // PVC? is optional: if it fails, the result stays true and only
                        // ExtraInfoValid stays false.
                        if (comic("PVC?", 5, out replystr))
                        {
                            mpvcreply = true;
                            char[] seps = { ' ' };
                            // Expects three space-separated fields: the configured flag, the
                            // printer number and the autoprint flag. For example, "1 2 0" gives
                            // configured, USB printer and no autoprint.
                            string[] parts = replystr.Split(seps);

                            if(parts[0] == "1")
                            {
                                mok = true;
                            }
                            else
                            {
                                mok = false;
                            }
                            switch (Convert.ToInt16(parts[1]))
                            {
                                case 1:
                                    mprinter = unitprinter.uprt_internal;
                                    break;
                                case 2:
                                    mprinter = unitprinter.uprt_USB;
                                    break;
                                case 3:
                                    mprinter = unitprinter.uprt_Bluetooth;
                                    break;
                                default:
                                    mprinter = unitprinter.uprt_disabled;
                                    break;
                            }
                            if (parts[2] == "1")
                            {
                                mautoprint = true;
                            }
                            else
                            {
                                mautoprint = false;
                            }
                        }
                    }
                }
                comicClose();
            }
            return ret;
        }

        // write current computer date and time to instrument
        //
        public bool SynchTime(string port)
        {
            bool ret = false;
            mportfound.Name = port;
            string replystr;

            if (comicOpen())
            {
                // Date and time are only written between CONTROL and RELEASE. RELEASE is sent
                // whenever CONTROL succeeded, even if DATE failed, and TIME is skipped when DATE
                // fails.
                if (comic("CONTROL", 0, out replystr))
                {
                    DateTime now = DateTime.Now;
                    // Day/month/four-digit year and 24-hour time with seconds, with each field
                    // except the year padded to two digits.
                    string cmdDate = "DATE " + now.ToString("dd") + "/" + now.ToString("MM") + "/" + now.ToString("yyyy");
                    string cmdTime = "TIME " + now.ToString("HH") + ":" + now.ToString("mm") + ":" + now.ToString("ss");

                    if (comic(cmdDate, 0, out replystr))
                    {
                        comic(cmdTime, 0, out replystr);
                    }
                    comic("RELEASE", 0, out replystr);
                }
                comicClose();
            }
            return ret;
        }

        // open/close port
        //
        bool comicOpen()
        {
            bool ret = false;

            // Opens the port named by mportfound, so Search and SynchTime must set it before
            // calling this.
            if (mPort.Open(portname))
            {
                ret = true;
            }
            return (ret);
        }

        void comicClose()
        {
            mPort.Close();
        }

        // Write a command and read back instrument response
        //
        bool comic(string cmd, int minreply, out string reply)
        {
            bool ret = false;
            reply = "";

            if (mPort.Write(cmd))
            {
                reply = mPort.Read();
                reply = reply.Trim(); // Remove CrLf
 
                // A reply must start with E00, then a separator and at least minreply characters.
                // For example, ID? with minreply 8 needs a trimmed reply of 12 or more characters,
                // and its first four are dropped. With minreply 0, E00 alone is enough and the
                // reply is cleared.
                if (minreply > 0) // add E00 length
                    minreply = minreply + 1;

                if ((reply.Length >= 3 + minreply) && (reply.Substring(0, 3) == "E00"))
                {
                    if (minreply > 0)
                    {
                        reply = reply.Substring(4); // Remove E00_ for reply identification
                    }
                    else
                    {
                        // No response expected (eg. RELEASE, CONTROL, etc...)
                        reply = "";
                    }
                    ret = true;
                }
            }
            return (ret);
        }

        public bool ExtraInfoValid
        {
            get { return mpvcreply; }
        }

        public bool autoprint
        {
            get { return mautoprint; }
        }

        public bool pvcconfigured
        {
            get { return mok; }
        }

        public unitprinter printer
        {
            get { return mprinter; }
        }

        public string serial
        {
            get { return mserial; }
        }

        public string code
        {
            get { return mcode; }
            set { mcode = value; }
        }

        public string version
        {
            get { return mversion; }
        }
        public string UniqueID
        {
            get { return mID; }
            set
            {
                mID = value;
                // An ID of the form code#serial sets both: "AB#123" gives code AB and serial 123.
                // An ID with no '#' puts the whole string in both.
                char[] seps = { '#' };
                string[] parts = mID.Split(seps);
                mcode =
                mserial = parts[0];

                if (parts.GetLength(0) > 1)
                {
                    mserial = parts[1];
                }
            }
        }
        public string portname
        {
            get { return mportfound.Name; }
        }

        public ClassPVCPortSettings.FoundPort.ptype porttype
        {
            get { return mportfound.LineType; }
            
        }
    }
}
