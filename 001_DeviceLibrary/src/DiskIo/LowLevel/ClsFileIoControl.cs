/*
 * P/Invoke bindings to kernel32 file functions let managed code open a raw handle, then position,
 * read, write and flush through it; CreateFile supplies the handle that the other calls take as
 * hFile.
 */
#region using

using System;
using System.Runtime.InteropServices;

#endregion

namespace DeviceLibrary.DiskIo.LowLevel
{
    public class clsFileIoControl
    {
        #region functions

        /// <summary>
        /// SetLastError = true lets callers fetch the Win32 error via Marshal.GetLastWin32Error
        /// after a failure; the SetFilePointer overloads differ in passing the high 32 bits as a
        /// raw pointer or an out int.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr CreateFile(String Path, uint DesiredAccess, uint ShareMode, IntPtr SecurityAttributes, uint CreationDisposition, uint FlagsAndAttributes, IntPtr TemplateFile);

        //SetFilePointer
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint SetFilePointer(IntPtr hFile, int lDistanceToMove, IntPtr lpDistanceToMoveHigh, uint dwMoveMethod);

        // overload
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint SetFilePointer(IntPtr hFile, int lDistanceToMove, out int lpDistanceToMoveHigh, uint dwMoveMethod);

        //ReadFile
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ReadFile(IntPtr hFile, byte[] lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, IntPtr lpOverlapped);

        //FlushFileBuffers
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FlushFileBuffers(IntPtr hFile);

        //WriteFile
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteFile(IntPtr hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, IntPtr lpOverlapped);

        #endregion
    }
}
