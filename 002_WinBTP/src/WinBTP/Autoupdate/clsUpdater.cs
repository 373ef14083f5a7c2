/*
 * Extracts an embedded updater executable next to the application, starts it with a quoted
 * argument list, and can kill running instances found through WMI. SetupFile must run before
 * CheckUpdates, because SetupFile sets the shared static path and sw fields that CheckUpdates uses
 * for the working directory argument and the file to launch. Each public operation records its
 * result in static flags and puts the exception text in errorMessage instead of throwing.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Security;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Management;

namespace WinBTP.Autoupdate
{
    class clsUpdater
    {
        public static Process process = null;
        private static String path = String.Empty;
        public static bool FileInit = false;
        public static bool FileOk = false;
        public static bool RunOk = false;
        private static String sw = String.Empty;
        public static String errorMessage = String.Empty;
        public static Process updProc;

        /// <summary>
        /// Uses a WQL query whose % wildcards match any executable path that fits the pattern, not
        /// one fixed location.
        /// </summary>
        public static void CloseUpdater()
        {
            using (ManagementObjectSearcher searcher =
            new ManagementObjectSearcher("SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process where ExecutablePath like '%UP&GO Emission%Updater.exe'"))
            {
                foreach (ManagementObject mo in searcher.Get())
                {
                    // Kills every process whose executable path matches the pattern; a process
                    // that exits between the query and this call is passed over.
                    try
                    {
                        Process.GetProcessById(Convert.ToInt32(mo["ProcessId"])).Kill();
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
        }

        public static bool SetupFile()
        {
            // FileInit is set before anything can fail, so it stays true even when the setup ends
            // with an error.
            FileInit = true;
            path = Application.StartupPath;
            sw = path + "\\Updater.exe";

            Boolean ok = true;
 
            try
            {
                if (Directory.Exists(path) == false)
                {
                    Directory.CreateDirectory(path);
                }

                // An existing file is left untouched, so the embedded resource is written only
                // when no file with that name is present.
                if (File.Exists(sw) == false)
                {
                    using (BinaryWriter bwPer = new BinaryWriter(File.Open(sw, FileMode.Create)))
                    {
                        bwPer.Write(Properties.Resources.TsdUpdater);
                        bwPer.Flush();
                        bwPer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ok = false;
                errorMessage = ex.Message;
            }

            // FileOk mirrors the return value; if any exception is thrown during directory or file
            // creation, both are false.
            FileOk = ok;
            return ok;
        }

        private static String StripQuotes(String value)
        {
            // A null value is returned unchanged, and every double quote is removed so the value
            // cannot break out of the quoted argument it is placed in.
            return value == null ? value : value.Replace("\"", "");
        }

        public static bool CheckUpdates(String Http, bool ForceDonwload, bool Hidden, String frm)
        {
            Boolean ok = true;

            try
            {
                String Parameters = "";
                String h = "";
                String date = "010119990101";

                // A null Http also passes this test; StripQuotes then returns null, and the
                // concatenation below turns it into an empty quoted argument.
                if(Http != "")
                {
                    h = StripQuotes(Http);
                }

                // Process ID
                int iid = Process.GetCurrentProcess().Id;
                Parameters += "\"" + iid.ToString() + "\" ";
                Parameters += "\"0\" ";

                // Traced: a forced download gives 1|12 = 13 and a normal one gives 1|8 = 9; Hidden
                // then adds 2, giving 15 or 11.
                int check = 1;
                if (ForceDonwload)
                {
                    check |= 12;
                }
                else
                {
                    check |= 8;
                }

                if (Hidden)
                {
                    check |= 2;
                }

                Parameters += "\"" + check.ToString() + "\" ";
                Parameters += "\"" + h + "\" ";
                Parameters += "\"" + date + "\" ";
                Parameters += "\"GB\" ";
                // The doubled backslash puts a trailing separator inside the quotes without
                // escaping the closing quote: "C:\App\\" reaches the updater as C:\App\.
                Parameters += "\"" + path + "\\\\\" ";
                Parameters += "\"" + Application.ExecutablePath + "\" ";
                Parameters += "\"" + StripQuotes(frm) + "\" ";
                Parameters += "\"Updater\" ";

                // If SetupFile has not run, sw is empty, Start throws, and the catch below reports
                // failure through RunOk and errorMessage.
                updProc = new Process();
                updProc.StartInfo.Arguments = Parameters;
                updProc.StartInfo.FileName = sw;
                updProc.Start();
            }
            catch (Exception ex)
            {
                ok = false;
                errorMessage = ex.Message;
            }

            RunOk = ok;
            return ok;
        }
    }
}
