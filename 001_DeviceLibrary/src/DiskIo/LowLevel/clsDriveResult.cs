namespace DeviceLibrary.DiskIo.LowLevel
{
    /// <summary>
    /// Outcome of one raw read or write: the Win32 error code (0 = ok), the bytes read (null for a
    /// write) and a message.
    /// </summary>
    public class clsDriveResult
    {
        public int error;
        public byte[] buffer;
        public string message;

        public clsDriveResult(int error, byte[] buffer, string message)
        {
            this.error = error;
            this.buffer = buffer;
            this.message = message;
        }
    }
}
