using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace PVCSettingsClassLibrary
{
    /// <summary>
    /// Management of the instruments settings available to PVCLoad.
    /// It contains the list built using ClassPVCInstrumentParameters.
    /// </summary>
    [XmlRoot]
    public class ClassPVCInstrumentSettings
    {
        /// <summary>
        /// File lives in the common application data folder, so it is shared by all users of the
        /// machine.
        /// </summary>
        private const string instrumentsFilename = "InstrumentsKnown.xml";

        /// <summary>
        /// Replaced as a whole on Load, so references to the old list are not updated.
        /// </summary>
        private List<ClassPVCInstrumentParameters> Instrumentsettinglist = new List<ClassPVCInstrumentParameters>();

        /// <summary>
        /// Every instance reads the file once when it is built; instances do not see each other's
        /// later changes until Restore.
        /// </summary>
        public ClassPVCInstrumentSettings()
        {
            Load();
        }

        /// <summary>
        /// Load an XML file containing the settings
        /// </summary>
        private void Load()
        {
            string fname = ClassPVCAppSettings.AppCommonDataFolder;
            fname = fname + "\\" + instrumentsFilename;
            // OpenOrCreate creates an empty file on first run; the zero length check then leaves
            // the list empty instead of failing to deserialize.
            // The stream is closed even if deserialization throws.
            using (FileStream fi = new FileStream(fname, FileMode.OpenOrCreate, FileAccess.Read))
            {
                if (fi.Length > 0)
                {
                    XmlSerializer s = new XmlSerializer(typeof(List<ClassPVCInstrumentParameters>));
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // DTDs are refused and no external resolver is used, so the file cannot pull in
                    // external entities.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(fi, readerSettings))
                    {
                        Instrumentsettinglist = (List<ClassPVCInstrumentParameters>)s.Deserialize(reader);
                    }
                }
            }
        }
        /// <summary>
        /// Record the XML settings
        /// </summary>
        private void Save()
        {
            string fname = ClassPVCAppSettings.AppCommonDataFolder;
            fname = fname + "\\" + instrumentsFilename;

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Empty namespace mapping stops the xsi and xsd declarations from being written on the
            // root element.
            ns.Add("", "");

            // CreateText truncates the file, so a failure during Serialize leaves it partly
            // written.
            TextWriter fo = System.IO.File.CreateText(fname);
            XmlSerializer s = new XmlSerializer(typeof(List<ClassPVCInstrumentParameters>));
            s.Serialize(fo, Instrumentsettinglist, ns);
            fo.Close();
        }

        /// <summary>
        /// Update an instrument settings - use the UniqueId as ID 
        /// </summary>
        /// <param name="settings">ClassPVCInstrumentParameters settings to be updated</param>
        public void Update(ClassPVCInstrumentParameters settings)
        {
            ClassPVCInstrumentParameters o = Recover(settings.UniqueID);
            if (o != null)
            {
                // Equals is not overridden in ClassPVCInstrumentParameters, so this is a reference
                // comparison: passing the stored object itself skips the replace, and any other
                // object replaces the entry.
                if (!o.Equals(settings))
                {
                    // Delete also saves, so a replacement writes the file twice. The new entry
                    // goes to the end of the list.
                    Delete(settings.UniqueID);
                    Instrumentsettinglist.Add(settings);
                }
            }
            else
            {
                Instrumentsettinglist.Add(settings);
            }
            // Always saves, even when nothing changed.
            Save();
        }

        /// <summary>
        /// Update the file with the changes - User should have take care of updating values first it doesn't check changes at all.
        /// </summary>
        public void UpdateFile()
        {
            Save();
        }

        /// <summary>
        /// Retrieves an instrument settings
        /// </summary>
        /// <param name="id">Unique ID</param>
        /// <returns>The parameters assigned to the instrument with UniqueId, null if not found</returns>
        public ClassPVCInstrumentParameters Recover(string id)
        {
            ClassPVCInstrumentParameters rval;
            // Returns the first match only; entries with duplicate IDs beyond the first are
            // unreachable.
            rval = Instrumentsettinglist.Find(delegate(ClassPVCInstrumentParameters item)
            {
                return item.UniqueID == id;
            });
            return rval;
        }

        private bool DeleteEntry(string id)
        {
            bool rval = false;
            int index;
            index = Instrumentsettinglist.FindIndex(delegate(ClassPVCInstrumentParameters item)
            {
                return item.UniqueID == id;
            });
            if (index >= 0)
            {
                Instrumentsettinglist.RemoveAt(index);
                rval = true;
            }
            return rval;
        }

        /// <summary>
        /// Remove the given settings, using UniqueID as key.
        /// </summary>
        /// <param name="id">ID to delete</param>
        public void Delete(string id)
        {
            if (DeleteEntry(id))
            {
                Save();
            }
        }

        /// <summary>
        /// Restore from the disk - local settings are lost.
        /// </summary>
        /// <param name="id">not used</param>
        public void Restore(string id)
        {
            Instrumentsettinglist.Clear();
            Load();
        }

        /// <summary>
        /// Get the complete list of ID settings from the list, using \n as separator
        /// </summary>
        public string[] ListOf
        {
            // IDs are joined with "\n" and split again; an ID containing "\n" would come back as
            // several entries. Empty IDs are skipped, and null is returned when there are none,
            // never an empty array.
            get
            {
                string rval = "";
                string[] separatorstring = { "\n" };
                foreach (ClassPVCInstrumentParameters item in Instrumentsettinglist)
                {
                    if (item.UniqueID.Length > 0)
                    {
                        if (rval.Length > 0)
                        {
                            rval += separatorstring[0];
                        }
                        rval += item.UniqueID;
                    }
                }
                if (rval.Length > 0)
                {
                    return rval.Split(separatorstring, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Check that a UniqueID is actually in the list, i.e. known.
        /// </summary>
        /// <param name="id">UniqueID to search for</param>
        /// <returns>true when the UniqueID is in the list</returns>
        public bool InstrumentKnown(string id)
        {
            foreach (ClassPVCInstrumentParameters item in Instrumentsettinglist)
            {
                // Throws if a stored entry has a null UniqueID, which can happen when the XML
                // omits the element.
                if (item.UniqueID.Equals(id))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
