using DeviceLibrary.DiskIo.LowLevel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceLibrary
{
    /// <summary>
    /// The TSD-100's card, read and written as a raw disk in 512-byte sectors ("media positions"):
    /// <list type="bullet">
    /// <item>sector 0, information: "TSD-INFO\n" then "Key=Value\n" lines (Serial, Name, Mac as 12
    /// hex digits, Language, Brand, PayCode and PayCrc as hex bytes), zero padded;</item>
    /// <item>sector 1, registration: "TSD-REG\n" then one "Key=Value\n" line per Anagrafica field;</item>
    /// <item>sector 2, signature: "UPDATE" at byte 0 and the firmware version ("NNN.NN") from byte 16
    /// (clsCardWriter.writeSignature);</item>
    /// <item>sectors 4 to 19, payment area: the licence data, zero padded;</item>
    /// <item>from byte 32768, firmware area: the data packs of a .pro at their pointers;</item>
    /// <item>last sector: the reset block (clsCardWriter.Reset, jump mode).</item>
    /// </list>
    /// </summary>
    public class Card
    {
        const int SECTOR = 512;
        const string INFO_TAG = "TSD-INFO\n";
        const string REG_TAG = "TSD-REG\n";
        const int REG_POSITION = 1;
        const int SIGNATURE_POSITION = 2;
        const int PAYMENT_POSITION = 4;
        const int PAYMENT_SECTORS = 16;

        public Device device = new Device();
        public int BufferReadSize = clsDefines.READ_STANDARD;
        public int BufferWriteSize = clsDefines.WRITE_STANDARD;
        public int DriveIndex = -1;
        clsLowLevelDisk _disk = new clsLowLevelDisk();

        public Card(bool isBtp)
        {
            device.isBtp = isBtp;
        }

        public string Serial { get { return device.Serial; } }
        public string Version { get { return device.Version; } }
        public string MacAddress { get { return device.MacAddress; } }
        public byte[] PaymentCode { get { return FromHex(device.PayCode); } }
        public byte[] PaymentCrc { get { return FromHex(device.PayCrc); } }

        static byte[] FromHex(string hex)
        {
            List<byte> b = new List<byte>();
            for (int i = 0; i + 1 < hex.Length; i += 2)
                b.Add(Convert.ToByte(hex.Substring(i, 2), 16));
            return b.ToArray();
        }

        /// <summary>
        /// Reads the information sector into device, and with readVersion the version from the
        /// signature sector. False when the disk can't be read or holds no card information.
        /// </summary>
        public bool ReadBinInfo(int driveIndex, bool readVersion)
        {
            DriveIndex = driveIndex;
            byte[] info = ReadFromMedia(driveIndex, SECTOR, 0, 1);
            string text = info == null ? "" : Encoding.ASCII.GetString(info).Split('\0')[0];
            if (!text.StartsWith(INFO_TAG))
                return false;
            Dictionary<string, string> values = ParseLines(text);
            device.Serial = Value(values, "Serial");
            device.Name = Value(values, "Name");
            device.MacAddress = Value(values, "Mac").Replace(":", "").ToUpper();
            device.Language = Value(values, "Language");
            device.Brand = Value(values, "Brand");
            device.PayCode = Value(values, "PayCode");
            device.PayCrc = Value(values, "PayCrc");
            // PaymentCode and PaymentCrc decode these later: a card whose hex is broken is not read.
            try
            {
                FromHex(device.PayCode);
                FromHex(device.PayCrc);
            }
            catch (FormatException)
            {
                return false;
            }
            if (readVersion)
            {
                byte[] sign = ReadFromMedia(driveIndex, SECTOR, SIGNATURE_POSITION, 1);
                if (sign != null && Encoding.ASCII.GetString(sign, 0, 6) == "UPDATE")
                    device.Version = Encoding.ASCII.GetString(sign, 16, SECTOR - 16).Split('\0')[0];
            }
            return true;
        }

        static Dictionary<string, string> ParseLines(string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return values;
        }

        static string Value(Dictionary<string, string> values, string key)
        {
            string v;
            return values.TryGetValue(key, out v) ? v : "";
        }

        /// <summary>
        /// Writes the first len bytes of data from sector position on, in chunks of
        /// BufferWriteSize; returns the count of bytes written.
        /// </summary>
        public int WriteOnMedia(byte[] data, int len, int position)
        {
            int done = 0;
            while (done < len)
            {
                byte[] chunk = data.Skip(done).Take(Math.Min(BufferWriteSize, len - done)).ToArray();
                if (_disk.write(DriveIndex, (uint)(position * SECTOR + done), chunk, false, false, false).error != 0)
                    break;
                done += chunk.Length;
            }
            return done;
        }

        /// <summary>
        /// Reads count blocks of len bytes from sector position on, in chunks of BufferReadSize;
        /// null when the read fails.
        /// </summary>
        public byte[] ReadFromMedia(int driveIndex, int len, int position, int count)
        {
            byte[] data = new byte[len * count];
            for (int done = 0; done < data.Length; done += BufferReadSize)
            {
                clsDriveResult r = _disk.read(driveIndex, position * SECTOR + done, Math.Min(BufferReadSize, data.Length - done));
                if (r.error != 0)
                    return null;
                Array.Copy(r.buffer, 0, data, done, r.buffer.Length);
            }
            return data;
        }

        /// <summary>
        /// Writes the licence data into the payment area; false when it does not fit or the write
        /// fails.
        /// </summary>
        public bool WritePayment(byte[] buffer)
        {
            if (buffer.Length > PAYMENT_SECTORS * SECTOR)
                return false;
            byte[] area = new byte[PAYMENT_SECTORS * SECTOR];
            Array.Copy(buffer, area, buffer.Length);
            return WriteOnMedia(area, area.Length, PAYMENT_POSITION) == area.Length;
        }

        /// <summary>
        /// Writes the registration (garage) data into the registration sector, cut to its size.
        /// </summary>
        public bool UnlockDevice(Anagrafica anagrafica)
        {
            StringBuilder sb = new StringBuilder(REG_TAG);
            foreach (var p in typeof(Anagrafica).GetProperties())
                sb.Append(p.Name + "=" + p.GetValue(anagrafica, null) + "\n");
            byte[] block = new byte[SECTOR];
            byte[] text = Encoding.UTF8.GetBytes(sb.ToString());
            Array.Copy(text, block, Math.Min(text.Length, SECTOR));
            return WriteOnMedia(block, SECTOR, REG_POSITION) == SECTOR;
        }
    }
}
