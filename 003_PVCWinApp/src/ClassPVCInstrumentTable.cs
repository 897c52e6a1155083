using System.Collections.Generic;
using System.Collections;

using PVCSettingsClassLibrary;

namespace PVCWinApp
{
    /// <summary>
    /// Instruments in memory keyed by UniqueID, backed by ClassPVCInstrumentSettings, which holds
    /// the saved options.
    /// </summary>
    public class ClassPVCInstrumentTable
    {
        Hashtable htInstruments;
        ClassPVCInstrumentSettings Instruments = new ClassPVCInstrumentSettings();

        public ClassPVCInstrumentTable()
        {
            htInstruments = new Hashtable();

            // Loads every instrument known to the settings when the table is built.
            string[] list = Instruments.ListOf;
            if (list != null)
            {
                foreach (string instid in list)
                {
                    Add(instid);
                }
            }
        }

        // add a new instrument with default parameters
        //
        public void Add(string instid)
        {
            // A repeated ID is ignored, so entries already in memory are never overwritten.
            if (!Found(instid))
            {
                ClassPVCInstrument instrument = new ClassPVCInstrument(instid);
                if (instrument != null)
                {
                    ClassPVCInstrumentParameters opt = Instruments.Recover(instid);
                    if (opt != null)
                    {
                        // Stored options win over the defaults.
                        instrument.AllOptions = opt;
                    }
                    else
                    {
                        // add unique id to options
                        instrument.AllOptions.UniqueID = instid;
                        // A new ID is also written to the settings so later Recover calls find it.
                        Instruments.Update(instrument.AllOptions);
                    }
                    htInstruments.Add(instrument.UniqueID, instrument);
                }
            }
        }

        // add a new instrument
        //
        public void Add(ClassPVCInstrument cInstrument)
        {
            // The settings are updated before the table so both hold the same options.
            Instruments.Update(cInstrument.AllOptions);

            if (Found(cInstrument.UniqueID))
            {
                // Replaces an existing entry, because Hashtable.Add throws on a duplicate key.
                htInstruments.Remove(cInstrument.UniqueID);
            }
            htInstruments.Add(cInstrument.UniqueID, cInstrument);
        }

        // test if an instrument exists
        //
        public bool Found(string instid)
        {
            bool ret = false;

            // Null or empty IDs count as not found, so other methods never pass them to the
            // Hashtable.
            if((instid != null) && (instid.Length > 0))
            {
                ret = htInstruments.ContainsKey(instid);
            }
            return ret;
        }

        // delete an existing instrument
        //
        public void Delete(string instid)
        {
            if(Found(instid))
            {
                // The entry is removed from both the settings and the table.
                Instruments.Delete(instid);
                htInstruments.Remove(instid);
            }
        }

        // Restore previous saved instrument
        //
        public void Restore(string instid)
        {
            ClassPVCInstrument instrument = new ClassPVCInstrument(instid);
            // The table's own object is used where there is one; an unknown ID keeps the new one.
            instrument = GetInstrument(instid) ?? instrument;

            htInstruments.Remove(instid);
            // Reloads the saved options, then the instrument object is put back with them.
            Instruments.Restore(instid);
            instrument.AllOptions = Instruments.Recover(instid);
            htInstruments.Add(instrument.UniqueID, instrument);
            // The reload replaces every stored options object; the other instruments' own objects
            // go back in their place, or their later changes would not reach the file.
            foreach (ClassPVCInstrument other in htInstruments.Values)
            {
                if (other != instrument)
                {
                    Instruments.Update(other.AllOptions);
                }
            }
        }

        // write instrument options to file.
        //
        public void Save()
        {
            // Changes stay in memory until this is called.
            Instruments.UpdateFile();
        }

        // return pointer to instruments collection
        //
        public object GetCollection()
        {
            return (htInstruments.Clone());
        }

        // find and return instrument for given ID
        //
        public ClassPVCInstrument GetInstrument(string instid)
        {
            ClassPVCInstrument ret = null;

            if (Found(instid))
            {
                ret = (ClassPVCInstrument)htInstruments[instid];
            }
            return ret;
        }
    }
}
