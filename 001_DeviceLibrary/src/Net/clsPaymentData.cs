#region using
using System;
using System.IO;
#endregion

namespace DeviceLibrary.Net
{
    /// <summary>
    /// Parses one semicolon-separated server reply into status, device type, expiry, licence count
    /// and a binary payload.
    /// </summary>
    public class clsPaymentData
    {
        /// <summary>
        /// Error Status
        /// </summary>
        public int _errorStatus;

        /// <summary>
        /// Buffer container
        /// </summary>
        public byte[] _buffer;

        /// <summary>
        /// Card Device Type
        /// </summary>
        public int _cd = -1;

        /// <summary>
        /// Expiry Date
        /// </summary>
        public string _expiry = String.Empty;

        /// <summary>
        /// Number of Licences
        /// </summary>
        public string _licences = String.Empty;

        #region cTors

        /// <summary>
        /// Default Cosntructor
        /// </summary>
        public clsPaymentData() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public clsPaymentData(string data)
        {
            // Example: "0;1;2025-01;5;QUJD" gives status 0, device 1, expiry "2025-01", licences
            // "5" and a three-byte payload.
            string[] tokens = data.Split(new char[]{';'});
            // At least five fields are required; with fewer, every field keeps its default, so _cd
            // stays -1.
            if (tokens.Length > 4)
            {
                // A non-numeric status or device type leaves zero, since TryParse writes zero on
                // failure and the result is ignored.
                int.TryParse(tokens[0], out this._errorStatus);
                int.TryParse(tokens[1], out this._cd);
                this._expiry = tokens[2];
                this._licences = tokens[3];
                try
                {
                    // Invalid Base64 lands in the catch and clears the buffer.
                    this._buffer = Convert.FromBase64String(tokens[4]);
                }
                catch (Exception)
                {
                    this._buffer = null;
                }
                // The copy on disk is kept only where the path can be written; a failed write
                // does not drop the licence.
                try
                {
                    File.WriteAllBytes("c:\\btp1000.bin", this._buffer);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion


    }
}
