/*
 * Checks the card library against disk images made by Support.MakeDisk. It covers reading serial,
 * version, MAC and payment CRC through clsWebHandler, refusing a disk without card information,
 * and writing the signature, payment and registration areas at fixed byte offsets. Each test
 * clears the images first and last, because Drive() takes the single drive clsWmiPoller lists and
 * Single throws when there are none or several.
 */
using System.IO;
using System.Linq;
using System.Text;
using DeviceLibrary;
using WinBTP.Autoupdate;
using Xunit;

namespace TSDManager.Tests
{
    public class CardTests
    {
        static clsDiskDriveInfo Drive()
        {
            return clsWmiPoller.GetDriveList().Single();
        }

        [Fact]
        public void J7_ReadThroughWebHandlerShowsSerialVersionMacAndCrc()
        {
            Support.ClearDisks();
            // The MAC is given with colons and is expected back without them.
            Support.MakeDisk(1, "TPMS", "TSD0001234", "002.03", "00:11:22:33:44:55");
            var handler = new clsWebHandler("TSDManager test", "http://127.0.0.1:9/none");
            handler.SetDrive(Drive());
            // readDrive is invoked by name and fills _curCard and _version.
            Support.Call(handler, "readDrive");
            Card card = handler._curCard;
            Assert.NotNull(card);
            Assert.Equal("TSD0001234", card.Serial);
            Assert.Equal("002.03", card.Version);
            Assert.Equal("001122334455", card.MacAddress);
            Assert.Equal(new byte[] { 0xC0, 0xFF, 0xEE, 0x01 }, card.PaymentCrc);
            Assert.Equal("002.03", handler._version);
            Support.ClearDisks();
        }

        [Fact]
        public void DiskWithoutCardInformationIsNotRead()
        {
            Support.ClearDisks();
            // withInfo: false leaves out the card information, so _curCard must stay null and
            // _version at "-".
            Support.MakeDisk(1, "TPMS", "BLANK", "", "", withInfo: false);
            var handler = new clsWebHandler("TSDManager test", "http://127.0.0.1:9/none");
            handler.SetDrive(Drive());
            Support.Call(handler, "readDrive");
            Assert.Null(handler._curCard);
            Assert.Equal("-", handler._version);
            Support.ClearDisks();
        }

        [Fact]
        public void SignatureWrittenThenReadBackGivesNewVersion()
        {
            Support.ClearDisks();
            Support.MakeDisk(1, "TPMS", "TSD0001234", "002.00", "001122334455");
            var dInfo = Drive();
            var card = new Card(true);
            Assert.True(card.ReadBinInfo(1, true));
            // The signature is written through clsDiskWrapper on the listed drive, and a fresh
            // Card must read the new version back.
            Assert.True(new clsCardWriter().writeSignature("002.07", card, new clsDiskWrapper(dInfo)));
            var again = new Card(true);
            Assert.True(again.ReadBinInfo(1, true));
            Assert.Equal("002.07", again.Version);
            Support.ClearDisks();
        }

        [Fact]
        public void PaymentGoesIntoPaymentAreaAndOversizeIsRefused()
        {
            Support.ClearDisks();
            string disk = Support.MakeDisk(1, "TPMS", "TSD0001234", "002.00", "001122334455");
            var card = new Card(true);
            Assert.True(card.ReadBinInfo(1, true));
            // Values i % 251 + 1 lie between 1 and 251 and are never 0. The zero expected just
            // past the 600 bytes therefore shows where the payload stopped.
            byte[] licence = Enumerable.Range(0, 600).Select(i => (byte)(i % 251 + 1)).ToArray();
            Assert.True(card.WritePayment(licence));
            byte[] image = File.ReadAllBytes(disk);
            // The payment area starts at sector 4, which is byte 2048 with 512-byte sectors. The
            // first sector must still begin with TSD-INFO.
            Assert.Equal(licence, image.Skip(4 * 512).Take(600));
            Assert.Equal(0, image[4 * 512 + 600]);
            Assert.Equal("TSD-INFO", Encoding.ASCII.GetString(image, 0, 8));
            // 16 * 512 + 1 = 8193 bytes is one byte more than 16 sectors and must be refused.
            Assert.False(card.WritePayment(new byte[16 * 512 + 1]));
            Support.ClearDisks();
        }

        [Fact]
        public void RegistrationDataGoesIntoRegistrationSector()
        {
            Support.ClearDisks();
            string disk = Support.MakeDisk(1, "TPMS", "TSD0001234", "002.00", "001122334455");
            var card = new Card(true);
            Assert.True(card.ReadBinInfo(1, true));
            var a = new Anagrafica { Garage = "Officina Rossi" };
            Assert.True(card.UnlockDevice(a));
            // Sector 1, bytes 512 to 1023, read as UTF-8 holds the registration text with one
            // key=value per line.
            string reg = Encoding.UTF8.GetString(File.ReadAllBytes(disk), 512, 512);
            Assert.StartsWith("TSD-REG\nGarage=Officina Rossi\n", reg);
            Support.ClearDisks();
        }

        [Fact]
        public void L1_BufferDumpShowsHexAndText()
        {
            string dump = clsBinaryHelper.BufferToString(new byte[] { 0x0A, 0x41, 0x42, 0x43, 0xFF }, 4);
            // Each row holds four bytes: hex, a separator, then text. The fifth byte starts a
            // second row.
            Assert.Equal("0a 41 42 43  |  ---  ABC" + System.Environment.NewLine + "ff  --- ?", dump);
        }
    }
}
