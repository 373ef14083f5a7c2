/*
 * Writes a prepared update onto a card in a fixed order. Callers first hand over the optional
 * FileProBTP package, the payment bytes and the Anagrafica through the setters. Then Execute,
 * given the drive and the write and read buffer sizes, runs ExecuteWrite on the calling thread.
 * That method reads the card's info, writes the Anagrafica, the payment, the package and a
 * signature block, and finally Reset writes a fixed block. Each stage is announced through
 * OnWriteStatusChange, which also sets isBusy.
 */
using DeviceLibrary.FilePro;
using System;
using System.Linq;
using System.Text;
using System.Threading;

namespace DeviceLibrary
{
    public class clsCardWriter
    {
        FileProBTP _filePro = null;
        byte[] _payment = null;
        Anagrafica _anagrafica = null;
        clsDiskDriveInfo _dInfo;
        public CardWriteStatus status = CardWriteStatus.idle;
        public bool isBusy = false;
        public Thread th;
        public int progress;
        int write_speed;
        int read_speed;

        public event WriteProcessStatusHandler OnWriteStatusChange;
        public event WriteProgressHandler OnWriteProgressChange;

        private void ReportProgress(int perc)
        {
            if (OnWriteProgressChange != null)
                OnWriteProgressChange(perc);
        }
        /// <summary>
        /// isBusy is set before the event, so a handler that reads it already sees the new value.
        /// </summary>
        private void ReportStatus(CardWriteStatus status, bool busy)
        {
            isBusy = busy;
            if (OnWriteStatusChange != null)
                OnWriteStatusChange(status);
        }

        public void setFilePro(FileProBTP filePRo)
        {
            // The package set before is let go, so each package's events arrive once.
            if (_filePro != null)
            {
                _filePro.OnStatusChanged -= _filePro_OnStatusChanged;
                _filePro.OnProgressChanged -= _filePro_OnProgressChanged;
            }
            _filePro = filePRo;
            if (_filePro != null)
            {
                _filePro.OnStatusChanged += new WriteProcessStatusHandler(_filePro_OnStatusChanged);
                _filePro.OnProgressChanged += new WriteProgressHandler(_filePro_OnProgressChanged);
            }
        }

        /// <summary>
        /// Keeps the latest percentage in progress, so callers can poll it as well as listen.
        /// </summary>
        void _filePro_OnProgressChanged(int perc)
        {
            progress = perc;
            ReportProgress(perc);
        }

        void _filePro_OnStatusChanged(CardWriteStatus status)
        {
        }

        /// <summary>
        /// A null buffer clears the payment; otherwise the array itself is stored, not copied, so
        /// changes made to it before Execute are what gets written.
        /// </summary>
        public void setPayment(byte[] buffer)
        {
            _payment = null;
            if (buffer != null)
                _payment = buffer;
        }

        public void setAnagrafica(Anagrafica anagrafica)
        {
            _anagrafica = anagrafica;
        }




        /// <summary>
        /// Remembers the drive and, for an index above 0, waits two seconds and then writes one
        /// 512-byte block. That block starts with the fixed bytes below, is zero elsewhere, and
        /// goes to offset 0xFFFFFFFF in jump mode without locking or dismounting. An Index of 0
        /// writes nothing.
        /// </summary>
        private void Reset(clsDiskDriveInfo dInfo)
        {
            //reset dev
            this._dInfo = dInfo;
            if (Convert.ToInt32(dInfo.Index) > 0)
            {
                clsDiskWrapper dW = new clsDiskWrapper(dInfo);
                byte[] buffer = new byte[512];
                byte[] reinitSignature = { 0x00, 0x09, 0x02, 0x33, 0xB6, 0x12, 0x00, 0x00, 0x00, 0x12, 0x03 };

                System.Threading.Thread.Sleep(2000);
                Array.Copy(reinitSignature, buffer, reinitSignature.Length);
                dW.WriteBuffer(0xFFFFFFFF, buffer, true, false, false);
            }
        }


        /// <summary>
        /// Returns false and reports idle, not busy, when neither a package nor a payment is set,
        /// so an Anagrafica alone never starts a write.
        /// </summary>
        public bool Execute(clsDiskDriveInfo dInfo, int write_speed, int read_speed)
        {

            this.isBusy = true;
            this.write_speed = write_speed;
            this.read_speed = read_speed;
            if (((_filePro == null) && (_payment == null)))
            {
                ReportStatus(CardWriteStatus.idle, false);
                return false;
            }
            else
            {
                this._dInfo = dInfo;
                return ExecuteWrite();
            }
        }

        private void _filePro_OnProgressChanged1(int perc)
        {
            ReportProgress(perc);
        }

        /// <summary>
        /// Builds a 512-byte block with ASCII "UPDATE" at byte 0 and the version at byte 16, writes
        /// it and reads one block back. It succeeds only when all 512 bytes are reported written,
        /// and a version over 496 characters makes Array.Copy throw.
        /// </summary>
        public bool writeSignature(string version, Card card, clsDiskWrapper dW)
        {
            int res = 0;
            byte[] data = new byte[512];
            string s = "UPDATE";
            System.Array.Copy(Encoding.ASCII.GetBytes(s), 0, data, 0, s.Length);
            System.Array.Copy(Encoding.ASCII.GetBytes(version), 0, data, 16, version.Length);
            res = card.WriteOnMedia(data, data.Length, 2);
            card.ReadFromMedia (card.DriveIndex, 512, 0, 1 );

            return (res == data.Length) && (res > 0);
        }


        private bool ExecuteWrite()
        {
            bool b = false;
            // Without a drive it returns false and reports no status.
            if (_dInfo != null)
            {
                clsDiskWrapper dW = new clsDiskWrapper(_dInfo);
                Card card = new Card(true);
                card.BufferReadSize = this.read_speed;
                card.BufferWriteSize = this.write_speed;
                if (card.ReadBinInfo(dW._driveIndex, true))
                {

                    // The card's own version goes into the signature unless a package is written,
                    // in which case the package's version replaces it.
                    string version = card.Version;
                    //scrive ana
                    if (_anagrafica != null)
                    {
                        ReportStatus(CardWriteStatus.WriteAna, true);
                        card.UnlockDevice(_anagrafica);
                    }
                    //scrive payments
                    if (_payment != null)
                    {
                        // A payment of 500 bytes or fewer is skipped without error: 500 bytes are
                        // passed over, 501 are written.
                        if (_payment.Length > 500)
                        {
                            ReportStatus(CardWriteStatus.WritePayment, true);
                            if (!card.WritePayment(_payment))
                            {
                                ReportStatus(CardWriteStatus.WriteError, false);
                                return false;
                            }
                        }
                    }

                    //scrive pro
                    if (Convert.ToInt32(_dInfo.Index) > 0)
                    {
                        if (_filePro != null)
                        {
                            ReportStatus(CardWriteStatus.WritePro, true);
                            if (!_filePro.writeBTP_PRO(card, dW, write_speed, read_speed))
                            {
                                ReportStatus(CardWriteStatus.WriteError, false);
                                return false;
                            }
                            version = _filePro.Version;
                        }
                    }

                    //scrive firma

                    if (!writeSignature(version, card, dW))
                    {
                        ReportStatus(CardWriteStatus.WriteError, false);
                        return false;
                    }


                    //abilitiam
                    Reset(_dInfo);
                    // This closing status with busy false marks the end of a successful run.
                    ReportStatus(CardWriteStatus.WritePayment, false);
                    b = true;
                }
                else
                {
                    ReportStatus(CardWriteStatus.ReadError, false);
                }
            }
            return b;
        }
    }
}
