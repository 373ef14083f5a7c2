/*
 * Names the device and USB identifier strings and three write and three read buffer sizes, powers
 * of two from 2048 to 16384 and from 65536 to 1048576.
 */
namespace DeviceLibrary
{
    public class clsDefines
    {

    public const string DEVICE_BTP		= @"B-TP 1000";
    public const string USB_DEVICE_TSD	= "TPMS";
    public const int    WRITE_SAFE		= 2048;
    public const int    WRITE_STANDARD	= 8192;
    public const int    WRITE_FAST		= 16384;
    public const int    READ_SAFE		= 65536;
    public const int    READ_STANDARD	= 262144;
    public const int    READ_FAST		= 1048576;

    }
}
