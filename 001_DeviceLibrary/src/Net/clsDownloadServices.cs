using System;

namespace DeviceLibrary.Net
{
    /*Download Complete Delegate*/
    public delegate void DownloadCompleteHandler(EventArgs e);

    /* Download Progress Delegate */
    public delegate void DownloadProgressHandler(int perc, EventArgs e);

    /// <summary>
    /// Download status enum
    /// </summary>
    public enum DowloadStatus { Idle, Checking, Downloading, Error };

    /// <summary>
    /// download progress status
    /// </summary>
    /// <param name="status"></param>
    public delegate void ProgressStatusHandler(DowloadStatus status);

}
