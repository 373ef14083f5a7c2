/*
 * Builds a throwaway test environment and the inputs the tests feed to the library. The static
 * constructor runs once per test process. It creates a unique temp root, points the USB and
 * Bluetooth folder variables and the config home there, and copies the Extra catalogues next to
 * the test host. MakeDisk and MakePro write disk images and firmware packages, and StartStub
 * launches helper programs under mono with the same folders. WaitFor polls while pumping WinForms
 * messages, and Get and Call reach non-public members through reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TSDManager.Tests
{
    /// <summary>
    /// Points the stand-ins and the settings at fresh folders, and makes USB stand-in disks in
    /// the card layout that DeviceLibrary.Card documents.
    /// </summary>
    static class Support
    {
        /// <summary>
        /// The GUID in "N" format gives 32 hex digits without hyphens, so each test run gets its
        /// own root.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "tsd-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string UsbDir = Path.Combine(Root, "usb");
        public static readonly string BtDir = Path.Combine(Root, "bt");

        static Support()
        {
            Directory.CreateDirectory(UsbDir);
            Directory.CreateDirectory(BtDir);
            Environment.SetEnvironmentVariable("TSD_USB_DIR", UsbDir);
            Environment.SetEnvironmentVariable("TSD_BT_DIR", BtDir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            // Clearing the proxy variable keeps local HTTP traffic from going through a proxy set
            // on the machine.
            Environment.SetEnvironmentVariable("http_proxy", null);
            // gt reads the catalogues beside the program, which under the test host is the host's folder.
            string extra = Path.Combine(System.Windows.Forms.Application.StartupPath, "Extra");
            Directory.CreateDirectory(extra);
            foreach (var f in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(Support).Assembly.Location), "Extra")))
                File.Copy(f, Path.Combine(extra, Path.GetFileName(f)), true);
        }

        /// <summary>
        /// Calling this empty method forces the static constructor to run, so the folders and
        /// variables exist before any disk is made.
        /// </summary>
        public static void Init() { }

        public static void ClearDisks()
        {
            // Deletes the image files and their .wmi sidecars alike.
            foreach (var f in Directory.GetFiles(UsbDir)) File.Delete(f);
        }

        /// <summary>Disk N of the stand-in folder; withInfo false leaves the card blank.</summary>
        public static string MakeDisk(int index, string caption, string serial, string version, string mac, bool withInfo = true)
        {
            Init();
            string disk = Path.Combine(UsbDir, "PhysicalDrive" + index);
            // 256 KiB of zeros, so with withInfo false the card area stays all zero.
            byte[] image = new byte[256 * 1024];
            if (withInfo)
            {
                Encoding.ASCII.GetBytes("TSD-INFO\nSerial=" + serial + "\nName=TSD-100\nMac=" + mac + "\nLanguage=EN\nBrand=-\nPayCode=0A0B\nPayCrc=C0FFEE01\n").CopyTo(image, 0);
                // Puts the UPDATE marker at 1024 and the version text 16 bytes later, at 1040.
                Encoding.ASCII.GetBytes("UPDATE").CopyTo(image, 1024);
                Encoding.ASCII.GetBytes(version).CopyTo(image, 1024 + 16);
            }
            // The serial is the last backslash-separated segment of the PNPDeviceID, which is how
            // UsbTests matches arrivals to disks.
            File.WriteAllLines(disk + ".wmi", new[] { "Caption=" + caption, "PNPDeviceID=USBSTOR\\DISK&VEN_TSD\\" + serial });
            File.WriteAllBytes(disk, image);
            return disk;
        }

        public static T Get<T>(object o, string name)
        {
            // GetField returns null for an unknown name, so the GetValue call then throws
            // NullReferenceException.
            var f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)f.GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            // GetMethod throws AmbiguousMatchException if the name is overloaded.
            var m = o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return m.Invoke(o, args);
        }

        /// <summary>Starts a stand-in program of stubs/ under mono, its output collected in output.</summary>
        public static System.Diagnostics.Process StartStub(string name, string arguments, System.Collections.Concurrent.ConcurrentQueue<string> output)
        {
            string dir = Path.GetDirectoryName(typeof(Support).Assembly.Location);
            // Climbs four folders up from the test assembly's folder to reach
            // stubs/<name>/bin/Debug/<name>.exe.
            string exe = Path.GetFullPath(Path.Combine(dir, "..", "..", "..", "..", "stubs", name, "bin", "Debug", name + ".exe"));
            var psi = new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            psi.EnvironmentVariables["TSD_USB_DIR"] = UsbDir;
            psi.EnvironmentVariables["TSD_BT_DIR"] = BtDir;
            var p = System.Diagnostics.Process.Start(psi);
            // A null Data marks the end of the stream and is not queued.
            p.OutputDataReceived += (s, e) => { if (e.Data != null) output.Enqueue(e.Data); };
            // Reading starts only after the handler is attached, so no early line is lost.
            p.BeginOutputReadLine();
            return p;
        }

        /// <summary>A free TCP port on 127.0.0.1.</summary>
        public static int FreePort()
        {
            // Port 0 lets the operating system choose a free port, which is read back before the
            // listener is closed.
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A firmware package in the .pro format that FileProBTP documents.</summary>
        public static byte[] MakePro(string version, uint offset, byte[] pack, bool goodCrc = true)
        {
            byte[] head = Encoding.ASCII.GetBytes("TSDPRO\nDEVICE=B-TP 1000\nVERSION=" + version + "\nLANGUAGE=EN\nPATH=SX1000-02-XX\nPACK=" + offset + "," + pack.Length + "\nDATA\n");
            byte[] body = new byte[head.Length + pack.Length];
            head.CopyTo(body, 0);
            pack.CopyTo(body, head.Length);
            // The CRC covers the header and the pack but not the CRC line itself. For a bad
            // package, XOR 1 flips the lowest bit, turning 0x1A2B into 0x1A2A.
            int crc = DeviceLibrary.FilePro.FileProBTP.Crc16(body, body.Length) ^ (goodCrc ? 0 : 1);
            // X4 writes four uppercase hex digits, so 0x00AB becomes CRC16=00AB.
            byte[] tail = Encoding.ASCII.GetBytes(string.Format("CRC16={0:X4}\n", crc));
            byte[] all = new byte[body.Length + tail.Length];
            body.CopyTo(all, 0);
            tail.CopyTo(all, body.Length);
            return all;
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                // Pumping messages lets events that are raised through the WinForms message loop
                // reach the handlers while the test thread waits.
                System.Windows.Forms.Application.DoEvents();
                if (condition()) return true;
                System.Threading.Thread.Sleep(100);
            }
            // Checks one last time after the deadline, so a condition that becomes true just as
            // time runs out still counts.
            return condition();
        }
    }
}
