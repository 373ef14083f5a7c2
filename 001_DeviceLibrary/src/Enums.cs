#region using

using System;
using System.Management;
using DeviceLibrary.DiskIo;
using DeviceLibrary.Net;

#endregion

namespace DeviceLibrary
{
    /// <summary>
    /// What Device Type
    /// </summary>
    public enum DevicType
    {
        /// <summary>
        /// Numbering starts at zero, so the values must stay in this order if they are stored or
        /// compared as integers.
        /// </summary>
        Touch = 0,
        Btp,
        St6000
    }

    /// <summary>
    /// Log Areas Enum
    /// </summary>
    public enum LogArea
    {
        /// <summary>
        /// Selects which subsystem a log entry came from.
        /// </summary>
        Disk,
        FileIo,
        Web,
        Program,
        Bt,
        GUI,
        Wmi,
        Software,
        DEVICE
    }


    /// <summary>
    /// Log type enum
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Severity of a log entry; listed from least to most severe.
        /// </summary>
        Warning,
        Error,
        Exception,
        CRITICAL
    }

    /// <summary>
    /// delegate to call when usb device added, the subscriber
    /// code should test the Tag property and decide if it needs
    /// to process that device event.
    /// </summary>
    /// <param name="e"></param>
    public delegate void OnUsbDeviceArrivedHandler(clsDriveEvent e);
}
