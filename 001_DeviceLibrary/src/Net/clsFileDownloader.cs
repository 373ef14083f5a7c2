/*
 * Checks a server's version text against a local version string and, when they differ, downloads a
 * zip to a temporary path, moves it to a final path and extracts it into that folder. Setup must
 * run first because it builds the temporary and final paths and the server URLs that Execute
 * reads. Execute fetches the version text on the calling thread, and a mismatch starts an
 * asynchronous download whose completion handler finishes the file. Progress and status reach
 * callers through events and the status field. The proxy is a static field shared by every
 * instance.
 */
using System;
using System.Management;
using System.Threading;
using System.Text;
using System.IO;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;

namespace DeviceLibrary.Net
{
    public class clsFileDownloader
    {
        #region private

        /// <summary>
        /// Replaced with a new client on every SetClient call, so Exit cancels whichever client is
        /// current.
        /// </summary>
        private MyWebClient Client;
        public int _progress;
        public DowloadStatus status;
        
        const string tmpExt = ".temporary";

        /// <summary>
        /// Cleared at the start of FileDownload, and on the asynchronous path decided again by the
        /// completion handler.
        /// </summary>
        public bool _DownOk;

        string url_file = string.Empty;
        public string _version = string.Empty;
        string _tempPath = string.Empty;
        string _finalPath = string.Empty;
        string _etension = string.Empty;
        // Files

        private string localFilePath = string.Empty;        // FilePath
        private string localFile = string.Empty;            // Contenido
        private string localFileVrs = string.Empty;         // Vesion file contenido

        private string serverFile = string.Empty;
        private string serverFileVrs = string.Empty;

        /// <summary>
        /// Overwritten by Execute; only the leading characters that both version strings have are
        /// compared.
        /// </summary>
        private string localVrs = "000.00";
     
        /// <summary>
        /// Filled by the last progress event and compared at completion; before any event both hold
        /// their earlier values.
        /// </summary>
        long _byteProgress;
        long _byteTotal;

        #endregion

        #region public

        public event DownloadProgressHandler DownloadProgressEvent;
        public event DownloadCompleteHandler DownloadCompleteEvent;
        public event ProgressStatusHandler OnStatusChange;

        public bool isBusy;
        public bool isDone;

        /// <summary>
        /// Static, so the proxy setting applies to every instance; _proxy below is resolved once
        /// and then reused.
        /// </summary>
        public static bool _useProxy = true;

        private static System.Net.WebProxy _proxy = null;

        private static ManualResetEvent MyMA = new ManualResetEvent(false);
        
        private Thread downloader;

        #endregion
        public clsFileDownloader()
        {
        }

        #region Public

