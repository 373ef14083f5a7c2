// Stand-in for the vendor's download and licence servers, reached through http_proxy: serves the
// files of a folder by their name (404 for what is not there) and refuses every licence query
// (.../_touchnetredirect.php) with a reply in clsPaymentData's format: status 1, device code 0, no
// licence data. Binds to 127.0.0.1 only and prints each request line.
// Usage: VendorServer <folder> <port>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Program
{
    static void Main(string[] args)
    {
        string folder = args[0];
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
        listener.Start();
        Console.WriteLine("VendorServer on 127.0.0.1:{0} serving {1}", args[1], Path.GetFullPath(folder));
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client, folder)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client, string folder)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine();
            if (requestLine == null) return;
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string[] parts = requestLine.Split(' ');
            string target = parts.Length > 1 ? parts[1] : "/";
            string path = target.Contains("://") ? new Uri(target).AbsolutePath : target.Split('?')[0];
            string name = Path.GetFileName(Uri.UnescapeDataString(path));
            int status = 200;
            byte[] body;
            if (name.Equals("_touchnetredirect.php", StringComparison.OrdinalIgnoreCase))
                body = Encoding.ASCII.GetBytes("1;0;-;0;");
            else if (name != "" && File.Exists(Path.Combine(folder, name)))
                body = File.ReadAllBytes(Path.Combine(folder, name));
            else
            {
                status = 404;
                body = Encoding.ASCII.GetBytes("Not found");
            }
            Console.WriteLine("{0} {1} -> {2}", DateTime.Now.ToString("HH:mm:ss"), requestLine, status);
            string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: application/octet-stream\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                status, status == 200 ? "OK" : "Not Found", body.Length);
            byte[] h = Encoding.ASCII.GetBytes(head);
            stream.Write(h, 0, h.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
