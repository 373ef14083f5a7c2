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
            Environment.SetEnvironmentVariable("http_proxy", null);
        }

        public static void Init() { }

        public static void ClearDisks()
        {
            foreach (var f in Directory.GetFiles(UsbDir)) File.Delete(f);
        }

        /// <summary>Disk N of the stand-in folder; withInfo false leaves the card blank.</summary>
        public static string MakeDisk(int index, string caption, string serial, string version, string mac, bool withInfo = true)
        {
            Init();
            string disk = Path.Combine(UsbDir, "PhysicalDrive" + index);
            byte[] image = new byte[256 * 1024];
            if (withInfo)
            {
                Encoding.ASCII.GetBytes("TSD-INFO\nSerial=" + serial + "\nName=TSD-100\nMac=" + mac + "\nLanguage=EN\nBrand=-\nPayCode=0A0B\nPayCrc=C0FFEE01\n").CopyTo(image, 0);
                Encoding.ASCII.GetBytes("UPDATE").CopyTo(image, 1024);
                Encoding.ASCII.GetBytes(version).CopyTo(image, 1024 + 16);
            }
            File.WriteAllLines(disk + ".wmi", new[] { "Caption=" + caption, "PNPDeviceID=USBSTOR\\DISK&VEN_TSD\\" + serial });
            File.WriteAllBytes(disk, image);
            return disk;
        }

        public static T Get<T>(object o, string name)
        {
            var f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)f.GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            var m = o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return m.Invoke(o, args);
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                if (condition()) return true;
                System.Threading.Thread.Sleep(100);
            }
            return condition();
        }
    }
}
