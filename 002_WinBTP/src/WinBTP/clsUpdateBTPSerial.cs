/*
 * Finds a USB device through WMI and records the outcome in _returnState. CheckBtp asks the WMI
 * namespace for serial port names whose instance name starts with a fixed identifier prefix. When
 * none match, it asks CIMV2 for plug-and-play entities with the same prefix to tell an absent
 * device from one present without a serial port. The nested helper connects a WMI scope and runs
 * the queries. It can also map a physical drive index to drive letters by walking drive, partition
 * and logical-disk associations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using InTheHand.Net.Sockets;
using InTheHand.Net;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Management;

namespace WinBTP
{
    class clsUpdateBTPSerial
    {
        public enum UpReturnState
        {
            readError,
            writeError,
            flashDownloadError,
            checkFlashServerError,
            unableToProgramMissingProFile,
            btpPrg_TooManyBTP,
            btpPrg_DeviceNotConnected,
            btpPrg_DeviceDriverError,
            btpPrg_DeviceNothingDone,
            btpPrg_DeviceCorrectlyProgrammed,
            btpPrg_DeviceProgramError
        }
        
        public Process p = new Process();
        
        /// <summary>
        /// CheckBtp writes this only when there are zero or several matches, so exactly one match
        /// leaves the previous value in place.
        /// </summary>
        public UpReturnState _returnState = UpReturnState.btpPrg_DeviceNothingDone;

        private class clsWMIQuery {
            /// <summary>
            /// Returns the first collected letter, or an empty string when the drive has no
            /// lettered partition or the WMI query failed.
            /// </summary>
            public static string WmiGetFirstLetterOFDriveIndex(int DriveIndex) {
                string sDriveLetter = string.Empty;
                var objLetter = WmiGetDriveIndexLetters(DriveIndex, true);
                if (objLetter.Length > 0)
                    sDriveLetter = objLetter[0];
                return sDriveLetter;
            }

            public static string[] WmiGetDriveIndexLetters(int DriveIndex, bool breakOnFirst) {
                var lock_something = new Object();
                var DriveLetters = new List<string>();
                lock (lock_something) {
                    // Any WMI exception is logged and swallowed, so the caller gets whatever
                    // letters were gathered before the failure, possibly none.
                    try {
                        Console.WriteLine(@"Starting Managing object....");
                        // The first association lists the partitions of the indexed drive; index
                        // 1, for example, targets \\.\PHYSICALDRIVE1.
                        using (var searcher = new ManagementObjectSearcher( string.Format(@"associators of {{Win32_DiskDrive.DeviceID='\\.\PHYSICALDRIVE{0}'}} where AssocClass = Win32_DiskDriveToDiskPartition",DriveIndex)))
                        foreach (ManagementObject DiskDrive in searcher.Get()) {
                            var PartitionDeviceID = Convert.ToString(DiskDrive["DeviceID"]);
                            using (var ldsearcher = new ManagementObjectSearcher( string.Format(@"associators of {{Win32_DiskPartition.DeviceID='{0}'}} where AssocClass = Win32_LogicalDiskToPartition",PartitionDeviceID)))
                            foreach (ManagementObject ldsearchResult in ldsearcher.Get()) {
                                var sDriveLetter = Convert.ToString(ldsearchResult["Name"]).ToUpper();
                                // Keeps letters only, so a logical disk named "e:" becomes "E".
                                sDriveLetter = System.Text.RegularExpressions.Regex.Replace(sDriveLetter, "[^A-Z]", "", RegexOptions.IgnoreCase);
                                DriveLetters.Add(sDriveLetter);
                                ldsearchResult.Dispose();
                                // This break leaves only the inner loop. Later partitions are
                                // still visited, so the array can hold several letters even with
                                // breakOnFirst set.
                                if (breakOnFirst)
                                    break;
                            }
                        }
                        Console.WriteLine(@"Finish Managing object...");
                    } catch {
                        Console.WriteLine(@"Error Managing object...");
                    }
                }
                return DriveLetters.ToArray();
            }

            public static List<ManagementObject> getWMIData(string scopeIn,
                                                            string sql) {
                List<ManagementObject> resultData = new List<ManagementObject>();
                ManagementObjectCollection resultCollection = null;
                // The path combines the local machine name and the namespace; "WMI" gives
                // \\MACHINE\root\WMI. Connect is not guarded here, so a connection failure reaches
                // the caller of CheckBtp.
                ManagementScope scope = new ManagementScope("\\\\" + Environment.MachineName + "\\root\\" + scopeIn);
                scope.Connect();
                // The check is case-sensitive. When sql contains "ASSOCIATORS", its text is not
                // used, and the query lists the partitions of physical drive 0.
                if (sql.Contains("ASSOCIATORS"))
                {
                    using (ManagementObjectSearcher SerialPortSearcher = new ManagementObjectSearcher(string.Format(@"associators of {{Win32_DiskDrive.DeviceID='\\.\PHYSICALDRIVE{0}' }} where AssocClass = Win32_DiskDriveToDiskPartition",0)))
                    {
                        resultCollection = SerialPortSearcher.Get();
                    }
                    foreach (ManagementObject resultMgmtObj in resultCollection)
                    {
                        resultData.Add(resultMgmtObj);
                    }
                }
                else
                    {
// Any other text runs as a WQL SELECT against the connected scope.
ObjectQuery query = new SelectQuery(sql);
                using (ManagementObjectSearcher ObjectSearcher = new ManagementObjectSearcher(scope, query))
                {
                    resultCollection = ObjectSearcher.Get();
                        }
                    }
                scope.Options.EnablePrivileges = false;
                foreach (ManagementObject resultMgmtObj in resultCollection)
                {
                    resultData.Add(resultMgmtObj);
                }
                return resultData;

            }
            

        }

        /// <summary>
        /// Returns the matching serial port name objects. The caller reads _returnState afterwards
        /// to learn why the list is empty or too long.
        /// </summary>
        public List<ManagementObject> CheckBtp() {

            List<ManagementObject> result;

            result = clsWMIQuery.getWMIData("WMI", "SELECT * FROM MSSerial_PortName WHERE InstanceName like 'USB_VID_1FC9_PID_1012%'");

            // An empty result triggers a second lookup. A matching plug-and-play entity means the
            // device exists but exposes no serial port name, which is reported as a driver
            // problem.
            if (result.Count == 0) {
                List<ManagementObject> result1 = clsWMIQuery.getWMIData("CIMV2", "SELECT * FROM Win32_PnPEntity WHERE DeviceID like 'USB_VID_1FC9_PID_1012%'");
                if (result1.Count == 0) {
                   _returnState = UpReturnState.btpPrg_DeviceNotConnected;
                } else {
                    _returnState = UpReturnState.btpPrg_DeviceDriverError;
                }
            }

            // Several matches are kept in the returned list, but the state marks them as too many.
            if (result.Count > 1)
            {
                _returnState = UpReturnState.btpPrg_TooManyBTP;
            }
            return result;


       }

    }
}
