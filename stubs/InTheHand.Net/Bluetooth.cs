// Stand-in for the 32feet Bluetooth library (InTheHand.Net), which no registry here serves and
// whose Windows Bluetooth stack cannot run here: only the members TSDManager calls. A device
// "registers" its address by writing the file <TSD_BT_DIR>/<12 hex digits>.port holding the TCP
// port it listens on at 127.0.0.1; BluetoothClient.Connect reaches it there.
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;

namespace InTheHand.Net
{
    public class BluetoothAddress
    {
        readonly long _value;
        BluetoothAddress(long value) { _value = value; }

        /// <summary>Twelve hex digits, with or without ':' or '-' between the pairs.</summary>
        public static BluetoothAddress Parse(string address)
        {
            string hex = (address ?? "").Replace(":", "").Replace("-", "");
            long v;
            if (hex.Length != 12 || !long.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                throw new FormatException("Invalid Bluetooth address: " + address);
            return new BluetoothAddress(v);
        }

        public override bool Equals(object obj)
        {
            var other = obj as BluetoothAddress;
            return other != null && other._value == _value;
        }

        public override int GetHashCode() { return _value.GetHashCode(); }

        public override string ToString() { return _value.ToString("X12"); }
    }

    public class BluetoothEndPoint
    {
        public BluetoothEndPoint(BluetoothAddress address, Guid service) { Address = address; Service = service; }
        public BluetoothAddress Address { get; private set; }
        public Guid Service { get; private set; }
        public int Port { get; set; }
    }
}

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothService
    {
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }

    public static class BluetoothSecurity
    {
        /// <summary>Pairing needs no stack here; the request is accepted.</summary>
        public static bool PairRequest(BluetoothAddress device, string pin) { return true; }
    }
}

namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        public BluetoothDeviceInfo(BluetoothAddress address) { DeviceAddress = address; }
        public BluetoothAddress DeviceAddress { get; private set; }
    }

    public class BluetoothWin32AuthenticationEventArgs : EventArgs
    {
        public BluetoothWin32AuthenticationEventArgs(BluetoothDeviceInfo device) { Device = device; }
        public BluetoothDeviceInfo Device { get; private set; }
        public bool Confirm { get; set; }
    }

    /// <summary>Holds the handler; no pairing requests arrive without a Bluetooth stack.</summary>
    public class BluetoothWin32Authentication : IDisposable
    {
        readonly EventHandler<BluetoothWin32AuthenticationEventArgs> _handler;
        public BluetoothWin32Authentication(EventHandler<BluetoothWin32AuthenticationEventArgs> handler) { _handler = handler; }
        public void Dispose() { }
    }

    public class BluetoothClient : IDisposable
    {
        TcpClient _tcp;

        public bool Authenticate { get; set; }

        public void SetPin(string pin) { }

        /// <summary>Fails with a SocketException, as a real connect does, when no device is registered for the address.</summary>
        public void Connect(BluetoothEndPoint remoteEP)
        {
            string dir = Environment.GetEnvironmentVariable("TSD_BT_DIR") ?? "";
            string file = Path.Combine(dir, remoteEP.Address + ".port");
            int port;
            if (dir == "" || !File.Exists(file) || !int.TryParse(File.ReadAllText(file).Trim(), out port))
                throw new SocketException((int)SocketError.HostNotFound);
            var tcp = new TcpClient();
            tcp.Connect("127.0.0.1", port);
            _tcp = tcp;
        }

        public NetworkStream GetStream() { return _tcp.GetStream(); }

        public int Available { get { return _tcp == null ? 0 : _tcp.Available; } }

        public bool Connected { get { try { return _tcp != null && _tcp.Client != null && _tcp.Connected; } catch (ObjectDisposedException) { return false; } } }

        public string GetRemoteMachineName(BluetoothAddress device) { return device.ToString(); }

        public void Close() { if (_tcp != null) _tcp.Close(); }

        public void Dispose() { Close(); }
    }
}
