/*
 * Fronts a clsWmiPoller: the constructor subscribes to it and starts monitoring at once, so
 * arrival and removal events can be raised as soon as the object exists, and close stops the
 * watchers. Events pass through unchanged, and GetDrives runs a fresh WMI query on every read.
 */
using System.Collections.Generic;

namespace DeviceLibrary
{
    public class clsDeviceLibrary
    {
        clsWmiPoller _monitor;
        public event OnUsbDeviceArrivedHandler OnUsbDevice;
        public event OnUsbDeviceArrivedHandler OnUsbRemoved;
        public bool busy { get; set; }

        public clsDeviceLibrary()
        {
            this._monitor = new clsWmiPoller();
            this._monitor.OnUsbDevice += new OnUsbDeviceArrivedHandler(_monitor_OnUsbDevice);
            this._monitor.OnUsbRemoved += new OnUsbDeviceArrivedHandler(_monitor_OnUsbRemoved);
            this._monitor.StartMonitoring();
        }

        public void close()
        {
            this._monitor.StopMonitoring();
        }

        /// <summary>
        /// The poller raises removals with a null argument, so handlers get null here.
        /// </summary>
        void _monitor_OnUsbRemoved(clsDriveEvent e)
        {
            if (OnUsbRemoved != null)
                OnUsbRemoved(e);
        }

        void _monitor_OnUsbDevice(clsDriveEvent e)
        {
            if (OnUsbDevice != null)
                OnUsbDevice(e);
        }


        public List<clsDiskDriveInfo> GetDrives
        {
            get
            {
                return clsWmiPoller.GetDriveList();
            }
        }
    }
}
