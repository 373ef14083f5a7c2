/*
 * Checks the library's USB side against disk images in the temp folder. One test plugs two disks
 * and expects them to be listed, announced together in one arrival event, and reported removed
 * when the files go away. Another test writes a buffer through the disk wrapper, reads it back and
 * reads past the end. A third reads a disk that does not exist.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceLibrary;
using Xunit;

namespace TSDManager.Tests
{
    public class UsbTests
    {
        [Fact]
        public void J7_PluggedDisksAreListedAndReportedOncePerBurstThenRemoved()
        {
            Support.ClearDisks();
            var lib = new clsDeviceLibrary();
            var arrivals = new List<clsDriveEvent>();
            int removals = 0;
            // The handler locks the list because the event can be raised on a thread other than
            // the test's.
            lib.OnUsbDevice += e => { lock (arrivals) arrivals.Add(e); };
            lib.OnUsbRemoved += e => removals++;
            try
            {
                Support.MakeDisk(1, "TPMS TSD-100 USB Device", "SN-A", "002.00", "001122334455");
                Support.MakeDisk(2, "TPMS TSD-100 USB Device", "SN-B", "002.00", "001122334466");

                var drives = lib.GetDrives;
                // The drive index comes from the number after PhysicalDrive in the file name.
                Assert.Equal(new[] { "1", "2" }, drives.Select(d => d.Index));
                Assert.Equal(@"\\.\PHYSICALDRIVE1", drives[0].DeviceID);
                Assert.Equal(@"USBSTOR\DISK&VEN_TSD\SN-A", drives[0].PNPDeviceID);
                Assert.Equal("1", new clsDiskDriveInfo(drives[0].DeviceID).Index);

                Assert.True(Support.WaitFor(() => arrivals.Count > 0, 16));
                // The one-second pause gives the library time to raise a second event.
                // Assert.Single then shows that both disks came in one burst and not one event per
                // disk.
                System.Threading.Thread.Sleep(1000);
                Assert.Single(arrivals);
                Assert.Equal(new[] { "SN-A", "SN-B" }, arrivals[0].drive.Select(d => d._driveID.Split('\\').Last()).OrderBy(s => s));

                Support.ClearDisks();
                Assert.True(Support.WaitFor(() => removals > 0, 5));
                Assert.Empty(lib.GetDrives);
            }
            finally
            {
                // Closing in finally stops the library's polling even if an assertion failed.
                lib.close();
                Support.ClearDisks();
            }
        }

        [Fact]
        public void DiskWrapperWritesAndReadsBackAndFailsPastTheEnd()
        {
            Support.ClearDisks();
            string disk = Support.MakeDisk(3, "TPMS", "SN-C", "002.00", "001122334455");
            var dInfo = clsWmiPoller.GetDriveList().Single();
            using (var w = new clsDiskWrapper(dInfo))
            {
                byte[] data = Enumerable.Range(0, 1024).Select(i => (byte)i).ToArray();
                // Writes 1024 bytes at offset 4096, and the test then checks them both through the
                // wrapper and in the raw image file.
                Assert.Equal(0, w.WriteBuffer(4096, data, false, true, true).error);
                var r = w.ReadBuffer(4096, 1024);
                Assert.Equal(0, r.error);
                Assert.Equal(data, r.buffer);
                Assert.Equal(data, File.ReadAllBytes(disk).Skip(4096).Take(1024));

                // Starts 512 bytes before the end of the 262144-byte image, so the 1024-byte read
                // would run to 262656, past the end.
                var past = w.ReadBuffer((int)new FileInfo(disk).Length - 512, 1024);
                Assert.NotEqual(0, past.error);
                Assert.Null(past.buffer);
            }
            Support.ClearDisks();
        }

        [Fact]
        public void MissingDiskGivesAnErrorResult()
        {
            Support.ClearDisks();
            // No PhysicalDrive9 is created, so the read has no file behind it.
            var r = new DeviceLibrary.DiskIo.LowLevel.clsLowLevelDisk().read(9, 0, 512);
            Assert.NotEqual(0, r.error);
            Assert.Null(r.buffer);
        }
    }
}
