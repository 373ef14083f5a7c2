/*
 * Drives a background worker that, in a fixed order, checks for an application update, loads the
 * local programming file, asks the server for a newer one, reads the attached device, checks its
 * licence online and finally programs the device. Each step is gated by a boolean flag: the worker
 * loops forever, runs the first step whose flag is set, clears it and goes round again, sleeping
 * 100 ms when nothing is pending. Restart, SetDrive and RestartToProgram only set flags or restart
 * the thread, while the helper objects report back through events that update _status and
 * _progress.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using ClassGetText;
using DeviceLibrary;
using DeviceLibrary.FilePro;
using DeviceLibrary.Net;

namespace WinBTP.Autoupdate
{
    internal class clsWebHandler
    {
        #region enum
        public enum checkStatus
        {
            Idle = 0,
            SoftwareCheck,
            LocalProCheck,
            ServerProCheck,
            PaymentCheck,
            Programming
        }
        #endregion

        #region Properties
        public clsPaymentData _payment
        {
            get { return _wk_paymentHandler._payment; }
        }

        /// <summary>
        /// Returns "-" with no card; otherwise the card version, prefixed by the upper-cased
        /// g._("Updated") text and " - " when it equals the download handler's version, e.g. a
        /// matching 1.02 gives that text, " - ", then 1.02, and a mismatch gives just 1.02.
        /// </summary>
        public string _version
        {
            get
            {
                string o = "-";
                if (_curCard != null)
                {
                    o = string.Empty;
                    if (_curCard.Version == _wk_downloadHandler._version)
                        o = g._("Updated").ToUpper();
                    if (o != string.Empty)
                        o += " - ";
                    o += _curCard.Version ?? "";
                }
                return o;
            }
        }
        #endregion

        #region Events
        public event VoidChangeHandler OnStatusChange;

        /// <summary>
        /// Sets _status before raising the event so handlers read the new value.
        /// </summary>
        private void ReportStatus(checkStatus status)
        {
            _status = status;
            if (OnStatusChange != null)
                OnStatusChange();
        }

        public event VoidChangeHandler OnProgressChange;

        /// <summary>
        /// Download progress and write progress share this one field and event.
        /// </summary>
        private void ReportProgress(int progress)
        {
            _progress = progress;
            if (OnProgressChange != null)
                OnProgressChange();
        }
        #endregion

        private delegate void AppError(string txt);
        private delegate void AppPaymentAvailableHandler();
        private delegate void AppActivationEnableHandler();


        #region Private Variables
        private clsPaymentDownloader _wk_paymentHandler = new clsPaymentDownloader();
        private clsUpdaterHanlder _wk_appUpdateHandler = new clsUpdaterHanlder(); 
        private clsFileDownloader _wk_downloadHandler = new clsFileDownloader();
        private clsCardWriter _wk_proWriterHandler = new clsCardWriter();
        private FileProBTP _wk_proReaderHandler = new FileProBTP();

        /// <summary>
        /// _basePath is static, so its initializer runs before these instance initializers even
        /// though it is declared below them.
        /// </summary>
        private string _TempPath = _basePath + "Temp";
        private string _FirmwarePath = _basePath + "Firmware";
        private string _FileProPath = _basePath + "Firmware\\SX1000-02-XX.pro";
        private static string _basePath = clsDefs.AppFilePath;

        private Thread _runner = null;

        private string _formText = string.Empty;
        private string _applicationUrl = string.Empty;

        public checkStatus _status = checkStatus.Idle;
        public int _progress = 0;

        private DeviceLibrary.clsDiskDriveInfo _dInfo = null;

        private FileProBTP _FileProLocal = null;

        private bool _running = false;
        /// <summary>
        /// The first run checks the app, the local file and the server file; drive and licence wait
        /// until SetDrive or Restart sets their flags.
        /// </summary>
        private bool _check_local_pro = true;
        private bool _check_server_app = true;
        private bool _check_server_pro = true;
        private bool _check_licence = false;
        private bool _check_drive = false;
        private bool _execute_program = false;
        private bool isDownloading = false;
        public Card _curCard = null;
        #endregion

        #region Inizializzazione
        public clsWebHandler(string formText, string applicationUrl)
        {
            _formText = formText;
            _applicationUrl = applicationUrl;

            CheckFolders();

            _wk_downloadHandler.Setup(clsDefs.UrlDownload + clsDefs.BtpSoftware, "SX1000-02-XX", "zip", _TempPath, _FirmwarePath);
            
            _wk_downloadHandler.OnStatusChange += _downloader_OnStatusChange;
            _wk_downloadHandler.DownloadProgressEvent += _downloader_DownloadProgressEvent;
            _wk_downloadHandler.DownloadCompleteEvent += _downloader_DownloadCompleteEvent;

            _wk_paymentHandler.OnDataCompleteEvent += _paymentHandler_OnDataCompleteEvent;
            _wk_paymentHandler.OnStatusChange += _paymentHandler_OnStatusChange;

            _wk_appUpdateHandler.OnStatusChange += _appUpdate_OnStatusChange;

            _wk_proReaderHandler.OnProgressChanged += _proHandler_OnProgressChanged;
            _wk_proReaderHandler.OnStatusChanged += _proHandler_OnStatusChanged;

            _wk_proWriterHandler.OnWriteProgressChange += _writerHandler_OnWriteProgressChange;
            _wk_proWriterHandler.OnWriteStatusChange += _writerHandler_OnWriteStatusChange;
        }

        void _proHandler_OnStatusChanged(CardWriteStatus status)
        {
            
        }

        void _proHandler_OnProgressChanged(int perc)
        {
            
        }

        /// <summary>
        /// A failure creating any folder closes the application, since the later steps depend on
        /// these paths.
        /// </summary>
        private void CheckFolders()
        {
            try
            {
                if (!Directory.Exists(_basePath))
                    Directory.CreateDirectory(_basePath);
                if (!Directory.Exists(_FirmwarePath))
                    Directory.CreateDirectory(_FirmwarePath);
                if (!Directory.Exists(_TempPath))
                    Directory.CreateDirectory(_TempPath);
            }
            catch (Exception)
            {
                Application.Exit();
            }
        }
        #endregion

        #region Programmazione
        private void programBtp1000()
        {
            if (_curCard != null)
            {
                // The file set next may itself be null when no local file was read.
                _wk_proWriterHandler.setFilePro(null);
                _wk_proWriterHandler.setFilePro(_FileProLocal);
                _wk_proWriterHandler.setAnagrafica(null);
                // The payment buffer is handed over once and then cleared, so a later programming
                // run without a new licence check writes no payment data.
                if (_wk_paymentHandler._payment._buffer != null)
                {
                    _wk_proWriterHandler.setPayment(_wk_paymentHandler._payment._buffer);
                    _wk_paymentHandler._payment._buffer = null;
                }
                // A false result only shows a message; the caller still clears its programming
                // flag.
                if (!_wk_proWriterHandler.Execute(_dInfo, clsDefs.WRITE_SPEED, clsDefs.READ_SPEED))
                {
                    clsMessageHandler.ShowMessage(g._("Error during device programming"), Buttons.cmd_ok);
                }
            }
            else
            {
                clsMessageHandler.ShowMessage(g._("TSD-100 not detected"), Buttons.cmd_ok);
            }
        }
        #endregion

        #region Lettura PRO locale
        void checkLocalPro()
        {
            // Loads into the single shared reader; callers check _readOk afterwards to know
            // whether it succeeded.
            _wk_proReaderHandler.ExecuteLoad(_FileProPath);
        }

        #endregion

        #region Lettura
        private void readDrive()
        {
            // Cleared here and set again only on a successful read, though the drive step in
            // Execute sets it again after this returns.
            _check_licence = false;
            if (_dInfo != null)
            {
                // Drives with index 0 or below are never read, leaving _curCard as it was.
                if (Convert.ToInt32(_dInfo.Index) > 0)
                {
                    clsDiskWrapper wrapper = new clsDiskWrapper(_dInfo);
                    Card card = new Card(true);
                    // Cleared before reading so a failed read leaves no card, which keeps the
                    // licence and programming steps from running.
                    _curCard = null;
                    if (card.ReadBinInfo(wrapper._driveIndex, true))
                    {
                        Console.WriteLine(card.device.Serial);
                        _curCard = card;
                        _check_licence = true;
                    }
                }
            }
        }
        #endregion

        #region Public Methods
        public void RestartToProgram()
        {
            Restart();
            // Set after restarting, but acted on only in the idle branch once every other pending
            // check has finished.
            _execute_program = true;
        }

        public void SetDrive(clsDiskDriveInfo dInfo)
        {
            // The current card is dropped when the drive goes away or a different index is chosen;
            // the same index keeps it until the next read.
            if (dInfo == null || (dInfo != null && _dInfo != null && dInfo.Index != _dInfo.Index))
                _curCard = null;
            _dInfo = dInfo;
            _check_drive = true;
        }

        public void Restart()
        {
            // Every check flag is set so the new worker runs the whole sequence again.
            _check_drive = true;
            _check_licence = true;
            _check_local_pro = true;
            _check_server_app = true;
            _check_server_pro = true;
            if (_runner != null)
            {
                // The helpers are stopped before the old worker is aborted, and any exception from
                // Abort is swallowed.
                _wk_appUpdateHandler.Exit();
                _wk_downloadHandler.Exit();
                _wk_paymentHandler.Exit();
                try
                {
                    _runner.Abort();
                }
                catch
                {
                }
            }

            ThreadStart starter = new ThreadStart(Execute);
            _runner = new Thread(starter);
            // A background thread, so the endless loop does not keep the process alive at exit.
            _runner.IsBackground = true;
            _runner.Start();
        }

        void checkForPayments(bool modePay)
        {
        }
        #endregion

        #region Eventi
        private void _downloader_DownloadCompleteEvent(EventArgs e)
        {
            // This reloads the reader object, and holds it in _FileProLocal once it is read, also on a
            // first run with no local file. A later programming run therefore uses the freshly
            // downloaded file.
            checkLocalPro();
            if (_wk_proReaderHandler._readOk)
                _FileProLocal = _wk_proReaderHandler;
            // The drive step waits on this flag, so clearing it here lets that step proceed.
            _check_server_pro = false;
            isDownloading = false;
            // Resets the shared progress so it does not stay at the download's final percentage.
            ReportProgress(0);
        }

        private void _downloader_DownloadProgressEvent(int perc, EventArgs e)
        {
            ReportProgress(perc);
        }

        private void _downloader_OnStatusChange(DowloadStatus status)
        {
            
        }

        private void _paymentHandler_OnStatusChange(DowloadStatus status)
        {
            
        }

        private void _paymentHandler_OnDataCompleteEvent(EventArgs e)
        {
            
        }

        private void _writerHandler_OnWriteStatusChange(CardWriteStatus status)
        {
            
        }

        private void _writerHandler_OnWriteProgressChange(int perc)
        {
            ReportProgress(perc);
        }
        #endregion

        #region ExecuteFunctions
        private void Execute()
        {
            // Each pass runs at most one branch, so the else-if order fixes the step order: app
            // update, local file, server download, drive read, licence, then programming.
            while (true)
            {
                if (_check_server_app)
                {
                    // Runs synchronously on this worker, so nothing else proceeds until the update
                    // check returns.
                    _wk_appUpdateHandler.Execute(_formText, _applicationUrl);
                    _check_server_app = false;
                }
                else if (_check_local_pro)
                {
                    // Cleared first so a failed load leaves no local file for the server step.
                    _FileProLocal = null;
                    checkLocalPro();
                    if (_wk_proReaderHandler._readOk)
                    {
                        _FileProLocal = _wk_proReaderHandler;
                    }
                    _check_local_pro = false;
                }
                else if ((_check_server_pro) && !_check_local_pro)
                {
                    // Sends the loaded file's version, or "000.00" when none was read.
                    _wk_downloadHandler.Execute(_FileProLocal == null ? "000.00" : _FileProLocal.Version);
                    _check_server_pro = false;
                }
                else if (_check_drive && !_check_server_pro && _dInfo != null)
                {
                    readDrive();
                    _check_drive = false;
                    ReportStatus(checkStatus.Idle);
                    // Set whether or not the read found a card; the next branch still needs
                    // _curCard.
                    _check_licence = true;
                }
                else if (_check_licence && _curCard != null)
                {
                    ReportStatus(checkStatus.PaymentCheck);
                    _wk_paymentHandler.Execute(clsDefs.UrlPayment, _curCard.Serial, new byte[4], _curCard.PaymentCode, _curCard.PaymentCrc, 1, "", true);
                    // A result code of 0 leads to asking the user; on Yes the request is repeated
                    // with its last argument false and programming is queued.
                    if (_wk_paymentHandler._payment._cd == 0)
                    {
                        ReportStatus(checkStatus.PaymentCheck);
                        if (clsMessageHandler.ShowMessage(g._("Device not active do you want to activate it?"), Buttons.cmd_yesno) == DialogResult.Yes)
                        {
                            _wk_paymentHandler.Execute(clsDefs.UrlPayment, _curCard.Serial, new byte[4], _curCard.PaymentCode, _curCard.PaymentCrc, 1, "", false);
                            _execute_program = true;
                        }
                    }
                    else
                    {
                        // With a non-zero code, a payment buffer longer than 500 bytes queues
                        // programming so it is written to the device.
                        if (_wk_paymentHandler._payment._buffer != null && _wk_paymentHandler._payment._buffer.Length > 500)
                        {
                            clsMessageHandler.ShowMessage(g._("New licence available updating device"), Buttons.cmd_ok);
                            _execute_program = true;
                        }
                    }

                    // Cleared after one attempt; the drive step or Restart sets it again.
                    _check_licence = false;
                    ReportStatus(checkStatus.PaymentCheck);
                }
                else
                {
                    // Programming waits until no other check is pending; the flag is cleared even
                    // without a card, so a queued run is dropped then.
                    if (_execute_program)
                    {
                        if (_curCard != null)
                        {
                            ReportStatus(checkStatus.Programming);
                            programBtp1000();
                        }
                        _execute_program = false;
                    }
                    // Reports Idle only on a change, so idle passes do not raise an event every
                    // 100 ms.
                    if (_status != checkStatus.Idle)
                        ReportStatus(checkStatus.Idle);
                    Thread.Sleep(100);
                }
            }
        }

        void _appUpdate_OnStatusChange()
        {
        }
        #endregion
    }
}
