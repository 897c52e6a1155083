using System;
using System.IO;
using Xunit;

namespace PVC.Tests
{
    /// <summary>
    /// The instrument stand-in of stubs/instrument as product 7121, serial 12345, on COM7 in the
    /// tests' working folder. The test process must run with the stand-in's modem-line library
    /// preloaded (see README).
    /// </summary>
    public class InstrumentStandIn : IDisposable
    {
        public const string Port = "COM7";
        public const string Id = "7121#12345";
        static readonly string Script = Path.Combine(Paths.Root, "stubs", "instrument", "instrument.sh");

        public InstrumentStandIn()
        {
            Paths.Run("bash", Script + " start " + Port + " 7121 12345 2.05 \"1 2 0\"");
        }

        public string Log
        {
            get { return File.ReadAllText("/tmp/pvc-instrument/" + Port + ".log"); }
        }

        public void Send(string file)
        {
            Paths.Run("bash", Script + " send " + Port + " " + file);
        }

        public void Dispose()
        {
            Paths.Run("bash", Script + " stop " + Port);
        }
    }

    [CollectionDefinition("instrument")]
    public class InstrumentCollection : ICollectionFixture<InstrumentStandIn>
    {
    }
}
