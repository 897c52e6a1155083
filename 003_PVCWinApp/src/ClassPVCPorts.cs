using System.Collections.Generic;
using System.Collections;

using PVCSettingsClassLibrary;
using ProductsClassLibrary;

namespace PVCWinApp
{
    /// <summary>
    /// Keeps the instruments found by the last Search, keyed by port name, each value a
    /// ClassPVCConnection.
    /// </summary>
    class ClassPVCPorts
    {
        Hashtable htPorts;

        public ClassPVCPorts()
        {
            htPorts = new Hashtable(10);
        }

        // search serial ports looking for PVC* instruments
        //
        public bool Search()
        {
            bool res = false;
            // Every search starts from an empty table, so ports that no longer answer drop out.
            htPorts.Clear();

            ClassPVCPortSettings.FoundPort[] ports = ClassPVCPortSettings.SearchPorts;
            if (ports != null)
            {
                foreach (ClassPVCPortSettings.FoundPort port in ports)
                {
                    ClassPVCConnection pvcc = new ClassPVCConnection();
                    if (pvcc.Search(port))
                    {
                        // cleanup same instrument previous found in other port
                        htPorts_RemoveByID(pvcc.UniqueID);
                        // Add would throw on a repeated key; SearchPorts is expected to list each
                        // port name once.
                        htPorts.Add(port.Name, pvcc);
                        res = true;
                    }
                }
            }
            // True when at least one port answered the identity queries.
            return (res);
        }

        public bool SynchTime()
        {
            bool res = false;

            // Each port gets a fresh connection that only knows the port name, so the stored
            // instrument data is not touched.
            foreach (string port in htPorts.Keys) 
            {
                ClassPVCConnection pvcc = new ClassPVCConnection();
                pvcc.SynchTime(port);
            }
            // Always false here; SynchTime results are not collected.
            return (res);
        }

        // return port name for given instrument ID
        //
        public string GetAttachedPort(string instid)
        {
            return (htPorts_Find(instid));
        }

        // clone attached ports collection
        //
        public object GetAttachedCollection()
        {
            // Shallow clone: callers can add or remove entries without changing this table, but
            // the connection objects are shared.
            return (htPorts.Clone());
        }

        // return instrument pointer for given port
        //
        public object GetAttachedInstrument(string port)
        {
            object toRet = null;

            foreach (DictionaryEntry htEntry in htPorts)
            {
                if((string)htEntry.Key == port)
                {
                    toRet = htEntry.Value;
                    break;
                }
            }
            return (toRet);
        }

        // search hashtable for matching instrument id and return port name
        // else return null
        //
        string htPorts_Find(string instid)
        {
            foreach (DictionaryEntry htEntry in htPorts)
            {
                ClassPVCConnection pvcc = (ClassPVCConnection)htEntry.Value;

                if(pvcc.UniqueID == instid)
                {
                    return ((string)htEntry.Key);
                }
            }
            // Null when no stored connection has this UniqueID.
            return(null);
        }

        // remove entry from hashtable without knowing the port
        //
        void htPorts_RemoveByID(string instid)
        {
            string port = htPorts_Find(instid);

            if (port != null)
            {
                htPorts.Remove(port);
            }
        }

        // delete hashtable port entry if exists
        //
        void htPorts_RemoveByKey(string port)
        {
            if (htPorts.ContainsKey(port))
            {
                htPorts.Remove(port);
            }
        }
    }
}
