namespace DeviceLibrary.FilePro
{
    /// <summary>
    /// Where one data pack of a .pro goes on the card: a byte offset and the pack's length.
    /// </summary>
    public class Pointer
    {
        public uint Offset;
        public int Length;

        public Pointer(uint offset, int length)
        {
            Offset = offset;
            Length = length;
        }
    }
}
