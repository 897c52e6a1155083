using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using PVCCommsClassLibrary;
using PVCSettingsClassLibrary;
using PVCWinApp;
using Xunit;

namespace PVC.Tests
{
    /// <summary>
    /// Because of this collection, every test here gets the same InstrumentStandIn, which is
    /// started before the first test and stopped after the last.
    /// </summary>
    [Collection("instrument")]
    public class InstrumentTests
    {
        readonly InstrumentStandIn standIn;

        public InstrumentTests(InstrumentStandIn fixture)
        {
            standIn = fixture;
        }

        [Fact]
        public void PortSearchReadsTheRegistry()
        {
            ClassPVCPortSettings.FoundPort port = ClassPVCPortSettings.SearchPorts.Single(p => p.Name == InstrumentStandIn.Port);
            Assert.Equal(ClassPVCPortSettings.FoundPort.ptype.ptype_USB, port.LineType);
            Assert.True(ClassPVCSerialComms.IsPortListed(InstrumentStandIn.Port));
            // COM99 has no device behind it, so it must be absent from the list.
            Assert.False(ClassPVCSerialComms.IsPortListed("COM99"));
        }

        [Fact]
        public void SearchFindsTheInstrumentAndWhatItSays()
        {
            ClassPVCPorts ports = new ClassPVCPorts();
            Assert.True(ports.Search());
            Assert.Equal(InstrumentStandIn.Port, ports.GetAttachedPort(InstrumentStandIn.Id));

            ClassPVCConnection unit = (ClassPVCConnection)ports.GetAttachedInstrument(InstrumentStandIn.Port);
            Assert.Equal("7121", unit.code);
            Assert.Equal("12345", unit.serial);
            Assert.Equal("2.05", unit.version);
            Assert.True(unit.ExtraInfoValid);
            // The code, serial and version match the fixture's start arguments, and the remaining
            // values hold for the extra information it was started with.
            Assert.True(unit.pvcconfigured);
            Assert.Equal(ClassPVCConnection.unitprinter.uprt_USB, unit.printer);
            Assert.False(unit.autoprint);
        }

        [Fact]
        public void SynchTimeSendsTheComputerClock()
        {
            ClassPVCPorts ports = new ClassPVCPorts();
            ports.Search();
            ports.SynchTime();
            string[] log = standIn.Log.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int control = Array.LastIndexOf(log, "CONTROL");
            Assert.True(control >= 0);
            Assert.Equal("DATE " + DateTime.Now.ToString("dd/MM/yyyy"), log[control + 1]);
            // Only the date and the hour prefix of the time are compared, so minutes and seconds
            // may differ from what was sent.
            Assert.StartsWith("TIME " + DateTime.Now.ToString("HH:"), log[control + 2]);
            Assert.Equal("RELEASE", log[control + 3]);
        }

        [Fact]
        public void ReceivedReportGoesToTheConfiguredOutputs()
        {
            string dir = Paths.NewFolder();
            ClassPVCInstrument instrument = new ClassPVCInstrument(InstrumentStandIn.Id);
            ClassPVCInstrumentParameters options = new ClassPVCInstrumentParameters();
            options.UniqueID = InstrumentStandIn.Id;
            // One folder takes every output, so the name search below finds all of them together.
            options.DirectSave = options.DirectCSV = options.DirectTSV = options.DirectRTF = options.DirectXLS = dir;
            options.ActionCSV = options.ActionTSV = options.ActionRTF = ClassPVCInstrumentParameters.yesno.Yes;
            options.ActionXLS = ClassPVCInstrumentParameters.excelFormat.Table;
            options.ActionPrint = ClassPVCInstrumentParameters.yesno.No;
            options.FileRoot = "Lab";
            instrument.AllOptions = options;
            // ExportExcel is static and stays true for later tests; without it the Excel choice is
            // forced to No.
            ClassPVCAppSettings.ExportExcel = true;

            Assert.True(instrument.Connect(InstrumentStandIn.Port));
            standIn.Send(Paths.Sample);
            // Reception advances only when Worker is called, so this polls for up to 100 rounds of
            // 100 ms, about ten seconds, and stops as soon as ReportGot is set.
            for (int i = 0; i < 100 && !instrument.ReportGot; i++)
            {
                Thread.Sleep(100);
                instrument.Worker();
            }
            instrument.Disconnect();

            Assert.True(instrument.ReportGot);
            // The program joins folder and file name with a backslash, which is part of the name here.
            string[] files = Directory.GetFiles(Path.GetDirectoryName(dir), Path.GetFileName(dir) + "\\Lab Concentration *");
            // One file name ending for each output this test enables, the Excel table file
            // included.
            foreach (string ending in new[] { ".pvc", ".csv", ".txt", ".rtf", "X.xls" })
            {
                Assert.Contains(files, f => f.EndsWith(ending));
            }
            string csv = File.ReadAllText(files.Single(f => f.EndsWith(".csv")));
            // A row of the sample report; the same text is checked in the direct CSV export in
            // ReportTests.
            Assert.Contains("S30,3.000,150.0", csv);
        }

        [Fact]
        public void ClosedPortIsComClosedAndReadsNothing()
        {
            // A comms object that was never opened must refuse writes, read an empty string, and
            // stay ComClosed after opening a port that does not exist fails.
            ClassPVCSerialComms comms = new ClassPVCSerialComms(false);
            Assert.Equal(ClassPVCSerialComms.eComStates.ComClosed, comms.Status);
            Assert.False(comms.Write("serial?"));
            Assert.Equal("", comms.Read());
            Assert.False(comms.Open("COM98"));
            Assert.Equal(ClassPVCSerialComms.eComStates.ComClosed, comms.Status);
        }

        [Fact]
        public void PortThatLeavesTheSystemListIsClosed()
        {
            // COM9 leads to the stand-in's line but is not in the system's list of ports.
            File.Delete("COM9");
            Paths.Run("ln", "-s " + Paths.Run("readlink", InstrumentStandIn.Port).Trim() + " COM9");
            ClassPVCInstrument instrument = new ClassPVCInstrument(InstrumentStandIn.Id);

            // Connect succeeds, but the status changes only when Worker runs, one step per call:
            // Connected first, then the port is closed because COM9 is not listed, then No
            // connection.
            Assert.True(instrument.Connect("COM9"));
            Assert.Equal("Not connected", instrument.Status);
            instrument.Worker();
            Assert.Equal("Connected", instrument.Status);
            instrument.Worker();
            Assert.False(instrument.IsConnected());
            instrument.Worker();
            Assert.Equal("No connection", instrument.Status);
        }
    }
}
