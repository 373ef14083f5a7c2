using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Management;

namespace WinBTP
{
    class InfInstaller
    {
        public enum OemSourceMediaType
        {
            SPOST_NONE = 0, // Media is not removable
            SPOST_PATH = 1, // Media is on a path
            SPOST_URL = 2, // Media is a URL
            SPOST_MAX = 3 // Maximum value
        };

        public enum OemCopyStyle
        {
            SP_COPY_NEWER = 0x0004, // Copy only if source newer than or same as target
            SP_COPY_NEWER_ONLY = 0x00010000, // Copy only if source file newer than target
            SP_COPY_OEMINF_CATALOG_ONLY = 0x00040000, // Copy only oemXXX.inf, .pnf files
        };


        [DllImport("setupapi.dll", SetLastError = true)]
        public static extern bool SetupCopyOEMInf(
            string SourceInfFileName, //  Full pathspec of the .INF, .PNF and .CAT file
            //   to be copied to the .\system32\drivers\inf folder
            string OEMSourceMediaLocation, //  Alternative location of the .INF file, .PNF 
            // file and .CAT file (Default)
            int OEMSourceMediaType, int CopyStyle, string
            DestinationInfFileName, //  File is renamed by the caller
            int DestinationInfFileNameSize, int RequiredSize, string
           DestinationInfFileNameComponent);

        [DllImport("newdev.dll")]
        public static extern bool UpdateDriverForPlugAndPlayDevices(IntPtr hwndParent,
    string HardwareId, string FullInfPath, uint InstallFlags, bool bRebootRequired);

        [DllImport("Setupapi.dll")]
        private static extern void InstallHinfSection([In] IntPtr hwnd, [In] IntPtr ModuleHandle, [In][MarshalAs(UnmanagedType.LPWStr)] string CmdLineBuffer, int nCmdShow);

        public static string _error = string.Empty;


        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern void SetLastError(uint dwErrCode);

        public  static bool _infPresent = false;

        /// <summary>
        /// Writes the INF text to &lt;name&gt;.inf and copies it into the system INF store. Returns
        /// false on any exception or failed copy; _infPresent and _error tell the cases apart.
        /// </summary>
        public static bool InstallInf(string InfContent, string name)
        {
            try
            {
                _infPresent = false;

                // The parent of UserAppDataPath is the folder above the version-specific one, so
                // the file does not depend on the version.
                string fpath = System.IO.Directory.GetParent(Application.UserAppDataPath) + @"\" + name + ".inf";


                if (!System.IO.File.Exists(fpath))
                    System.IO.File.Delete(fpath);

                // CreateText overwrites an existing file with the new content.
                using (System.IO.StreamWriter st = System.IO.File.CreateText(fpath))
                {
                    st.Write(InfContent);
                    st.Flush();
                    st.Close();
                }


                
                SetLastError(0);
                bool b =
                    SetupCopyOEMInf(fpath, null, 0 ,
                     (int)InfInstaller.OemCopyStyle.SP_COPY_NEWER_ONLY, null, 0, 0, null);

                if (!b)
                {

                    int le = Marshal.GetLastWin32Error();

                    // Code 183 and codes of 0 or below count as the INF already being present.
                    // _infPresent is set, _error is left as it was, and the method still returns
                    // false.
                    if (le != 183 && le > 0)
                    {
                    string errMessage =
                        new System.ComponentModel.Win32Exception(le).Message;
                    _error = string.Format(g._("Errore drivers") + " WE#{0} - {1} ", le, errMessage);
                }
                else
                    {
                        _infPresent = true;
                    }

                }
                else
                {
                    // A successful copy clears any earlier error text.
                    _error = string.Empty;  
                }
                return b;

            }
            catch (Exception ex)
            {
                _error = ex.Message;
                return false;
            }


        }
    }
}
