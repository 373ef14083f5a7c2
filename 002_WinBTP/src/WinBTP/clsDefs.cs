/*
 * Static constants, paths and settings shared by the application. store holds the one clsGlobal
 * created when this class is first used, AppFilePath is the folder where it is saved, and the
 * speed properties return fixed values.
 */
using System;
using System.Windows.Forms;
using System.IO;
using DeviceLibrary;

namespace WinBTP
{
    class clsDefs
    {
        public const string UrlDownload = "http://www.vendorsite.example/download";
        public const string BtpSoftware = "/Software/Files/SX1000/";

        static public clsGlobal store = new clsGlobal();
        public const string AppUrl = "http://update.vendorsite.example/update/TSDManager.xml";
        public const string UrlPayment = "www.vendorsite.example/_touchnetredirect.php";

        public static string AppFilePath
        {
            get
            {
                string fp = string.Empty;
                try
                {
                    // FileInfo treats the last segment of UserAppDataPath as a file name, so
                    // fi.Directory is its parent folder. fp is that folder plus a trailing
                    // separator, and the folder is created when missing.
                    FileInfo fi = new FileInfo(Application.UserAppDataPath);
                    fp = fi.Directory.FullName  + System.IO.Path.DirectorySeparatorChar;
                    if (!Directory.Exists(fp)) Directory.CreateDirectory(fp);
                }
                catch (Exception ex)
                {
                    // On failure the empty string is returned, so file names appended to it become
                    // relative paths.
                    clsLogger.Log(LogArea.GUI, LogType.CRITICAL, ex, "Unable to create store directory");
                }
                return fp;
            }
        }

        public static string version
        {
            get
            {

                return Application.ProductVersion;

            }
        }
        public static int WRITE_SPEED
        {
            get
            {

                return clsDefines.WRITE_FAST;

            }
        }

        public static int READ_SPEED
        {
            get
            {

                // Fixed value that does not depend on any setting.
                return 16384;
            }
        }


    }
}
