/*
 * Requests payment data from a server with one synchronous GET. Execute hex-encodes the data and
 * crc bytes into a query string, DownloadFile fetches that URL, and ReportDone parses the ASCII
 * reply into a new clsPaymentData and raises OnDataCompleteEvent. Status moves from Checking to
 * Idle, or to Error without the event.
 */
using System;
using System.Management;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

namespace DeviceLibrary.Net
{
    public class clsPaymentDownloader
    {
        private MyWebClient mw = new MyWebClient();
        private Thread th;
        string _url = string.Empty;
        string _data = string.Empty;
        public bool isBusy;
        public DowloadStatus status;

        public event DownloadCompleteHandler OnDataCompleteEvent;
        public event ProgressStatusHandler OnStatusChange;

        public clsPaymentData _payment = new clsPaymentData();

        public clsPaymentDownloader()
        { 
        }
        public void Exit()
        {
            if (th != null)
                if (th.IsAlive)
                    th.Abort();
        }

        public void Execute(string url, string sn, byte[] data, byte[] code, byte[] crc, int mode, string vrs, bool modeCheck)  
        {
            isBusy = true;
            _payment = new clsPaymentData();
            string HEX_crc = string.Empty;
            string HEX_data = string.Empty;

            // Each byte becomes two lowercase hex digits. Example: {0x0A, 0xFF} gives "0aff".
            foreach (byte b in data)
                HEX_data += Convert.ToString(b, 16).PadLeft(2, '0');
            foreach (byte b in crc)
                HEX_crc += Convert.ToString(b, 16).PadLeft(2, '0');

            _url = string.Format("{0}?sn={1}&ip={2}&crc={3}&mode=1&vrs={4}&agent=EDS&data={5}&modeTsd={6}",url, sn, "10.10.10.10", HEX_crc, vrs, HEX_data, (modeCheck) ? 1 :2);
        
            DownloadFile();
        }
        
        private void ReportDone()
        {
            status = DowloadStatus.Idle;
            // An empty reply keeps the empty clsPaymentData that Execute created.
            if (_data != string.Empty)
                _payment = new clsPaymentData(_data);

  
            isBusy = false;
            if (OnDataCompleteEvent != null)
                OnDataCompleteEvent(new EventArgs());
        }

        private void ReportStatus( DowloadStatus status)
        {
            this.status = status;

            if (OnStatusChange != null)
                OnStatusChange(status);
        }


        private void DownloadFile()
        {
            _data = string.Empty;
            ReportStatus(DowloadStatus.Checking);
            try
            {
                byte[] bdata = mw.DownloadData("http://" + _url);
                _data = System.Text.Encoding.ASCII.GetString(bdata);
                ReportDone();
            }
            catch (Exception e)
            {
                // On failure OnDataCompleteEvent is not raised; only the Error status and the
                // cleared isBusy signal the end.
                ReportStatus(DowloadStatus.Error);
                Console.WriteLine(e.Message);
                isBusy = false;
            }
        }
    }
}
