/*
 * Tests the helper libraries without an instrument: DES encryption, dongle code checks, language
 * code pages and the split-character decoder, product names and pictures, instrument settings kept
 * in the XML file and in the instrument table, values the settings grid hides, and the range of
 * the port open delay. The settings tests write the shared settings file and clean up with Delete.
 * Some tests set static settings such as ExportExcel and PortOpenDelay, and those values stay set
 * for later tests.
 */
using System.Drawing;
using NLSClassLibrary;
using ProductsClassLibrary;
using PVCDongleClassLibrary;
using PVCSettingsClassLibrary;
using PVCWinApp;
using Xunit;

namespace PVC.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Reads two hex digits per byte, so "0123" gives {0x01, 0x23}; an odd last digit is
        /// dropped by the integer division.
        /// </summary>
        static byte[] Hex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = System.Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return bytes;
        }

        [Fact]
        public void DESMatchesThePublishedTestVector()
        {
            byte[] key = Hex("133457799BBCDFF1");
            byte[] cipher = new byte[8];
            byte[] plain = new byte[8];
            // The cipher buffer is preallocated to eight bytes and filled through ref; the last
            // argument selects encryption (true) or decryption (false).
            new ClassPVCDES().DES(Hex("0123456789ABCDEF"), ref cipher, key, true);
            Assert.Equal(Hex("85E813540F0AB405"), cipher);
            // Decrypting with the same key must give back the plaintext exactly.
            new ClassPVCDES().DES(cipher, ref plain, key, false);
            Assert.Equal(Hex("0123456789ABCDEF"), plain);
        }

        [Fact]
        public void WrongOrEmptyAccessCodeIsRefused()
        {
            ClassPVCDongle dongle = new ClassPVCDongle();
            // A wrong code, an empty code and the literal "Not Used" must all be refused.
            Assert.False(dongle.CodeOK("12345", "7122", "0123456789ABCDEF"));
            Assert.False(dongle.CodeOK("12345", "7122", ""));
            Assert.False(dongle.CodeOK("12345", "7122", "Not Used"));
        }

        [Fact]
        public void LanguageCodesGiveCodePages()
        {
            // Names match regardless of case ("jp", "CN"). A numeric string is read as the code
            // page itself, so "0932" gives 932. "0", "-1" and the parameterless constructor fall
            // back to 1252.
            Assert.Equal(932, new ClassNLS("jp").codepage);
            Assert.Equal(936, new ClassNLS("CN").codepage);
            Assert.Equal(65001, new ClassNLS("utf-8").codepage);
            Assert.Equal(932, new ClassNLS("0932").codepage);
            Assert.Equal(1252, new ClassNLS("0").codepage);
            Assert.Equal(1252, new ClassNLS("-1").codepage);
            Assert.Equal(1252, new ClassNLS().codepage);
        }

        [Fact]
        public void DecoderKeepsACharacterSplitAcrossReads()
        {
            ClassNLS nls = new ClassNLS("utf-8");
            // The UTF-8 bytes E3 81 82 encode U+3042; after "A" the first two arrive without the
            // third, so the decoder must hold them and return only "A".
            Assert.Equal("A", nls.GetChars(new byte[] { 0x41, 0xE3, 0x81 }));
            Assert.Equal("\u3042", nls.GetChars(new byte[] { 0x82 }));
            // Byte by byte, as a slow line delivers them.
            Assert.Equal("", nls.GetChars(new byte[] { 0xE3 }));
            Assert.Equal("", nls.GetChars(new byte[] { 0x81 }));
            Assert.Equal("\u3042", nls.GetChars(new byte[] { 0x82 }));
        }

        [Fact]
        public void ProductCodesGiveNamesAndPictures()
        {
            // CodeToName takes a string or an int, and two different codes give the same name
            // here.
            Assert.Equal("Biowave II", ClassProducts.CodeToName("7121"));
            Assert.Equal("Biowave II", ClassProducts.CodeToName(7218));
            Assert.Equal("NanoPhotometer", ClassProducts.CodeToName("7122"));
            Assert.Equal("Unknown", ClassProducts.CodeToName("abc"));
            // "99999999999" does not fit in an int, and CodeToInt gives 0 instead of throwing.
            Assert.Equal(0, ClassProducts.CodeToInt("99999999999"));

            ClassProducts products = new ClassProducts();
            Image picture = products.CodeToImage("7121");
            Assert.NotNull(picture);
            Assert.Equal(new Size(32, 32), picture.Size);
            // An unknown code still gives a picture rather than null.
            Assert.NotNull(products.CodeToImage("abc"));
        }

        [Fact]
        public void InstrumentSettingsAreKeptInTheXmlFile()
        {
            string id = ClassPVCInstrumentParameters.MakeUniqueID("9999", "SETTINGS");
            ClassPVCInstrumentParameters parameters = new ClassPVCInstrumentParameters();
            parameters.UniqueID = id;
            parameters.ActionCSV = ClassPVCInstrumentParameters.yesno.Yes;
            parameters.ActionXLS = ClassPVCInstrumentParameters.excelFormat.Both;
            parameters.ActionDisplay = ClassPVCInstrumentParameters.DisplayFormat.Graph_only;
            parameters.Title = "Kept";
            // A new ClassPVCInstrumentSettings writes the file, and a second new one reads it
            // back, so the values must come from the file and not from memory.
            new ClassPVCInstrumentSettings().Update(parameters);

            ClassPVCInstrumentSettings reread = new ClassPVCInstrumentSettings();
            ClassPVCInstrumentParameters back = reread.Recover(id);
            Assert.Equal(ClassPVCInstrumentParameters.yesno.Yes, back.ActionCSV);
            Assert.Equal(ClassPVCInstrumentParameters.excelFormat.Both, back.ActionXLS);
            Assert.Equal(ClassPVCInstrumentParameters.DisplayFormat.Graph_only, back.ActionDisplay);
            // ActionSave was never set but comes back Yes.
            Assert.Equal(ClassPVCInstrumentParameters.yesno.Yes, back.ActionSave);
            Assert.Equal("Kept", back.Title);
            Assert.Contains(id, reread.ListOf);

            reread.Delete(id);
            // Once the id is deleted from the file, Recover gives null.
            Assert.Null(new ClassPVCInstrumentSettings().Recover(id));
        }

        [Fact]
        public void CancelledSettingsAreRestoredFromTheFile()
        {
            string id = ClassPVCInstrumentParameters.MakeUniqueID("9999", "RESTORE");
            // older is built before the id is added, so it does not hold the instrument in memory
            // yet.
            ClassPVCInstrumentTable older = new ClassPVCInstrumentTable();
            ClassPVCInstrumentTable table = new ClassPVCInstrumentTable();
            table.Add(id);
            table.GetInstrument(id).Save_Report_To_CSV_File = ClassPVCInstrumentParameters.yesno.Yes;
            // Restore drops the unsaved change and reloads the value from the file, which is No.
            table.Restore(id);
            Assert.Equal(ClassPVCInstrumentParameters.yesno.No, table.GetInstrument(id).Save_Report_To_CSV_File);
            // A table that did not hold the instrument yet takes it from the file.
            older.Restore(id);
            Assert.True(older.Found(id));

            // Settings of another instrument changed after a Cancel are saved too.
            string other = ClassPVCInstrumentParameters.MakeUniqueID("9999", "OTHER");
            table.Add(other);
            table.Restore(id);
            // The change to other is made after Restore of id, and Save must still write it, as a
            // fresh table read from the file shows.
            table.GetInstrument(other).Save_Report_To_CSV_File = ClassPVCInstrumentParameters.yesno.Yes;
            table.Save();
            Assert.Equal(ClassPVCInstrumentParameters.yesno.Yes, new ClassPVCInstrumentTable().GetInstrument(other).Save_Report_To_CSV_File);

            // Deleting both ids keeps these test instruments out of the settings file.
            table.Delete(id);
            table.Delete(other);
            Assert.False(new ClassPVCInstrumentTable().Found(id));
        }

        [Fact]
        public void GridHidesWhatIsSwitchedOff()
        {
            ClassPVCInstrument instrument = new ClassPVCInstrument("9999#GRID");
            Assert.Equal("", instrument.Directory_CSV_Data);
            instrument.Directory_CSV_Data = "/ignored";
            instrument.Save_Report_To_CSV_File = ClassPVCInstrumentParameters.yesno.Yes;
            // A directory set while CSV saving is off does not stick: once saving is switched on,
            // the directory is some other value.
            Assert.NotEqual("/ignored", instrument.Directory_CSV_Data);

            ClassPVCAppSettings.ExportExcel = false;
            instrument.Save_Report_To_Excel_File = ClassPVCInstrumentParameters.excelFormat.Table;
            // While ExportExcel is off the Excel choice reads back as No whatever was set; the
            // setting is turned back on afterwards because it is static.
            Assert.Equal(ClassPVCInstrumentParameters.excelFormat.No, instrument.Save_Report_To_Excel_File);
            ClassPVCAppSettings.ExportExcel = true;
            instrument.Save_Report_To_Excel_File = ClassPVCInstrumentParameters.excelFormat.Table;
            Assert.Equal(ClassPVCInstrumentParameters.excelFormat.Table, instrument.Save_Report_To_Excel_File);
        }

        [Fact]
        public void PortOpenDelayStaysInRange()
        {
            // 250 is inside the range and is kept; 10000 and -5 are both out of range and become
            // 0, not the nearest bound.
            ClassPVCPortSettings.PortOpenDelay = 250;
            Assert.Equal(250, ClassPVCPortSettings.PortOpenDelay);
            ClassPVCPortSettings.PortOpenDelay = 10000;
            Assert.Equal(0, ClassPVCPortSettings.PortOpenDelay);
            ClassPVCPortSettings.PortOpenDelay = -5;
            Assert.Equal(0, ClassPVCPortSettings.PortOpenDelay);
        }
    }
}
