/*
 * Runs the VendorServer stub as a separate process on a free port and checks the network clients
 * against it. It covers clsFileDownloader fetching a version file and a zipped package,
 * clsPaymentData parsing licence replies, and clsUpdater writing and starting the updater program.
 * It also follows FormMain's full path from a TPMS disk to a refused licence and programming. The
 * stub prints every request, and the tests count and match those lines in the queue, killing the
 * stub in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DeviceLibrary.Net;
using WinBTP;
using WinBTP.Autoupdate;
using Xunit;

namespace TSDManager.Tests
{
    public class ServerTests
    {
        /// <summary>The vendor-server stand-in on a folder holding a 002.05 package.</summary>
        static Process Vendor(string folder, ConcurrentQueue<string> log, out int port)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "SX1000-02-XX.txt"), "002.05");
            string zip = Path.Combine(folder, "SX1000-02-XX.zip");
            // ZipFile.Open in Create mode fails if the file already exists, so a zip left by an
            // earlier run is removed first.
            if (File.Exists(zip)) File.Delete(zip);
            using (var z = ZipFile.Open(zip, ZipArchiveMode.Create))
            using (var s = z.CreateEntry("SX1000-02-XX.pro").Open())
            {
                byte[] pro = Support.MakePro("002.05", 32768, new byte[600]);
                s.Write(pro, 0, pro.Length);
            }
            port = Support.FreePort();
            var p = Support.StartStub("VendorServer", "\"" + folder + "\" " + port, log);
            // The stub prints its start-up line once it is listening, so requests are made only
            // after it appears.
            Assert.True(Support.WaitFor(() => log.Any(l => l.StartsWith("VendorServer on")), 10));
            return p;
        }

        [Fact]
        public void J9_DownloadsAndExtractsNewPackageButOnlyVersionFileWhenSame()
        {
            var log = new ConcurrentQueue<string>();
            int port;
            string root = Path.Combine(Support.Root, "dl");
            var server = Vendor(Path.Combine(root, "server"), log, out port);
            try
            {
                var d = new clsFileDownloader();
                int progress = 0;
                bool done = false;
                d.DownloadProgressEvent += (p, e) => progress = Math.Max(progress, p);
                d.DownloadCompleteEvent += e => done = true;
                d.Setup("http://127.0.0.1:" + port + "/download/Software/Files/SX1000/", "SX1000-02-XX", "zip", Path.Combine(root, "Temp"), Path.Combine(root, "Firmware"));
                // 000.00 is older than the served 002.05, so the version file and then the zip are
                // fetched, two GETs in all. The zip's .pro is extracted into Firmware.
                d.Execute("000.00");
                Assert.True(Support.WaitFor(() => done, 20));
                Assert.Equal("002.05", d._version);
                Assert.Equal(100, progress);
                var pro = new DeviceLibrary.FilePro.FileProBTP();
                Assert.True(pro.Load(Path.Combine(root, "Firmware", "SX1000-02-XX.pro")), string.Join(",", Directory.GetFiles(root, "*", SearchOption.AllDirectories)));
                Assert.Equal(2, log.Count(l => l.Contains("GET ")));

                done = false;
                // With the version equal to the served one, only the version file is fetched.
                // Execute finishes before returning, so done is checked without waiting.
                d.Execute(pro.Version);
                Assert.True(done);
                // The stub's log line can arrive after Execute has returned.
                System.Threading.Thread.Sleep(500);
                Assert.Equal(3, log.Count(l => l.Contains("GET ")));
                Assert.Contains("SX1000-02-XX.txt", log.Last());
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void DownloadFailuresEndInErrorAndKeepTheLocalPackage()
        {
            var d = new clsFileDownloader();
            var states = new ConcurrentQueue<DowloadStatus>();
            d.OnStatusChange += s => states.Enqueue(s);
            string root = Path.Combine(Support.Root, "down");
            // Nothing listens on the free port, so Execute ends at once in Error and no package
            // appears.
            d.Setup("http://127.0.0.1:" + Support.FreePort() + "/x/", "SX1000-02-XX", "zip", Path.Combine(root, "Temp"), Path.Combine(root, "Firmware"));
            d.Execute("000.00");
            Assert.True(d.isDone);
            Assert.Equal(DowloadStatus.Error, states.Last());
            Assert.False(File.Exists(Path.Combine(root, "Firmware", "SX1000-02-XX.pro")));

            var log = new ConcurrentQueue<string>();
            int port;
            string folder = Path.Combine(root, "server");
            var server = Vendor(folder, log, out port);
            try
            {
                d.Setup("http://127.0.0.1:" + port + "/x/", "SX1000-02-XX", "zip", Path.Combine(root, "Temp"), Path.Combine(root, "Firmware"));
                File.WriteAllText(Path.Combine(folder, "SX1000-02-XX.txt"), "2.05");
                // The local and served versions are the same text, so Execute ends in Idle without
                // a download.
                d.Execute("2.05");
                Assert.Equal("2.05", d._version);
                Assert.Equal(DowloadStatus.Idle, states.Last());

                string local = Path.Combine(root, "Firmware", "SX1000-02-XX.zip");
                File.WriteAllText(local, "local package");
                File.WriteAllText(Path.Combine(folder, "SX1000-02-XX.txt"), "002.06");
                // The server offers 002.06 but its zip is gone. The 404 ends in Error, and the
                // local zip must stay untouched.
                File.Delete(Path.Combine(folder, "SX1000-02-XX.zip"));
                d.Execute("002.05");
                Assert.True(Support.WaitFor(() => states.Last() == DowloadStatus.Error, 10));
                Assert.Equal("local package", File.ReadAllText(local));

                // A file that is not a zip is still downloaded, as the second .zip request, and
                // extracting it ends in Error.
                File.WriteAllText(Path.Combine(folder, "SX1000-02-XX.zip"), "not a zip");
                d.Execute("002.05");
                Assert.True(Support.WaitFor(() => log.Count(l => l.Contains(".zip")) == 2 && states.Last() != DowloadStatus.Downloading, 10));
                Assert.Equal(DowloadStatus.Error, states.Last());
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void PaymentReplyParsing()
        {
            byte[] licence = Enumerable.Range(0, 600).Select(i => (byte)i).ToArray();
            // Fields are split by ';' into error status, device code, expiry, licence count and
            // the base64 licence.
            var full = new clsPaymentData("0;1;2027-01;5;" + Convert.ToBase64String(licence));
            Assert.Equal(0, full._errorStatus);
            Assert.Equal(1, full._cd);
            Assert.Equal("2027-01", full._expiry);
            Assert.Equal("5", full._licences);
            Assert.Equal(licence, full._buffer);

            // With only four fields, _cd comes out as -1, not the 1 in the text, and no buffer is
            // set.
            var shortReply = new clsPaymentData("0;1;2027-01;5");
            Assert.Equal(-1, shortReply._cd);
            Assert.Null(shortReply._buffer);

            // The status and device code fields are still read when the base64 part does not
            // decode.
            var badBase64 = new clsPaymentData("1;0;-;0;@@not base64@@");
            Assert.Equal(1, badBase64._errorStatus);
            Assert.Equal(0, badBase64._cd);
            Assert.Null(badBase64._buffer);
        }

        [Fact]
        public void J11_UpdaterIsWrittenAndStartedWithItsArguments()
        {
            Support.Init();
            string log = Path.Combine(Application.StartupPath, "Updater.log");
            string exe = Path.Combine(Application.StartupPath, "Updater.exe");
            if (File.Exists(log)) File.Delete(log);
            if (File.Exists(exe)) File.Delete(exe);
            // SetupFile writes Updater.exe beside the program, and CheckUpdates starts it. The
            // stub then appends a timestamp line and one line per argument to Updater.log.
            Assert.True(clsUpdater.SetupFile(), clsUpdater.errorMessage);
            Assert.True(clsUpdater.CheckUpdates(clsDefs.AppUrl, true, true, "TSDManager 1.0.0"), clsUpdater.errorMessage);
            // At least 11 lines means the timestamp plus ten arguments. Skip(1) below drops the
            // timestamp.
            Assert.True(Support.WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length >= 11, 15));
            string[] args = File.ReadAllLines(log).Skip(1).ToArray();
            Assert.Equal(Process.GetCurrentProcess().Id.ToString(), args[0]);
            Assert.Equal("15", args[2]);
            Assert.Equal(clsDefs.AppUrl, args[3]);
            // The start-up folder is passed with a trailing backslash.
            Assert.Equal(Application.StartupPath + "\\", args[6]);
            Assert.Equal(Application.ExecutablePath, args[7]);
            Assert.Equal("TSDManager 1.0.0", args[8]);
            File.Delete(log);
            File.Delete(exe);
        }

        [Fact]
        public void J8_TpmsDiskIsReadAndRefusedLicenceShowsNotActivatedAndAsksThenProgramsTheDownloadedPackage()
        {
            var log = new ConcurrentQueue<string>();
            int port;
            var server = Vendor(Path.Combine(Support.Root, "vendor-j8"), log, out port);
            IWebProxy before = WebRequest.DefaultWebProxy;
            // Every WebRequest the app makes goes through the stub as its proxy, so the licence
            // and download requests reach it whatever host they name. The old proxy is restored in
            // finally.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
            Support.ClearDisks();
            // Of the two disks, the generic one must be passed over and only the TPMS one read.
            Support.MakeDisk(1, "Generic USB Flash Disk", "OTHER0001", "001.00", "665544332211");
            string disk = Support.MakeDisk(2, "TPMS TSD-100", "TSD0004321", "002.00", "001122334455");
            var form = new FormMain();
            try
            {
                form.Show();
                FormMessage question = null;
                Assert.True(Support.WaitFor(() => (question = Application.OpenForms.OfType<FormMessage>().FirstOrDefault(f => f.Visible)) != null, 30));
                Assert.Contains("Device not active do you want to activate it?", question.Controls.OfType<Label>().Single().Text);
                // Setting DialogResult on the box's own thread closes the modal question with Yes.
                question.BeginInvoke((Action)(() => question.DialogResult = DialogResult.Yes));
                Assert.True(Support.WaitFor(() => Support.Get<Label>(form, "mass_activation").Text == "Not activated", 10));
                Assert.True(Support.Get<PictureBox>(form, "warn_pict").Visible);
                Assert.Equal("TSD0004321", Support.Get<Label>(form, "mass_storage_sn").Text);
                // The licence query carries the card serial and its payment CRC in lowercase hex.
                // The stub answers status 1, which must show as Not activated.
                Assert.Contains(log, l => l.Contains("_touchnetredirect.php?sn=TSD0004321") && l.Contains("crc=c0ffee01"));
                Assert.Contains(log, l => l.Contains("/download/Software/Files/SX1000/SX1000-02-XX.txt"));
                // This first run had no local package: the one it downloaded is what gets programmed.
                Assert.True(Support.WaitFor(() => System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(disk), 1024 + 16, 6) == "002.05", 15));
            }
            finally
            {
                form.Close();
                WebRequest.DefaultWebProxy = before;
                server.Kill();
                Support.ClearDisks();
            }
        }
    }
}
