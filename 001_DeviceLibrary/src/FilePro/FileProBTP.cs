/*
 * Loads a firmware package file, checks it, and writes its data packs onto a card. Load first has
 * VerifyCrc16 check the trailing CRC line. It then parses the header lines up to DATA, collecting
 * PACK lines into pointers in file order, and slices the remaining bytes into one DataPack per
 * pointer. Its fields are replaced only after every check passes. writeBTP_PRO writes each pack at
 * its card offset, then reads everything back to compare, raising status and progress events as it
 * goes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceLibrary.FilePro
{
    /// <summary>
    /// A firmware package (.pro) for the TSD-100. The file is an ASCII header, the data packs, and
    /// a CRC line:
    /// <code>
    /// TSDPRO\n
    /// DEVICE=B-TP 1000\n
    /// VERSION=002.05\n            (six characters, NNN.NN)
    /// LANGUAGE=EN\n
    /// PATH=SX1000-02-XX\n
    /// PACK=32768,1024\n           (one line per data pack: card byte offset, length)
    /// DATA\n
    /// the data packs' bytes, one after another in PACK order
    /// CRC16=1A2B\n                (CRC-16/CCITT-FALSE of every byte before "CRC16=")
    /// </code>
    /// </summary>
    public class FileProBTP : iFileProInterface
    {
        const string SIGNATURE = "TSDPRO";
        const string CRC_TAG = "CRC16=";
        /// <summary>
        /// Length of the closing line: "CRC16=" (6) plus four hex digits plus the newline, 6 + 4 +
        /// 1 = 11.
        /// </summary>
        const int CRC_LINE = 11;

        public event WriteProcessStatusHandler OnStatusChanged;
        public event WriteProgressHandler OnProgressChanged;

        public bool _readOk;

        public string _filePROPath { get; set; }
        public string _signature { get; set; }
        public string _device { get; set; }
        public string _version { get; set; }
        public string _language { get; set; }
        public string _path { get; set; }
        public string _scrc16 { get; set; }
        public byte[] _bufferToWrite { get; set; }
        public int _crc16 { get; set; }
        public List<Pointer> _pointers { get; set; }
        public List<DataPack> _dataPacks { get; set; }
        public bool isProNeeded { get; set; }

        public string Path { get { return _path; } set { _path = value; } }
        public string Signature { get { return _signature; } set { _signature = value; } }
        public string Device { get { return _device; } set { _device = value; } }
        public string Version { get { return _version; } set { _version = value; } }
        public string Language { get { return _language; } set { _language = value; } }
        public List<Pointer> Pointers { get { return _pointers; } set { _pointers = value; } }

        public FileProBTP()
        {
            _pointers = new List<Pointer>();
            _dataPacks = new List<DataPack>();
        }

        private void ReportStatus(CardWriteStatus status)
        {
            if (OnStatusChanged != null)
                OnStatusChanged(status);
        }

        private void ReportProgress(int perc)
        {
            if (OnProgressChanged != null)
                OnProgressChanged(perc);
        }

        /// <summary>
        /// CRC-16/CCITT-FALSE: polynomial 0x1021, start value 0xFFFF.
        /// </summary>
        public static int Crc16(byte[] data, int len)
        {
            // With len 0 no byte is processed, and the start value 0xFFFF is returned.
            int crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                // Each byte is XORed into the high half, then shifted eight times, XORing in
                // 0x1021 whenever the bit shifted out was set; the mask keeps crc within 16 bits.
                crc ^= data[i] << 8;
                for (int b = 0; b < 8; b++)
                    crc = ((crc & 0x8000) != 0) ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return crc;
        }

        public bool VerifyCrc16(string fileName)
        {
            try
            {
                byte[] data = File.ReadAllBytes(fileName);
                if (data.Length < CRC_LINE) return false;
                // Example: for a 1000-byte file the CRC line is bytes 989 to 999, and the CRC
                // covers bytes 0 to 988.
                string line = Encoding.ASCII.GetString(data, data.Length - CRC_LINE, CRC_LINE);
                if (!line.StartsWith(CRC_TAG) || !line.EndsWith("\n")) return false;
                _scrc16 = line.Substring(CRC_TAG.Length, 4);
                // An unreadable file or bad hex throws, and the catch below turns either into
                // false.
                _crc16 = Convert.ToInt32(_scrc16, 16);
                return _crc16 == Crc16(data, data.Length - CRC_LINE);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void ExecuteLoad(string path)
        {
            ReportStatus(CardWriteStatus.Reading);
            _readOk = Load(path);
            ReportStatus(_readOk ? CardWriteStatus.ReadOk : CardWriteStatus.ReadError);
        }

        /// <summary>
        /// A file that fails to load leaves the package loaded before as it was.
        /// </summary>
        public bool Load(string fileName)
        {
            if (!VerifyCrc16(fileName))
                return false;
            try
            {
                byte[] data = File.ReadAllBytes(fileName);
                int pos = 0;
                Dictionary<string, string> header = new Dictionary<string, string>();
                List<Pointer> pointers = new List<Pointer>();
                string line = ReadLine(data, ref pos);
                // The first line must be exactly TSDPRO; a trailing carriage return would stay in
                // the line and fail this test.
                if (line != SIGNATURE) return false;
                while ((line = ReadLine(data, ref pos)) != "DATA")
                {
                    // ReadLine gives null when no newline remains, so a header without a DATA line
                    // fails here. A line with no key before '=' fails too.
                    int eq = line == null ? -1 : line.IndexOf('=');
                    if (eq <= 0) return false;
                    string key = line.Substring(0, eq), value = line.Substring(eq + 1);
                    if (key == "PACK")
                    {
                        string[] p = value.Split(',');
                        // Pointers keep PACK order, which is also the order of the packs' bytes in
                        // the data section; a malformed PACK value throws, and Load returns false.
                        pointers.Add(new Pointer(uint.Parse(p[0]), int.Parse(p[1])));
                    }
                    else
                        header[key] = value;
                }
                // The data section runs from after the DATA line up to the CRC line. Example: PACK
                // lengths 1024 and 512 require exactly 1536 bytes there, and any other count
                // rejects the file.
                int dataLen = data.Length - CRC_LINE - pos;
                if (pointers.Sum(p => (long)p.Length) != dataLen) return false;
                byte[] buffer = data.Skip(pos).Take(dataLen).ToArray();
                List<DataPack> packs = new List<DataPack>();
                int at = 0;
                foreach (Pointer p in pointers)
                {
                    packs.Add(new DataPack(p, buffer.Skip(at).Take(p.Length).ToArray()));
                    at += p.Length;
                }
                _filePROPath = fileName;
                _bufferToWrite = buffer;
                _dataPacks = packs;
                _pointers = pointers;
                _signature = SIGNATURE;
                header.TryGetValue("DEVICE", out string device);
                header.TryGetValue("LANGUAGE", out string language);
                header.TryGetValue("PATH", out string path);
                header.TryGetValue("VERSION", out string version);
                // Header keys that are absent become empty strings rather than null.
                _device = device ?? "";
                _language = language ?? "";
                _path = path ?? "";
                _version = version ?? "";
                isProNeeded = _dataPacks.Count > 0;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static string ReadLine(byte[] data, ref int pos)
        {
            // Returns the ASCII text up to, but not including, the next newline and moves pos past
            // it; returns null when no newline is left.
            int end = Array.IndexOf(data, (byte)'\n', pos);
            if (end < 0) return null;
            string line = Encoding.ASCII.GetString(data, pos, end - pos);
            pos = end + 1;
            return line;
        }

        /// <summary>
        /// Writes every data pack at its pointer in chunks of write_speed bytes, then reads it back
        /// in chunks of read_speed bytes and compares. False on any failed write or mismatch.
        /// </summary>
        public bool writeBTP_PRO(Card card, clsDiskWrapper dW, int write_speed, int read_speed)
        {
            // Every byte is counted twice, once when written and once when verified, so progress
            // reaches 100 only after verification. Example: one 1024-byte pack with 512-byte
            // chunks reports 25 and 50 while writing. With no packs both loops are skipped, so a
            // total of 0 is never divided by.
            long total = 2 * _dataPacks.Sum(p => (long)p.Data.Length), done = 0;
            ReportStatus(CardWriteStatus.WritePro);
            ReportProgress(0);
            foreach (DataPack pack in _dataPacks)
            {
                // write_speed must be above zero, or i never advances; the last chunk of a pack
                // may be shorter than the others.
                for (int i = 0; i < pack.Data.Length; i += write_speed)
                {
                    byte[] chunk = pack.Data.Skip(i).Take(write_speed).ToArray();
                    // A chunk's card offset is the pack's pointer offset plus the chunk's index
                    // within the pack.
                    if (dW.WriteBuffer(pack.Pointer.Offset + (uint)i, chunk, false, true, true).error != 0)
                    {
                        ReportStatus(CardWriteStatus.WriteError);
                        return false;
                    }
                    done += chunk.Length;
                    ReportProgress((int)(100 * done / total));
                }
            }
            ReportStatus(CardWriteStatus.Reading);
            foreach (DataPack pack in _dataPacks)
            {
                for (int i = 0; i < pack.Data.Length; i += read_speed)
                {
                    int len = Math.Min(read_speed, pack.Data.Length - i);
                    var r = dW.ReadBuffer((int)pack.Pointer.Offset + i, len);
                    // A failed read or any differing byte stops verification with WriteError and
                    // false; packs already written stay on the card.
                    if (r.error != 0 || !r.buffer.SequenceEqual(pack.Data.Skip(i).Take(len)))
                    {
                        ReportStatus(CardWriteStatus.WriteError);
                        return false;
                    }
                    done += len;
                    ReportProgress((int)(100 * done / total));
                }
            }
            ReportProgress(100);
            ReportStatus(CardWriteStatus.ReadOk);
            return true;
        }
    }
}
