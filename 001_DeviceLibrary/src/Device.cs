/*
 * Holds one device's identity, version and registration data as public string fields plus the
 * isBtp flag. The constructor sets every string to empty so none start null, and IsReg starts at
 * NotReg.
 */
using System;

namespace DeviceLibrary
{
    public class Device
    {
        public string Serial;
        public string Name;
        public string FilePath;
        public String IsReg;
        public string DateReg;
        public string CodeReg;
        public string Language;
        public string Brand;
        public string PayCheck;
        public string PayCrc;
        public string PayCode;
        public string Version;
        public string SrvVersion;
        public string MacAddress;
        public bool isBtp;
        /// <summary>
        /// IsReg is compared against these three string codes, and a new Device holds NotReg.
        /// </summary>
        public const String NotReg = "0";
        public const String WaitingReg = "1";
        public const String Registered = "2";

        public Device()
        {
            Serial = "";
            Name = "";            
            Version = "";
            SrvVersion = "";
            FilePath = "";
            IsReg = NotReg;
            CodeReg = "";
            DateReg = "";
            Language = "";
            Brand = "";
            PayCheck = "";
            PayCrc = "";
            PayCode = "";
            MacAddress = "";
            isBtp = false;
        }
    }
}
