/*
 * Declares the native Windows calls and data layouts used to send control codes to an open disk or
 * volume handle, such as reading drive geometry or locking media removal. The DeviceIoControl
 * overloads differ only in which managed type is marshalled as the input or output buffer, so a
 * caller picks the one that matches its control code.
 */
namespace DeviceLibrary.DiskIo.LowLevel
{
    using System;
    using System.Runtime.InteropServices;

    internal class clsDeviceIoControl
    {
        /// <summary>
        /// Sequential layout keeps the fields in their declared order. Because this is a class, it
        /// is passed to native code as a pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class PREVENT_MEDIA_REMOVAL
        {
            /// <summary>
            /// Nonzero blocks media removal and zero allows it again.
            /// </summary>
            public byte PreventMediaRemoval;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class TDISK_GEOMETRY
        {
            /// <summary>
            /// Capacity is the product of the four counts; for example, 1024 × 255 × 63 × 512 gives
            /// 8,422,686,720 bytes.
            /// </summary>
            public long Cylinders;
            public int MediaType;
            public int TracksPerCylinder;
            public int SectorsPerTrack;
            public int BytesPerSector;
        }

        public struct EXT_STRUCT
        {
            public byte drv;
            public long LBA;
            public byte blocks;
            public TDriveParams buf;
            public byte verify;
        }

        public struct Overlapped
        {
            public IntPtr intrnal;
            public IntPtr internalHigh;
            public int offset;
            public int offsetHigh;
            public IntPtr hEvent;
        }

        public struct SecurityAttrib
        {
            public long nLength;
            public long lpSecurityDescriptor;
            public long bInheritHandle;
        }

        public struct TDriveParams
        {
            public uint BufferSize;
            public uint InfoFlags;
            public long Cylinders;
            public long TracksPerCylinder;
            public long SectorsPerTrack;
            public long Sectors_LO;
            public long Sectors_HI;
            public uint BytesPerSector;
            public IntPtr EDDparams;
        }

        /// <summary>
        /// A nonzero return means success. On failure, Marshal.GetLastWin32Error returns the error
        /// code, and BytesReturned receives the number of bytes written to the output buffer.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint="DeviceIoControl", SetLastError=true)]
        public static extern int DeviceIoControl(IntPtr HandleDevice, uint IoControlCode, [In] IntPtr InBuffer, int InBufferSize, IntPtr OutBuffer, int OutBufferSize, ref int BytesReturned, IntPtr Overlapped);
        /// <summary>
        /// The caller sets OutBufferSize to the marshalled size of TDISK_GEOMETRY, for example with
        /// Marshal.SizeOf.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint="DeviceIoControl", SetLastError=true)]
        public static extern int DeviceIoControl(IntPtr HandleDevice, uint IoControlCode, [In] IntPtr InBuffer, int InBufferSize, TDISK_GEOMETRY OutBuffer, int OutBufferSize, ref int BytesReturned, IntPtr Overlapped);
        [DllImport("kernel32.dll", EntryPoint="DeviceIoControl", SetLastError=true)]
        public static extern int DeviceIoControl(IntPtr HandleDevice, uint IoControlCode, [In] PREVENT_MEDIA_REMOVAL InBuffer, int InBufferSize, IntPtr OutBuffer, int OutBufferSize, ref int BytesReturned, IntPtr Overlapped);
        [DllImport("kernel32.dll", EntryPoint="DeviceIoControl", SetLastError=true)]
        public static extern int DeviceIoControl(IntPtr HandleDevice, uint IoControlCode, [In] EXT_STRUCT InBuffer, int InBufferSize, IntPtr OutBuffer, int OutBufferSize, ref int BytesReturned, IntPtr Overlapped);
        [DllImport("kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern bool DeleteVolumeMountPoint(string mountPoint);
    }
}
