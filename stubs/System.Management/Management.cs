// Stand-in for WMI (System.Management), which Mono cannot serve: only the types and members that
// TSDManager calls. Win32_DiskDrive answers come from the USB stand-in folder TSD_USB_DIR, where
// disk N is the raw image file "PhysicalDrive<N>" and its properties are the "Name=Value" lines of
// "PhysicalDrive<N>.wmi" (Caption, PNPDeviceID, Model, LogicalDisks, ...). Every other class
// answers nothing. Event watchers poll that folder on their WITHIN interval.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class PropertyData
    {
        public string Name { get; private set; }
        public object Value { get; private set; }
        internal PropertyData(string name, object value) { Name = name; Value = value; }
    }

    public class PropertyDataCollection : IEnumerable<PropertyData>
    {
        readonly List<PropertyData> _items;
        internal PropertyDataCollection(List<PropertyData> items) { _items = items; }
        public IEnumerator<PropertyData> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ManagementBaseObject : IDisposable
    {
        readonly string _path;
        readonly List<PropertyData> _props = new List<PropertyData>();

        internal ManagementBaseObject(string path, IEnumerable<KeyValuePair<string, object>> props)
        {
            _path = path;
            foreach (var p in props) _props.Add(new PropertyData(p.Key, p.Value));
        }

        public PropertyDataCollection Properties { get { return new PropertyDataCollection(_props); } }

        /// <summary>Like WMI, a name the class does not have throws "Not found".</summary>
        public object GetPropertyValue(string propertyName)
        {
            var p = _props.FirstOrDefault(t => string.Equals(t.Name, propertyName, StringComparison.OrdinalIgnoreCase));
            if (p == null) throw new ManagementException("Not found");
            return p.Value;
        }

        public object this[string propertyName] { get { return GetPropertyValue(propertyName); } }

        public override string ToString() { return _path; }

        public void Dispose() { }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string path, IEnumerable<KeyValuePair<string, object>> props) : base(path, props) { }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
    {
        readonly List<ManagementObject> _items;
        internal ManagementObjectCollection(List<ManagementObject> items) { _items = items; }
        public int Count { get { return _items.Count; } }
        public IEnumerator<ManagementObject> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public void Dispose() { }
    }

    public class ConnectionOptions
    {
        public bool EnablePrivileges { get; set; }
    }

    public class ManagementScope
    {
        /// <summary>
        /// The path is ignored and Connect does nothing, unlike WMI, which connects to that
        /// namespace and throws if it cannot; EnablePrivileges is stored but never read here.
        /// </summary>
        public ManagementScope(string path) { Options = new ConnectionOptions(); }
        public ConnectionOptions Options { get; set; }
        public void Connect() { }
    }

    public class ManagementOperationObserver { }

    public class ObjectQuery
    {
        public ObjectQuery() { }
        public ObjectQuery(string queryString) { QueryString = queryString; }
        public virtual string QueryString { get; set; }
    }

    public class SelectQuery : ObjectQuery
    {
        public SelectQuery(string queryString) : base(queryString) { }
    }

    public class EventQuery : ObjectQuery
    {
        public EventQuery() { }
        public EventQuery(string queryString) : base(queryString) { }
    }

    public class WqlEventQuery : EventQuery
    {
        public WqlEventQuery() { }
        public WqlEventQuery(string queryString) : base(queryString) { }
        public string EventClassName { get; set; }
        public TimeSpan WithinInterval { get; set; }
        public string Condition { get; set; }

        /// <summary>The polling interval: WithinInterval, else the query's "WITHIN n".</summary>
        internal TimeSpan Interval
        {
            get
            {
                if (WithinInterval > TimeSpan.Zero) return WithinInterval;
                var m = Regex.Match(QueryString ?? "", @"WITHIN\s+(\d+)", RegexOptions.IgnoreCase);
                return TimeSpan.FromSeconds(m.Success ? int.Parse(m.Groups[1].Value) : 1);
            }
        }

        internal string EventClass
        {
            get
            {
                if (!string.IsNullOrEmpty(EventClassName)) return EventClassName;
                var m = Regex.Match(QueryString ?? "", @"FROM\s+(\w+)", RegexOptions.IgnoreCase);
                return m.Success ? m.Groups[1].Value : "";
            }
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        readonly string _query;
        public ManagementObjectSearcher(string queryString) { _query = queryString; }
        /// <summary>
        /// The scope argument is ignored in this stub, so every search runs against TSD_USB_DIR,
        /// whereas WMI runs the query in the given namespace.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString) { _query = queryString; }
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) { _query = query.QueryString; }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(UsbFolder.Query(_query));
        }

        public void Dispose() { }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        public ManagementBaseObject NewEvent { get; private set; }
        internal EventArrivedEventArgs(ManagementBaseObject newEvent) { NewEvent = newEvent; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>
    /// Polls the USB stand-in folder on the query's interval. An __InstanceDeletionEvent watcher
    /// fires when a disk goes away; any other event class fires when a disk appears, with a
    /// TargetInstance whose Dependent names the disk's PNPDeviceID. Disks are told apart by
    /// Disk.Plug, so a tool swapped for another between two polls gives both events.
    /// </summary>
    public class ManagementEventWatcher
    {
        readonly WqlEventQuery _query;
        Thread _thread;
        volatile bool _running;

        public event EventArrivedEventHandler EventArrived;

        public ManagementEventWatcher(ManagementScope scope, EventQuery query) : this(query) { }
        public ManagementEventWatcher(EventQuery query) { _query = query as WqlEventQuery ?? new WqlEventQuery(query.QueryString); }

        public void Start()
        {
            _running = true;
            var known = UsbFolder.Disks().Values.ToDictionary(d => d.Plug);
            _thread = new Thread(() =>
            {
                bool removal = _query.EventClass.Equals("__InstanceDeletionEvent", StringComparison.OrdinalIgnoreCase);
                while (_running)
                {
                    Thread.Sleep(_query.Interval);
                    if (!_running) break;
                    var now = UsbFolder.Disks().Values.ToDictionary(d => d.Plug);
                    var changed = removal ? known.Keys.Except(now.Keys) : now.Keys.Except(known.Keys);
                    foreach (var plug in changed.ToList())
                    {
                        var disk = removal ? known[plug] : now[plug];
                        var target = new ManagementBaseObject("Win32_USBControllerDevice", new Dictionary<string, object>
                        {
                            { "Antecedent", @"\\" + Environment.MachineName + @"\root\cimv2:Win32_USBController.DeviceID=""USB""" },
                            { "Dependent", @"\\" + Environment.MachineName + @"\root\cimv2:Win32_PnPEntity.DeviceID=""" + disk.Get("PNPDeviceID").Replace(@"\", @"\\") + @"""" }
                        });
                        var ev = new ManagementBaseObject(_query.EventClass, new Dictionary<string, object> { { "TargetInstance", target } });
                        var handler = EventArrived;
                        if (handler != null) handler(this, new EventArrivedEventArgs(ev));
                    }
                    known = now;
                }
            });
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// Stop only clears the flag, unlike WMI, which cancels the subscription at once; the
        /// polling thread sees the flag after its current sleep and is not joined.
        /// </summary>
        public void Stop() { _running = false; }
    }

    /// <summary>The disks of TSD_USB_DIR and the WQL queries made about them.</summary>
    internal static class UsbFolder
    {
        internal class Disk
        {
            internal Dictionary<string, object> Props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            /// <summary>One plug-in: disk number, PNPDeviceID and the time the .wmi file was written.</summary>
            internal string Plug;
            internal string Get(string name) { object v; return Props.TryGetValue(name, out v) ? Convert.ToString(v) : ""; }
        }

        internal static Dictionary<int, Disk> Disks()
        {
            var result = new Dictionary<int, Disk>();
            string dir = Environment.GetEnvironmentVariable("TSD_USB_DIR");
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return result;
            foreach (var file in Directory.GetFiles(dir, "PhysicalDrive*"))
            {
                var m = Regex.Match(Path.GetFileName(file), @"^PhysicalDrive(\d+)$");
                if (!m.Success || !File.Exists(file + ".wmi")) continue;
                int index = int.Parse(m.Groups[1].Value);
                var disk = new Disk();
                try
                {
                    foreach (var line in File.ReadAllLines(file + ".wmi"))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) disk.Props[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
                catch (IOException) { continue; }
                long size = new FileInfo(file).Length;
                disk.Props["Index"] = (uint)index;
                disk.Props["DeviceID"] = @"\\.\PHYSICALDRIVE" + index;
                disk.Props["Name"] = @"\\.\PHYSICALDRIVE" + index;
                disk.Props["BytesPerSector"] = 512u;
                disk.Props["Size"] = (ulong)size;
                disk.Props["InterfaceType"] = "USB";
                disk.Plug = index + "|" + disk.Get("PNPDeviceID") + "|" + File.GetLastWriteTimeUtc(file + ".wmi").Ticks;
                result[index] = disk;
            }
            return result;
        }

        /// <summary>A WQL string literal's value: a backslash escapes the character after it.</summary>
        static string Unquote(string s) { return Regex.Replace(s, @"\\(.)", "$1"); }

        internal static List<ManagementObject> Query(string query)
        {
            var list = new List<ManagementObject>();
            query = query ?? "";
            var disks = Disks();
            // Only this one associators shape is answered, for partition 0 of a disk; its
            // LogicalDisks letters become Win32_LogicalDisk objects with just DeviceID and Name,
            // where WMI would resolve real partitions and volumes.
            var assoc = Regex.Match(query, @"ASSOCIATORS\s+OF\s*\{Win32_DiskPartition\.DeviceID='Disk #(\d+), Partition #0'\}", RegexOptions.IgnoreCase);
            if (assoc.Success)
            {
                Disk disk;
                if (disks.TryGetValue(int.Parse(assoc.Groups[1].Value), out disk))
                    foreach (var letter in disk.Get("LogicalDisks").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        list.Add(new ManagementObject(@"\\" + Environment.MachineName + @"\root\cimv2:Win32_LogicalDisk.DeviceID=""" + letter + @"""",
                            new Dictionary<string, object> { { "DeviceID", letter }, { "Name", letter } }));
                return list;
            }
            // Only SELECT * from Win32_DiskDrive with at most one equality test is understood,
            // compared case-insensitively as text; any other query, valid or not, gives an empty
            // list rather than WMI's results or its invalid-query ManagementException.
            var select = Regex.Match(query, @"^\s*SELECT\s+\*\s+FROM\s+Win32_DiskDrive\s*(?:where\s+(\w+)\s*=\s*'((?:\\'|[^'])*)')?\s*$", RegexOptions.IgnoreCase);
            if (!select.Success) return list;
            foreach (var pair in disks.OrderBy(d => d.Key))
            {
                if (select.Groups[1].Success && !string.Equals(pair.Value.Get(select.Groups[1].Value), Unquote(select.Groups[2].Value), StringComparison.OrdinalIgnoreCase))
                    continue;
                list.Add(new ManagementObject(@"\\" + Environment.MachineName + @"\root\cimv2:Win32_DiskDrive.DeviceID=""" + pair.Value.Get("DeviceID").Replace(@"\", @"\\") + @"""", pair.Value.Props));
            }
            return list;
        }
    }
}
