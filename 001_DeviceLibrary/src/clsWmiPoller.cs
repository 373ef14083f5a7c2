/*
 * Watches WMI for USB device changes and turns them into drive events. Each USB controller device
 * event queues the Dependent text in _drives and restarts a 3-second one-shot timer. When the
 * timer elapses with no newer event, each queued entry is resolved to a clsDiskDriveInfo and
 * non-drives are dropped. The queue is then cleared and OnUsbDevice is raised once with the batch.
 * Deletion of a USB hub raises OnUsbRemoved, and StartMonitoring must run before any event
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Timers;

namespace DeviceLibrary
{
    public class clsWmiPoller
    {

        ManagementEventWatcher watcher;
        ManagementEventWatcher removeWatcher;
        /// <summary>
        /// Last ManagementException caught by GetDriveList, shared by all instances.
        /// </summary>
        public static ManagementException _ex;
        public event OnUsbDeviceArrivedHandler OnUsbDevice;
        public event OnUsbDeviceArrivedHandler OnUsbRemoved;
        /// <summary>
        /// Queued device texts awaiting the timer; each appears at most once.
        /// </summary>
        List<string> _drives = new List<string>();
        // Taken by the timer handler and the event thread, which adds to _drives.
        object _lock = new object();
        System.Timers.Timer _timer = new System.Timers.Timer();

        public clsWmiPoller()
        {
            _timer.Interval = 3000;
            // One elapse per Start, so nothing fires again until the next USB event.
            _timer.AutoReset = false;
            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);

        }

        /// <summary>
        /// A disk whose details throw a ManagementException is left out, and the error is kept in
        /// _ex.
        /// </summary>
        public static List<clsDiskDriveInfo> GetDriveList()
        {
            List<clsDiskDriveInfo> list = new List<clsDiskDriveInfo>();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DiskDrive"))
            using (ManagementObjectCollection drives = searcher.Get())
            {
                foreach (ManagementObject drive in drives)
                {
                    try
                    {
                        clsDiskDriveInfo dInfo = new clsDiskDriveInfo(drive);
                        list.Add(dInfo);
                    }
                    catch (ManagementException erc)
                    {
                        _ex = erc;
                    }
                }
            }
            return list;
        }

        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Stop();
            List<clsDiskDriveInfo> list = new List<clsDiskDriveInfo>();
            // The lock is held through the WMI queries, so events arriving meanwhile wait to
            // queue.
            lock (_lock)
            {
                foreach (var instanceID in _drives)
                {
                    clsDiskDriveInfo dr = new clsDiskDriveInfo(instanceID);
                    if (dr._isDrive)
                        list.Add(dr);
                }
                _drives.Clear();
            }
            if (OnUsbDevice != null)
            {
                if (list.Count > 0)
                    OnUsbDevice(new clsDriveEvent(list));
            }
        }

        public void StopMonitoring()
        {
            // A watcher that StartMonitoring could not make is left out.
            if (removeWatcher != null)
                removeWatcher.Stop();
            if (watcher != null)
                watcher.Stop();
        }

        public void StartMonitoring()
        {
            ManagementScope scope = new ManagementScope(@"root\CIMV2");
            scope.Options.EnablePrivileges = true;
            try
            {
                WqlEventQuery q = new WqlEventQuery();
                // __InstanceOperationEvent also covers deletions and modifications, so those reach
                // WaitForUSBChangeEvent too; entries that no longer resolve to a drive are dropped
                // later.
                q.EventClassName = "__InstanceOperationEvent";
                // WMI checks for changes every 10 seconds, so with the timer an arrival can be
                // reported about 13 seconds late.
                q.WithinInterval = new TimeSpan(0, 0, 10);
                q.Condition = @"TargetInstance ISA 'Win32_USBControllerdevice'";
                watcher = new ManagementEventWatcher(scope, q);
                // register async. event handler
                watcher.EventArrived += new EventArrivedEventHandler(WaitForUSBChangeEvent);
                // start listening for events
                watcher.Start();


                WqlEventQuery removeQuery = new WqlEventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'");
                removeWatcher = new ManagementEventWatcher(removeQuery);
                removeWatcher.EventArrived += new EventArrivedEventHandler(DeviceRemovedEvent);
                // Start listening for events
                removeWatcher.Start();

            }
            catch (ManagementException err)
            {
                // If the second watcher fails, the first keeps running and removeWatcher stays
                // null, which StopMonitoring allows for.
                Console.WriteLine(err.Message);
            }
        }

        // Called when a drive is removed from the system
        public void DeviceRemovedEvent(object sender, EventArrivedEventArgs e)
        {
            // The argument is always null, so handlers cannot tell which device went and must not
            // read it.
            if (OnUsbRemoved != null)
                OnUsbRemoved(null);
        }

        // Called when a drive is added to the system
        public void WaitForUSBChangeEvent(object sender, EventArrivedEventArgs e)
        {
            // Stopping first makes the 3-second wait count from the latest event: events at 0 s
            // and 2 s fire the timer at about 5 s.
            _timer.Stop();
            List<clsDiskDriveInfo> result = new List<clsDiskDriveInfo>();

            foreach (PropertyData eventArg in e.NewEvent.Properties)
            {
                Console.WriteLine("\n======================================");

                var mo = eventArg.Value as ManagementBaseObject;
                if (mo != null)
                {
                    Console.WriteLine("--------------Properties------------------");
                    // An object without a Dependent value throws, and the error is ignored.
                    try
                    {
                        foreach (var prop in mo.Properties)
                        {
                            // Dependent is the device's WMI path, whose DeviceID= part the string
                            // constructor of clsDiskDriveInfo parses; it is read once per property
                            // but queued only once.
                            var PNPId = Convert.ToString(mo.GetPropertyValue("Dependent"));
                            lock (_lock)
                            {
                                if (!_drives.Contains(PNPId))
                                {
                                    _drives.Add(PNPId);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                Console.WriteLine("-----------------------------------------------");
            }
            _timer.Start();


        }
    }
}
