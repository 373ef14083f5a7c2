namespace DeviceLibrary.FilePro
{
    /// <summary>
    /// The bytes of one data pack of a .pro, written at its Pointer.
    /// </summary>
    public class DataPack
    {
        public Pointer Pointer;
        public byte[] Data;

        public DataPack(Pointer pointer, byte[] data)
        {
            Pointer = pointer;
            Data = data;
        }
    }
}
