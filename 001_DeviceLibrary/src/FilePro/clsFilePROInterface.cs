#region using
using System;
using System.Collections.Generic;
#endregion

namespace DeviceLibrary.FilePro
{
    /// <summary>
    /// Write Status enum
    /// </summary>
    public enum CardWriteStatus
    {
        /// <summary>
        /// Stages of a card read or write, reported through WriteProcessStatusHandler.
        /// </summary>
        idle=0,   // Idle
        WriteAna, // Writing .ana
        WritePayment,   // Writing Payment
        WritePro, // Writing Pro
        WriteReset, // Writing a reset confirm packet
        WriteError,
        Reading,   // Card is being read
        ReadError,
        /// <summary>
        /// Set when a card holds a transport file but neither FilePRO.ana nor FilePRO.pro.
        /// </summary>
        ReadNoFile,   // Found a transport file but no FilePRO.ana/pro
        ReadOk

    }

    /// <summary>
    /// File PRO Interface
    /// </summary>
    internal interface iFileProInterface
    {
        #region fields

        string _filePROPath { get; set; }

        string _signature { get; set; }

        string _device { get; set; }

        string _version { get; set; }

        string _language { get; set; }

        string _path { get; set; }

        /// <summary>
        /// Text form of the CRC-16 that _crc16 holds as a number.
        /// </summary>
        string _scrc16 { get; set;}

        byte[] _bufferToWrite { get; set; }

        int _crc16 { get; set; }

        List<Pointer> _pointers { get; set; }

        List<DataPack> _dataPacks { get; set; }


        /// <summary>
        /// Tells whether a .pro file must be written in addition to the .ana file.
        /// </summary>
        bool isProNeeded { get; set; }
        #endregion

        #region properties

        string Path { get; set; }


        string Signature { get; set; }

        string Device { get; set; }

        string Version { get; set; }

        string Language { get; set; }

        List<Pointer> Pointers { get; set; }

        #endregion

        #region functions

        /// <summary>
        /// Returns false instead of throwing when the file cannot be loaded.
        /// </summary>
        bool Load(string fileName);

        /// <summary>
        /// Checks the file contents against its stored CRC-16.
        /// </summary>
        bool VerifyCrc16(string fileName);

        #endregion
    }

    /// <summary>
    /// Write progress delegate
    /// </summary>
    /// <param name="perc"></param>
    public delegate void WriteProgressHandler(int perc);

    /// <summary>
    /// Write File PROCESS status
    /// </summary>
    public delegate void WriteProcessStatusHandler(CardWriteStatus status);
}
