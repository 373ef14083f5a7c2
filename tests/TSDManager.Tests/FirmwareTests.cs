/*
 * Checks FileProBTP parsing of .pro packages built by Support.MakePro, and clsCardWriter
 * programming them onto a disk image. A loaded package supplies the version, device name, pointer
 * offsets and data packs. clsCardWriter takes it through setFilePro, or a payment through
 * setPayment, and Execute then writes the image while raising progress and status events. Each
 * package goes to its own GUID-named file, so no two tests share one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DeviceLibrary;
using DeviceLibrary.FilePro;
using Xunit;

namespace TSDManager.Tests
{
    public class FirmwareTests
    {
        static string ProFile(byte[] content)
        {
            string f = Path.Combine(Support.Root, "pkg-" + System.Guid.NewGuid().ToString("N") + ".pro");
            File.WriteAllBytes(f, content);
            return f;
        }

        [Fact]
        public void LoadAcceptsGoodPackageAndRefusesBadCrcMissingAndMalformed()
        {
            Support.Init();
            // 700 bytes of i cast to byte, so the values 0 to 255 repeat.
            byte[] pack = Enumerable.Range(0, 700).Select(i => (byte)i).ToArray();
            var pro = new FileProBTP();
            Assert.True(pro.Load(ProFile(Support.MakePro("002.05", 32768, pack))));
            Assert.Equal("002.05", pro.Version);
            Assert.Equal("B-TP 1000", pro.Device);
            Assert.Equal(32768u, pro.Pointers.Single().Offset);
            Assert.Equal(pack, pro._dataPacks.Single().Data);

            string bad = ProFile(Support.MakePro("002.05", 32768, pack, goodCrc: false));
            Assert.False(pro.VerifyCrc16(bad));
            // A bad CRC makes Load return false but leaves the packs from the last good load in
            // place.
            Assert.False(pro.Load(bad));
            Assert.Equal(pack, pro._dataPacks.Single().Data);
            Assert.False(new FileProBTP().Load(bad));

            Assert.False(pro.Load(Path.Combine(Support.Root, "none.pro")));

            // This text has a header and a correct CRC16, but PACK declares 10 bytes while DATA
            // holds only 3. The load must therefore fail on content, not on the checksum.
            byte[] text = Encoding.ASCII.GetBytes("TSDPRO\nVERSION=002.05\nPACK=32768,10\nDATA\nabc");
            // Crc16 covers every byte before the CRC16 line and is written as four upper-case hex
            // digits.
            byte[] body = text.Concat(Encoding.ASCII.GetBytes(string.Format("CRC16={0:X4}\n", FileProBTP.Crc16(text, text.Length)))).ToArray();
            Assert.False(pro.Load(ProFile(body)));
        }

        [Fact]
        public void J10_CardWriterWritesPackSignatureAndResetWithProgress()
        {
            Support.ClearDisks();
            string disk = Support.MakeDisk(1, "TPMS", "TSD0001234", "002.00", "001122334455");
            // 40000 bytes, each i * 7 truncated to a byte, placed from offset 32768.
            byte[] pack = Enumerable.Range(0, 40000).Select(i => (byte)(i * 7)).ToArray();
            var pro = new FileProBTP();
            pro.ExecuteLoad(ProFile(Support.MakePro("002.05", 32768, pack)));
            Assert.True(pro._readOk);

            var writer = new clsCardWriter();
            var progress = new List<int>();
            writer.OnWriteProgressChange += p => progress.Add(p);
            writer.setFilePro(pro);
            bool ok = writer.Execute(clsWmiPoller.GetDriveList().Single(), 16384, 16384);

            Assert.True(ok);
            byte[] image = File.ReadAllBytes(disk);
            Assert.Equal(pack, image.Skip(32768).Take(pack.Length));
            // Sector 2, at byte 1024, must start with UPDATE and hold the new version 16 bytes
            // further on.
            Assert.Equal("UPDATE", Encoding.ASCII.GetString(image, 1024, 6));
            Assert.Equal("002.05", Encoding.ASCII.GetString(image, 1024 + 16, 6));
            // The last 512-byte sector of the image must begin with these five bytes.
            Assert.Equal(new byte[] { 0x00, 0x09, 0x02, 0x33, 0xB6 }, image.Skip(image.Length - 512).Take(5));
            Assert.Equal(100, progress.Last());
            Assert.True(progress.Count > 2);
            var card = new Card(true);
            Assert.True(card.ReadBinInfo(1, true));
            Assert.Equal("002.05", card.Version);
            Support.ClearDisks();
        }

        [Fact]
        public void CardWriterWithNeitherPackageNorPaymentWritesNothing()
        {
            Support.ClearDisks();
            string disk = Support.MakeDisk(1, "TPMS", "TSD0001234", "002.00", "001122334455");
            byte[] before = File.ReadAllBytes(disk);
            var writer = new clsCardWriter();
            // With neither a package nor a payment set, Execute returns false, leaves isBusy false
            // and must not change a single byte.
            Assert.False(writer.Execute(clsWmiPoller.GetDriveList().Single(), 16384, 16384));
            Assert.False(writer.isBusy);
            Assert.Equal(before, File.ReadAllBytes(disk));
            Support.ClearDisks();
        }

        [Fact]
        public void CardWriterReportsReadErrorOnBlankCard()
        {
            Support.ClearDisks();
            Support.MakeDisk(1, "TPMS", "BLANK", "", "", withInfo: false);
            var writer = new clsCardWriter();
            var status = new List<CardWriteStatus>();
            writer.OnWriteStatusChange += s => status.Add(s);
            // A payment alone is enough for Execute to start. It then fails reading the blank card
            // and must report ReadError last.
            writer.setPayment(new byte[600]);
            Assert.False(writer.Execute(clsWmiPoller.GetDriveList().Single(), 16384, 16384));
            Assert.Equal(CardWriteStatus.ReadError, status.Last());
            Support.ClearDisks();
        }
    }
}
