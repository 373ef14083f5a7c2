/*
 * Describes one physical disk with the Win32_DiskDrive data WMI returns, copied by name into its
 * public string properties. One constructor takes a ManagementObject, which always counts as a
 * drive and also looks up drive letters. The other takes a string holding a device id after
 * "DeviceID=" or a device path starting with two backslashes. It queries WMI with that and counts
 * as a drive only if a row matches. The letters can later be removed, and GetDriveParams asks the
 * low-level layer for drive parameters by the numeric Index.
 */
using DeviceLibrary.DiskIo.LowLevel;
using System;
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;

namespace DeviceLibrary
{
    public class clsDiskDriveInfo
    {
        public bool _isDrive;
        /// <summary>
        /// Filled only by the ManagementObject constructor; the string constructor leaves it empty.
        /// </summary>
        public List<String> DriveLetters = new List<string>();
        public string _driveID = "";

        public string Availability { get; set; }
        public string BytesPerSector { get; set; }
        public string Capabilities { get; set; }
        public string vailability { get; set; }
        public string CapabilityDescriptions { get; set; }
        public string Caption { get; set; }
        public string ConfigManagerErrorCode { get; set; }
        public string CompressionMethod { get; set; }
        public string ConfigManagerUserConfig { get; set; }
        /// <summary>
        /// Private, so the public-only reflection copy never fills it.
        /// </summary>
        string CreationClassName { get; set; }
        public string DefaultBlockSize { get; set; }
        public string Description { get; set; }
        public string DeviceID { get; set; }
        public string ErrorCleared { get; set; }
        public string ErrorDescription { get; set; }
        public string ErrorMethodology { get; set; }
        public string FirmwareRevision { get; set; }
        public string Index { get; set; }
        public string Name { get; set; }
        public string PNPDeviceID { get; set; }

        public clsDiskDriveInfo(ManagementObject driveData)
        {
            _isDrive = true;
            // Copying comes first because SetDrivesLetters builds its query from Index.
            clsObjectToObject.ManagmentObjectToObject(driveData, this);
            _driveID = PNPDeviceID;
            SetDrivesLetters();
        }

        internal void RemoveDriveLetters()
        {
            // Each letter is removed as its own mount point, e.g. "E:" as "E:\"; a failure is
            // logged and the remaining letters are still tried.
            foreach (String letter in DriveLetters)
            {
                try
                {
                    clsDeviceIoControl.DeleteVolumeMountPoint(letter + "\\");
                }
                catch (Exception e)
                {
                    clsLogger.Log(LogArea.Disk, LogType.Exception, e, "Unable to remove drive letter");

                }
            }

        }

        internal bool GetDriveParams(ref clsDeviceIoControl.TDriveParams dp)
        {
            // True only when the low-level call returns 0.
            return clsLowLevelDisk.GetDriveParams(Index, ref dp) == 0;
        }

        /// <summary>
        /// Lists the logical disks on partition 0 of this disk, e.g. Disk #1, Partition #0, so
        /// letters on other partitions are not found.
        /// </summary>
        private bool SetDrivesLetters()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                "ASSOCIATORS OF " +
                @"{Win32_DiskPartition.DeviceID='Disk #" + Index + ", Partition #0'} " +
                "WHERE AssocClass = Win32_LogicalDiskToPartition "))
            using (ManagementObjectCollection found = searcher.Get())
            {
                foreach (ManagementObject b in found)
                {
                    // The object's path text ends in DeviceID="E:" and the group yields E:; an
                    // object with no match adds nothing.
                    string d = new Regex(@"DeviceID=""(.*)""").Match(b.ToString()).Groups[1].Value;
                    if (d != String.Empty)
                        DriveLetters.Add(d);
                }
            }

            return true;
        }

        public clsDiskDriveInfo(string PNPId)
        {
            _isDrive = false;
            string key = "DeviceID=";
            // The key must come after at least one character; the text after it, with quotes
            // removed, is the id used in the query.
            int pos = PNPId.IndexOf(key);
            if (pos > 0)
            {
                string deviceId = PNPId.Substring(pos, PNPId.Length - pos).Replace(key, "").Replace("\"", "");
                _driveID = deviceId;
                string queryObj = "SELECT * FROM Win32_DiskDrive where PNPDeviceID='" + deviceId.Replace("'", "\\'") + "'";
                using (ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("root\\CIMV2", queryObj))
                {
                    foreach (ManagementObject queryObj1 in searcher.Get())
                    {
                        clsObjectToObject.ManagmentObjectToObject(queryObj1, this);
                        // Set only when WMI returns a row; with no row the object stays a
                        // non-drive whose properties are null.
                        _isDrive = true;
                    }
                }
            }
            else
            {
                // A string of neither form queries nothing and leaves _isDrive false.
                if (PNPId.StartsWith("\\\\"))
                {
                    // WQL reads a backslash as an escape, so the backslashes of a device path such as
                    // \\.\PHYSICALDRIVE1 are doubled; single quotes are escaped as in the branch above.
                    string queryObj = "SELECT * FROM Win32_DiskDrive where DeviceID='" + PNPId.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                    using (ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("root\\CIMV2", queryObj))
                    {
                        foreach (ManagementObject queryObj1 in searcher.Get())
                        {
                            clsObjectToObject.ManagmentObjectToObject(queryObj1, this);
                            _isDrive = true;
                        }
                    }

                }
            }
        }
    }
}