        /// <summary>
        /// Both calls share one try block, so if CancelAsync throws, Abort is skipped; every
        /// exception is discarded, including one raised when no client exists yet.
        /// </summary>
        public void Exit()
        {
            try
            {
                Client.CancelAsync();
                downloader.Abort();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Graba el controlador.
        /// </summary>
        ///
        private bool SaveProFile()
        {
            // Inverted result: true means extraction failed, which is why finalizeFile negates it.
            bool err = false;
            FastZip fz = new FastZip();

            var infof = new FileInfo(_finalPath);

            try
            {
                // The entry check runs before ExtractZip, so a rejected entry throws before
                // anything is written; the catch then returns true and neither the complete event
                // nor Idle is raised.
                CheckZipEntries(_finalPath, infof.Directory.FullName);
                // Extracts into the directory that holds _finalPath, with null as the file filter,
                // so the entries land beside the archive.
                fz.ExtractZip(_finalPath, infof.Directory.FullName, null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                err = true;
            }
            if (!err)
            {
                if (DownloadCompleteEvent != null)
                {
                    DownloadCompleteEvent(new EventArgs());
                }
                ReportStatus(DowloadStatus.Idle);
            }
            return err;
        }
        /// <summary>
        /// Resolves each entry name against the target root and throws on any result outside it.
        /// Example: root C:\out\ with entry ..\x.dll resolves to C:\x.dll and throws. The separator
        /// appended below matters: without it, C:\outX\a would pass the prefix test for root
        /// C:\out.
        /// </summary>
        private static void CheckZipEntries(string zipPath, string targetDir)
        {
            string root = Path.GetFullPath(targetDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            using (ZipFile zf = new ZipFile(zipPath))
            {
                foreach (ZipEntry entry in zf)
                {
                    string dest = Path.GetFullPath(Path.Combine(root, entry.Name));
                    if (!dest.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        throw new InvalidDataException("Zip entry outside target folder: " + entry.Name);
                }
            }
        }

        /// <summary>
        /// Inicializa parametros
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filename"></param>
        /// <param name="tempPath"></param>
        /// <param name="error"></param>
        private void Init(string url, string filename, string tempPath, out Exception error)
        {
            error = null;

            SetClient(url);

            // Reads the field that Setup assigns just before calling Init, so a new download
            // starts without an earlier file at the temporary path.
            if (File.Exists(_tempPath))
            {
                File.Delete(_tempPath);
            }
          
         
        }

        private void SetClient(string url)
        {
            // A new client is built on every call, so event handlers attached to an earlier client
            // do not carry over.
            Client = new MyWebClient();

            // Check if we have to use proxy
            if (_useProxy)
            {
                // If it's empty, try to set proxy
                if (_proxy == null)
                {
                    _proxy = new WebProxy();
                    try
                    {
                        // Adds a scheme so that Uri accepts host-only strings such as
                        // "host/dir/pkg.txt".
                        if (!url.StartsWith("http"))
                            url = "http://" + url;

                        // Force to create conection to get the proxy address
                        _proxy.GetProxy(new Uri(url));
                    }
                    catch
                    {
                        // Proxy did not work...
                        _proxy = null;
                    }
                }

                // Check if the proxy addres is null...
                if (_proxy != null && _proxy.Address != null)
                {
                    // Set the proxy
                    Client.Proxy = _proxy;
                }
            }
        }

        /// <summary>
        /// Returns true only when the move and the extraction both succeed; any file error caught
        /// here returns false.
        /// </summary>
        private bool finalizeFile()
        {
            try
            {
                _tempPath.Replace(tmpExt, "");

                // Deleting final file
                if (File.Exists(_finalPath))
                    File.Delete(_finalPath);

                // If the temporary file is missing nothing is moved, and the extraction then finds
                // no archive at the final path and reports failure.
                if (File.Exists(_tempPath))
                    File.Move(_tempPath, _finalPath);

                return !SaveProFile();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Setup download component
        /// </summary>
        /// <param name="url">File url</param>
        /// <param name="filename">File name without extension</param>
        /// <param name="extension">File extension without "."</param>
        /// <param name="tempPath">Path for the temporary download file</param>
        /// <param name="finalPath">File path</param>
        public void Setup(string url, string filename, string extension, string tempPath, string finalPath)
        {
            Exception error = new Exception();
            // Creating paths
            if (!Directory.Exists(tempPath))
                Directory.CreateDirectory(tempPath);
            if (!Directory.Exists(finalPath))
                Directory.CreateDirectory(finalPath);

            // Setting paths...
            _tempPath = tempPath + @"\" + filename + ".zip";
            // Example: tempPath C:\tmp, finalPath C:\dl, filename pkg, extension bin give
            // C:\tmp\pkg.zip and C:\dl\pkg.bin.
            _finalPath = finalPath + @"\" + filename + "." + extension;

        
            // Initilize
            Init(url, filename, _tempPath, out error);

            // The trailing slash makes the names appended below form a separate path segment.
            if (!url.EndsWith("/"))
                url = url + "/";

            // Local url
            url_file = url;

            // Validate if url only contains the zip inside
            if (!url.Contains(filename))
            {
                // Example: url host/dir/ with filename pkg gives host/dir/pkg.zip and
                // host/dir/pkg.txt. When the url already contains the filename, url_file stays as
                // given and the server fields keep their earlier values.
                url_file = url + filename + ".zip";
                serverFileVrs = url + filename + ".txt";

                serverFile = url_file;
                localFile = finalPath + filename + "." + extension;
               
            }

            // Only url_file gets the scheme here; the version URL keeps the form built above.
            if (!url_file.StartsWith("http"))
            {
                url_file = "http://" + url_file;
            }
        }

        /// <summary>
        /// Descarag el archivo.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filename"></param>
        /// <param name="tempPath"></param>
        /// <param name="error"></param>
        /// <param name="Async"></param>
        /// <returns></returns>
        private bool FileDownload(string url, string filename, string tempPath, out Exception error, bool Async)
        {
            _DownOk = false;
            isBusy = true;

            bool result = true;
            try
            {
                error = null;
                // Handlers attach to the client that SetClient just created, and ExecuteRequest
                // calls this method once per client.
                Client.DownloadFileCompleted += Client_DownloadFileCompleted;
                Client.DownloadProgressChanged += Client_DownloadProgressChanged;

                // Returns true at once; the real outcome arrives in Client_DownloadFileCompleted,
                // which also clears isBusy.
                if (Async)
                {
                    isBusy = true;
                    Client.DownloadFileAsync(new Uri(url_file), _tempPath);
                }
                else
                {
                    // Downloads from the url_file field into the _tempPath field, then finalizes
                    // inline on the calling thread.
                    Client.DownloadFile(new Uri(url_file), _tempPath);
                  
                    result = finalizeFile();
                    isBusy = false;
                    isDone = true;
                }

            }
            catch (WebException e)
            {
                error = e;
                result = false;
                isBusy = false;
                isDone = true;
                ReportStatus(DowloadStatus.Error);
            }
            catch (Exception e)
            {
                error = e;
                isBusy = false;
                isDone = true;
                result = false;
                ReportStatus(DowloadStatus.Error);
            }

            if (!result)
            {
                try
                {
                    // Removes a partial or leftover temporary file after a failure; errors from
                    // the delete are ignored.
                    File.Delete(_tempPath);
                }
                catch
                { }
            }

            // On the asynchronous path this records true before the transfer ends; the completion
            // handler overwrites it later.
            _DownOk = result;
          
            return result;
        }
        /// <summary>
        /// Descarga completada
        /// </summary>
        private void Client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            isDone = true;
            isBusy = false;
            _progress = 0;// for reset progress
            // A failed or cancelled download is not complete, whatever the byte counters hold.
            _DownOk = e.Error == null && !e.Cancelled && _byteProgress == _byteTotal;
            // Because of the short-circuit &&, finalizeFile runs only after a clean transfer.
            // Example: 2000 of 2000 bytes with no error leads to finalizing, and a false result
            // from it still reports Error. On success SaveProFile has already raised
            // DownloadCompleteEvent.
            if (_DownOk && finalizeFile())
            {
                // All ok
                ReportStatus(DowloadStatus.Idle);
            }
            else
            {
                // Failed
                ReportStatus(DowloadStatus.Error);
            }
        }

        /// <summary>
        /// Current download progress
        /// </summary>
        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            _byteProgress = e.BytesReceived;
            _byteTotal = e.TotalBytesToReceive;

            // Example: 500 of 2000 bytes clears the flag until later events bring the counters
            // level.
            if (_byteProgress != _byteTotal)
                _DownOk = false;

            int downloadProgress = e.ProgressPercentage;

            // Yields the rest of the thread's time slice before the progress is published.
            Thread.Sleep(0);
            _progress = downloadProgress;
            if (DownloadProgressEvent != null)
                DownloadProgressEvent(downloadProgress, new EventArgs());
        
        }

        public void ReportStatus(DowloadStatus status)
        {
            // The status is stored before the event is raised, so handlers that read status see
            // the new value.
            this.status = status;

            if (OnStatusChange != null)
                OnStatusChange(status);
        }

        public byte[] ExecuteDirect(string url)
        {
            SetClient(url);
            // Synchronous; exceptions from the request reach the caller.
            return Client.DownloadData(url);
        }

        /// <summary>
        /// Execute download version file
        /// </summary>
        /// <param name="localVersion"> Local version </param>
        public void Execute(string localVersion)
        {
            isDone = false;

           


            // check if a thread is running...
            if (downloader != null)
            {
                try
                {// Cancel thread...
                    downloader.Abort();
                }
                catch (Exception)
                {
                }
            }
            localVrs = localVersion;

            // The version check runs synchronously on the caller's thread; only the zip transfer
            // is asynchronous.
            ExecuteRequest();
        }

        void ExecuteRequest()
        {
           

            // Placeholder that stays in place when the version text cannot be fetched.
            _version = "-";
            
            SetClient(serverFileVrs);

            byte[] data = null;

            try
            {
                // Any failure leaves data null, which leads to the Error branch below.
                data = Client.DownloadData(serverFileVrs);
            }
            catch (Exception)
            {
            }

            if (data != null)
            {
                string vrs = ASCIIEncoding.ASCII.GetString(data);
                // Keeps at most six characters, the length of the default local version. Example:
                // "012.05" followed by a line break becomes "012.05".
                vrs = vrs.Substring(0, Math.Min(6, vrs.Length));
                _version = vrs;
                int le = Math.Min(vrs.Length, localVrs.Length);
                // Compares only the common prefix. Example: local 012 against server 012.05 gives
                // le 3, so the strings count as equal and no download starts.
                if (vrs.Substring(0, le) != localVrs.Substring(0, le))
                {
                    ReportStatus(DowloadStatus.Downloading);
                    Exception error = new Exception();
                    // Starts the asynchronous transfer and returns before it completes.
                    FileDownload(serverFile, url_file, _tempPath, out error, true);
                }
                else
                {
                    isDone = true;
                    if (DownloadCompleteEvent != null)
                    {
                        DownloadCompleteEvent(new EventArgs());
                    }
                    ReportStatus(DowloadStatus.Idle);
                }
            }
            else 
            {
                // The complete event is raised on failure too, so listeners must check status to
                // tell the outcomes apart.
                isDone = true;
                if (DownloadCompleteEvent != null)
                {
                    DownloadCompleteEvent(new EventArgs());
                }
                ReportStatus(DowloadStatus.Error);
            }
        }
        #endregion
    }
}
