/*
 * Reads and writes raw bytes on a physical drive. Each call opens a fresh kernel32 handle, seeks
 * to a byte position, does one ReadFile or WriteFile, and closes the handle in a finally block.
 * Every outcome comes back as a clsDriveResult whose error is 0 only on success. A jump-mode write
 * first reads the drive geometry through GetDriveParams, to turn a sector count from the end into
 * a byte position. It may also lock and dismount the volume before writing, and unlocks it
 * afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace DeviceLibrary.DiskIo.LowLevel
{
    /// <summary>
    /// Raw access to \\.\PhysicalDrive&lt;N&gt; through the kernel32 calls of clsFileIoControl and
    /// clsDeviceIoControl. Offsets are in bytes from the start of the disk.
    /// </summary>
    public class clsLowLevelDisk
    {
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint FILE_SHARE_READ_WRITE = 0x3;
        const uint OPEN_EXISTING = 3;
        const uint FILE_BEGIN = 0;
        const uint INVALID_SET_FILE_POINTER = 0xFFFFFFFF;
        const uint FSCTL_LOCK_VOLUME = 0x00090018;
        const uint FSCTL_UNLOCK_VOLUME = 0x0009001C;
        const uint FSCTL_DISMOUNT_VOLUME = 0x00090020;
        const uint IOCTL_DISK_GET_DRIVE_GEOMETRY = 0x00070000;
        const int ERROR_HANDLE_EOF = 38;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        static IntPtr Open(int driveIndex, bool write)
        {
            // Both share flags are passed, so the open can succeed while other handles hold the
            // drive; a read opens it read-only, a write for reading and writing.
            return clsFileIoControl.CreateFile(@"\\.\PhysicalDrive" + driveIndex, write ? GENERIC_READ | GENERIC_WRITE : GENERIC_READ,
                FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
        }

        static clsDriveResult Fail(string what, int driveIndex)
        {
            int err = Marshal.GetLastWin32Error();
            // A failing call that left no last error would give 0, which callers read as success,
            // so -1 is returned instead.
            if (err == 0) err = -1;
            return new clsDriveResult(err, null, string.Format("{0} failed on drive {1} (error {2})", what, driveIndex, err));
        }

        static bool Seek(IntPtr h, long offset)
        {
            IntPtr high = Marshal.AllocHGlobal(4);
            try
            {
                // The 64-bit offset is split: the high 32 bits go through the allocated cell, the
                // low 32 bits as the direct argument.
                Marshal.WriteInt32(high, (int)(offset >> 32));
                uint low = clsFileIoControl.SetFilePointer(h, (int)(offset & 0xFFFFFFFF), high, FILE_BEGIN);
                // A low half of 0xFFFFFFFF can be a real position, so it means failure only
                // together with a nonzero last error.
                return !(low == INVALID_SET_FILE_POINTER && Marshal.GetLastWin32Error() != 0);
            }
            finally
            {
                Marshal.FreeHGlobal(high);
            }
        }

        public clsDriveResult read(int driveIndex, int offset, int len)
        {
            IntPtr h = Open(driveIndex, false);
            if (h == new IntPtr(-1)) return Fail("Open", driveIndex);
            try
            {
                if (!Seek(h, offset)) return Fail("Seek", driveIndex);
                byte[] buffer = new byte[len];
                int read = 0;
                if (!clsFileIoControl.ReadFile(h, buffer, len, ref read, IntPtr.Zero)) return Fail("Read", driveIndex);
                // A short read, as at the end of the disk, is reported as error 38 with no buffer,
                // so callers such as Card.ReadFromMedia never copy a partial block.
                if (read < len)
                    return new clsDriveResult(ERROR_HANDLE_EOF, null, string.Format("Read past the end of drive {0}", driveIndex));
                return new clsDriveResult(0, buffer, string.Empty);
            }
            finally
            {
                CloseHandle(h);
            }
        }

        public clsDriveResult write(clsDiskDriveInfo dInfo, uint offset, byte[] buffer, bool jumpMode, bool lockVolume, bool dismountVolume)
        {
            return write(Convert.ToInt32(dInfo.Index), offset, buffer, jumpMode, lockVolume, dismountVolume);
        }

        /// <summary>
        /// In jump mode the offset is not a byte position but a signed sector count from the end
        /// of the disk: 0xFFFFFFFF (-1) is the last sector, where clsCardWriter.Reset drops the
        /// device's reset block. Otherwise it is a byte offset from the start.
        /// </summary>
        internal clsDriveResult write(int driveIndex, uint offset, byte[] buffer, bool jumpMode, bool lockVolume, bool dismountVolume)
        {
            long position = offset;
            if (jumpMode)
            {
                clsDeviceIoControl.TDriveParams dp = new clsDeviceIoControl.TDriveParams();
                // The geometry is read through its own handle, which is opened and closed before
                // the write handle is opened.
                int err = GetDriveParams(driveIndex.ToString(), ref dp);
                if (err != 0) return new clsDriveResult(err, null, "Unable to read the drive size");
                // Example: offset 0xFFFFFFFF becomes -1 as int; on a drive with a computed sector
                // count of 1,000,000 and 512-byte sectors, position is (1,000,000 - 1) * 512 =
                // 511,999,488, the first byte of the last sector.
                position = (dp.Sectors_LO + (int)offset) * dp.BytesPerSector;
            }
            IntPtr h = Open(driveIndex, true);
            if (h == new IntPtr(-1)) return Fail("Open", driveIndex);
            int ret = 0;
            bool locked = false;
            try
            {
                if (lockVolume)
                {
                    // locked records whether the lock succeeded, so the finally block unlocks only
                    // a volume that this call locked.
                    locked = clsDeviceIoControl.DeviceIoControl(h, FSCTL_LOCK_VOLUME, IntPtr.Zero, 0, IntPtr.Zero, 0, ref ret, IntPtr.Zero) != 0;
                    if (!locked) return Fail("Lock", driveIndex);
                }
                // Dismount runs after the optional lock and before the seek; if it fails, the call
                // returns with nothing written.
                if (dismountVolume && clsDeviceIoControl.DeviceIoControl(h, FSCTL_DISMOUNT_VOLUME, IntPtr.Zero, 0, IntPtr.Zero, 0, ref ret, IntPtr.Zero) == 0)
                    return Fail("Dismount", driveIndex);
                if (!Seek(h, position)) return Fail("Seek", driveIndex);
                int written = 0;
                // A WriteFile that succeeds but writes fewer bytes than the buffer also counts as
                // a failure; with no last error set, Fail reports -1.
                if (!clsFileIoControl.WriteFile(h, buffer, buffer.Length, ref written, IntPtr.Zero) || written != buffer.Length)
                    return Fail("Write", driveIndex);
                clsFileIoControl.FlushFileBuffers(h);
                return new clsDriveResult(0, null, string.Empty);
            }
            finally
            {
                if (locked) clsDeviceIoControl.DeviceIoControl(h, FSCTL_UNLOCK_VOLUME, IntPtr.Zero, 0, IntPtr.Zero, 0, ref ret, IntPtr.Zero);
                CloseHandle(h);
            }
        }

        /// <summary>
        /// Fills the geometry of the drive with that index; returns 0 when it was read, else the
        /// Win32 error code.
        /// </summary>
        internal static int GetDriveParams(string index, ref clsDeviceIoControl.TDriveParams dp)
        {
            IntPtr h = Open(Convert.ToInt32(index), false);
            // Math.Max keeps the result nonzero even when no last error was set, because callers
            // such as write read 0 as success.
            if (h == new IntPtr(-1)) return Math.Max(1, Marshal.GetLastWin32Error());
            try
            {
                clsDeviceIoControl.TDISK_GEOMETRY g = new clsDeviceIoControl.TDISK_GEOMETRY();
                int ret = 0;
                if (clsDeviceIoControl.DeviceIoControl(h, IOCTL_DISK_GET_DRIVE_GEOMETRY, IntPtr.Zero, 0, g, Marshal.SizeOf(g), ref ret, IntPtr.Zero) == 0)
                    return Math.Max(1, Marshal.GetLastWin32Error());
                dp.Cylinders = g.Cylinders;
                dp.TracksPerCylinder = g.TracksPerCylinder;
                dp.SectorsPerTrack = g.SectorsPerTrack;
                dp.BytesPerSector = (uint)g.BytesPerSector;
                // The sector count is cylinders times tracks per cylinder times sectors per track;
                // jump mode counts back from this value.
                dp.Sectors_LO = g.Cylinders * g.TracksPerCylinder * g.SectorsPerTrack;
                return 0;
            }
            finally
            {
                CloseHandle(h);
            }
        }
    }
}
