/*
 * Checks the Bluetooth side end to end. A device stub process sends a built report to
 * clsConnectionHandler, which must raise OnPrint with the same bytes, and an unknown address must
 * end in a connection error. FastCom framing is checked over a loopback socket pair, and
 * FormPrinter's page is checked against that same report. Report() and Wheels feed both the device
 * stub and the printer test, so every comparison is against bytes built here.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Com;
using WinBTP;
using Xunit;

namespace TSDManager.Tests
{
    public class BluetoothTests
    {
        /// <summary>
        /// Builds four wheel records, one per i. For i = 2, fields 5 to 9 and 12 read ID200, 2.2
        /// bar, 22 C, OK2, Battery 2 and Sensor 2, which the printer test expects.
        /// </summary>
        static readonly string[] Wheels = Enumerable.Range(0, 4).Select(i => string.Format("W;a;b;c;d;ID{0}00;2.{0} bar;2{0} C;OK{0};Battery {0};x;y;Sensor {0}", i)).ToArray();

        static byte[] Report()
        {
            // The sixth report line holds five header fields and then the four wheel records,
            // split by carriage returns. The report's own lines are split by line feeds.
            string line5 = string.Join("\r", new[] { "H0", "H1", "H2", "H3", "H4" }.Concat(Wheels));
            return Encoding.GetEncoding("Windows-1252").GetBytes(string.Join("\n", "FIAT", "PUNTO", "2015", "AB123CD", "TPMS", line5, "END"));
        }

        [Fact]
        public void J6_ReportSentByDeviceReachesOnPrint()
        {
            string report = Path.Combine(Support.Root, "report.txt");
            File.WriteAllBytes(report, Report());
            var output = new ConcurrentQueue<string>();
            // The stub runs in bt mode for this address and replays the report file written just
            // above.
            var device = Support.StartStub("TsdDevice", "bt --mac 0A:0B:0C:0D:0E:0F --report \"" + report + "\"", output);
            var handler = new clsConnectionHandler();
            byte[] printed = null;
            handler.OnPrint += e => printed = e.buffer;
            try
            {
                // The handler connects only after the stub's port file for this address exists,
                // waiting up to 10 s for it.
                Assert.True(Support.WaitFor(() => File.Exists(Path.Combine(Support.BtDir, "0A0B0C0D0E0F.port")), 10));
                handler.connect("0A0B0C0D0E0F");
                Assert.True(Support.WaitFor(() => printed != null, 20));
                Assert.True(handler.isConnected);
                Assert.Equal(Report(), printed);
            }
            finally
            {
                // Deleting the port file means a later wait for it cannot pass on a file left from
                // this run.
                handler.stop();
                device.Kill();
                File.Delete(Path.Combine(Support.BtDir, "0A0B0C0D0E0F.port"));
            }
        }

        [Fact]
        public void UnknownAddressNeverConnects()
        {
            Support.Init();
            var handler = new clsConnectionHandler();
            var states = new ConcurrentQueue<btConnectionStatus>();
            handler.OnConnection += e => states.Enqueue(e.cnnStatus);
            // No port file exists for this address, so the handler is expected to report
            // ConnectionError and stay idle.
            handler.connect("FFEEDDCCBBAA");
            Assert.True(Support.WaitFor(() => states.Contains(btConnectionStatus.ConnectionError), 10));
            Assert.False(handler.isConnected);
            Assert.True(handler.isIdle);
        }

        /// <summary>
        /// Joins two loopback TCP streams. program is the client end handed to FastCom; device is
        /// the accepted end, which the test reads and writes in the device's place.
        /// </summary>
        static void Pair(out NetworkStream program, out NetworkStream device)
        {
            // Port 0 lets the system pick a free port. Stopping the listener after the accept
            // leaves the accepted connection open.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var c = new TcpClient("127.0.0.1", ((IPEndPoint)l.LocalEndpoint).Port);
            var s = l.AcceptTcpClient();
            l.Stop();
            program = c.GetStream();
            device = s.GetStream();
        }

        static byte[] DeviceFrame(byte cmd, byte[] data, byte? checksum = null)
        {
            // The checksum is the sum of the 0xFF marker, the big-endian two-byte length, the
            // command and the data, with the byte cast keeping only the low 8 bits. The 0x02 start
            // and 0x03 end bytes are added afterwards and are not summed. A given checksum
            // overrides the computed one.
            var f = new List<byte> { 0xFF, (byte)(data.Length >> 8), (byte)data.Length, cmd };
            f.AddRange(data);
            byte chk = checksum ?? (byte)f.Sum(b => b);
            f.Insert(0, 0x02);
            f.Add(chk);
            f.Add(0x03);
            return f.ToArray();
        }

        [Fact]
        public void FastComFramesChecksumsAndResyncs()
        {
            NetworkStream program, device;
            Pair(out program, out device);
            var pp = new FastCom();

            var empty = new List<byte>();
            Assert.True(pp.Put_ComFast(program, FastCom.CMDSERV_RESET, ref empty));
            byte[] sent = new byte[8];
            Assert.Equal(8, device.Read(sent, 0, 8));
            // These are the exact bytes the program side must send for a reset with no data.
            Assert.Equal(new byte[] { 0x02, 0xFF, 0x00, 0x00, 0x00, 0x11, 0x10, 0x03 }, sent);

            // A stray byte and a start byte not followed by 0xFF come first, then a frame with a
            // wrong checksum. Get_ComFast is expected to pass over all of them and return only the
            // third frame.
            byte[] noise = { 0x55, 0x02, 0x00 };
            byte[] bad = DeviceFrame(FastCom.CMDSERV_SENDBLOCK, new byte[] { 1, 2, 3 }, 0x00);
            byte[] good = DeviceFrame(FastCom.CMDSERV_SENDBLOCK, new byte[] { 7, 8, 9 });
            byte[] all = noise.Concat(bad).Concat(good).ToArray();
            device.Write(all, 0, all.Length);
            // Gives all the written bytes time to reach the program side before the single read
            // call.
            System.Threading.Thread.Sleep(200);
            Assert.True(pp.Get_ComFast(program));
            Assert.Equal(FastCom.CMDSERV_SENDBLOCK, pp.Command);
            Assert.Equal(new byte[] { 7, 8, 9 }, pp.BuffRic.ToArray());

            // A zero-length frame must still yield its command and an empty buffer.
            byte[] zero = DeviceFrame(FastCom.CMDSERV_SAVEDATA, new byte[0]);
            device.Write(zero, 0, zero.Length);
            System.Threading.Thread.Sleep(200);
            Assert.True(pp.Get_ComFast(program));
            Assert.Equal(FastCom.CMDSERV_SAVEDATA, pp.Command);
            Assert.Empty(pp.BuffRic);
        }

        [Fact]
        public void PrinterPageIsBuiltFromReportAndShortReportFails()
        {
            Support.Init();
            var fp = new FormPrinter(Report(), "PDF");
            Assert.Equal("FIAT PUNTO 2015 AB123CD", Support.Get<Label>(fp, "t_car").Text);
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Support.Get<Label>(fp, "t_data").Text);
            // leftPrint3 shows wheel record 2. Its texts come from fields 8, 6, 5, 7 and 9 of that
            // record, and Status comes from field 12.
            var wheel = Support.Get<WinBTP.Controls.LeftPrint>(fp, "leftPrint3");
            Assert.Equal(new[] { "OK2", "2.2 bar", "ID200", "22 C", "Battery 2" }, wheel.Texts.Select(t => t.Text));
            Assert.Equal("Sensor 2", wheel.Status.Text);
            fp.Dispose();

            // Line six has only two carriage-return fields, and building the page from it is
            // expected to throw IndexOutOfRangeException.
            byte[] tooShort = Encoding.ASCII.GetBytes("FIAT\nPUNTO\n2015\nAB123CD\nTPMS\nH0\rH1");
            Assert.Throws<IndexOutOfRangeException>(() => new FormPrinter(tooShort, "PDF"));
        }
    }
}
