// Stand-in for the TSD-100 tool.
//   usb --serial S --version V --mac M [--caption C] [--paycode HEX] [--paycrc HEX] [--index N]
//     plugs the tool in on USB: writes disk N (first free from 1) into TSD_USB_DIR in the card
//     layout of DeviceLibrary.Card, then stays running as the tool: when the program writes the
//     reset block into the last sector, the tool restarts (the disk goes away for 12 s and comes
//     back). Deleting the disk file unplugs it and ends the command.
//   bt --mac M --report FILE
//     registers M in TSD_BT_DIR, accepts the program's connection and plays the device side of
//     FastCom: DUMMYREQUEST, SENDBLOCKs carrying FILE, SAVEDATA, each waiting for its answer;
//     prints what it receives. Ctrl-C stops it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Program
{
    const byte STX = 0x02, ETX = 0x03, HDR = 0xFF;

    static int Main(string[] args)
    {
        var opt = new Dictionary<string, string>();
        for (int i = 1; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
        if (args.Length > 0 && args[0] == "usb") return Usb(opt);
        if (args.Length > 0 && args[0] == "bt") return Bluetooth(opt);
        Console.Error.WriteLine("usage: TsdDevice usb --serial S --version V --mac M [--caption C] [--paycode HEX] [--paycrc HEX] [--index N]\n       TsdDevice bt --mac M --report FILE");
        return 2;
    }

    static string Get(Dictionary<string, string> opt, string key, string def)
    {
        string v;
        return opt.TryGetValue(key, out v) ? v : def;
    }

    static int Usb(Dictionary<string, string> opt)
    {
        string dir = Environment.GetEnvironmentVariable("TSD_USB_DIR");
        if (string.IsNullOrEmpty(dir)) { Console.Error.WriteLine("TSD_USB_DIR is not set"); return 2; }
        Directory.CreateDirectory(dir);
        int index = int.Parse(Get(opt, "index", "0"));
        if (index == 0) for (index = 1; File.Exists(Path.Combine(dir, "PhysicalDrive" + index)); index++) { }
        string disk = Path.Combine(dir, "PhysicalDrive" + index);
        string serial = Get(opt, "serial", "TSD0000001");
        byte[] image = new byte[1024 * 1024];
        string info = "TSD-INFO\nSerial=" + serial + "\nName=TSD-100\nMac=" + Get(opt, "mac", "001122334455").Replace(":", "").ToUpper()
            + "\nLanguage=EN\nBrand=-\nPayCode=" + Get(opt, "paycode", "00000000") + "\nPayCrc=" + Get(opt, "paycrc", "00000000") + "\n";
        Encoding.ASCII.GetBytes(info).CopyTo(image, 0);
        Encoding.ASCII.GetBytes("UPDATE").CopyTo(image, 2 * 512);
        Encoding.ASCII.GetBytes(Get(opt, "version", "002.00")).CopyTo(image, 2 * 512 + 16);
        File.WriteAllLines(disk + ".wmi", new[] {
            "Caption=" + Get(opt, "caption", "TPMS TSD-100 USB Device"),
            "Model=" + Get(opt, "caption", "TPMS TSD-100 USB Device"),
            "PNPDeviceID=USBSTOR\\DISK&VEN_TSD&PROD_TPMS\\" + serial,
            "Description=Disk drive", "MediaType=Removable Media" });
        File.WriteAllBytes(disk + ".tmp", image);
        File.Move(disk + ".tmp", disk);
        Console.WriteLine("plugged {0} (serial {1})", disk, serial);
        while (File.Exists(disk))
        {
            Thread.Sleep(500);
            byte[] last = new byte[512];
            try
            {
                using (var f = new FileStream(disk, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    f.Seek(-512, SeekOrigin.End);
                    f.Read(last, 0, 512);
                    if (last.All(b => b == 0)) continue;
                    f.Seek(-512, SeekOrigin.End);
                    f.Write(new byte[512], 0, 512);
                }
            }
            catch (IOException) { continue; }
            Console.WriteLine("reset block received: {0}; restarting", BitConverter.ToString(last, 0, 11));
            File.Move(disk, disk + ".off");
            Thread.Sleep(12000);
            File.Move(disk + ".off", disk);
            Console.WriteLine("back on USB");
        }
        File.Delete(disk + ".wmi");
        Console.WriteLine("unplugged {0}", disk);
        return 0;
    }

    static int Bluetooth(Dictionary<string, string> opt)
    {
        string dir = Environment.GetEnvironmentVariable("TSD_BT_DIR");
        if (string.IsNullOrEmpty(dir)) { Console.Error.WriteLine("TSD_BT_DIR is not set"); return 2; }
        Directory.CreateDirectory(dir);
        byte[] report = File.ReadAllBytes(Get(opt, "report", "report.txt"));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string reg = Path.Combine(dir, Get(opt, "mac", "001122334455").Replace(":", "").ToUpper() + ".port");
        File.WriteAllText(reg, ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
        Console.CancelKeyPress += (s, e) => File.Delete(reg);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(reg);
        Console.WriteLine("registered {0}", reg);
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream ns = client.GetStream())
            {
                Console.WriteLine("program connected");
                try
                {
                    Thread.Sleep(1000);
                    Send(ns, 0x10, new byte[0]);
                    Expect(ns, 0x10);
                    for (int i = 0; i < report.Length; i += 240)
                    {
                        Send(ns, 0x13, report.Skip(i).Take(240).ToArray());
                        Expect(ns, 0x00);
                    }
                    Send(ns, 0x14, new byte[0]);
                    Expect(ns, 0x00);
                    Console.WriteLine("report sent ({0} bytes)", report.Length);
                    while (Receive(ns) >= 0) { }
                }
                catch (IOException) { }
                Console.WriteLine("program disconnected");
            }
        }
    }

    /// <summary>Device frame: STX HDR len-hi len-lo cmd data checksum ETX.</summary>
    static void Send(NetworkStream ns, byte cmd, byte[] data)
    {
        var f = new List<byte> { HDR, (byte)(data.Length >> 8), (byte)(data.Length & 0xFF), cmd };
        f.AddRange(data);
        byte chk = (byte)f.Sum(b => b);
        f.Insert(0, STX);
        f.Add(chk);
        f.Add(ETX);
        ns.Write(f.ToArray(), 0, f.Count);
        Console.WriteLine("sent cmd 0x{0:X2}, {1} data bytes", cmd, data.Length);
    }

    /// <summary>Waits for the answer cmd, printing the frames (such as RESET) that come before it.</summary>
    static void Expect(NetworkStream ns, int cmd)
    {
        int got;
        while ((got = Receive(ns)) != cmd)
            if (got == -1) throw new IOException("link closed");
    }

    /// <summary>Program frame: STX HDR 0x00 len-hi len-lo cmd data checksum ETX. Returns cmd, -1 when the link closes.</summary>
    static int Receive(NetworkStream ns)
    {
        int b;
        while ((b = ns.ReadByte()) != STX) if (b < 0) return -1;
        var f = new List<byte>();
        for (int i = 0; i < 5; i++) f.Add(Read(ns));
        int len = (f[2] << 8) | f[3];
        for (int i = 0; i < len; i++) f.Add(Read(ns));
        byte chk = Read(ns), etx = Read(ns);
        bool ok = f[0] == HDR && chk == (byte)f.Sum(x => x) && etx == ETX;
        Console.WriteLine("received cmd 0x{0:X2}, {1} data bytes [{2}] {3}", f[4], len, BitConverter.ToString(f.Skip(5).ToArray()), ok ? "ok" : "BAD FRAME");
        return ok ? f[4] : -2;
    }

    static byte Read(NetworkStream ns)
    {
        int b = ns.ReadByte();
        if (b < 0) throw new IOException("link closed");
        return (byte)b;
    }
}
