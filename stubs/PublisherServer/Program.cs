// Stand-in for the publisher's licence server (activate.php, check.php, upgradeToHigherOrder.php).
// It always refuses: a request missing one of its parameters gets an error, every other request is not activated.
// Clients reach it as an HTTP proxy (http_proxy=http://127.0.0.1:<port>); it listens on the loopback address only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Program
{
    private static readonly Dictionary<string, string[]> Required = new Dictionary<string, string[]>
    {
        { "activate.php", new[] { "key", "auth", "type", "package" } },
        { "check.php", new[] { "ID", "auth", "type", "package", "verif" } },
        { "upgradeToHigherOrder.php", new[] { "ID", "auth", "type", "package", "verif" } },
    };

    public static void Main(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("PublisherServer stand-in listening on port " + ((IPEndPoint)listener.LocalEndpoint).Port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    private static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            string target = requestLine.Length > 1 ? requestLine[1] : "";
            string path = target.Split('?')[0];
            string query = target.Contains('?') ? target.Substring(target.IndexOf('?') + 1) : "";
            var parameters = query.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')[0]).ToHashSet();
            string script = Required.Keys.FirstOrDefault(name => path.EndsWith("/" + name));
            string status = "200 OK";
            string body;
            if (script == null)
            {
                status = "404 Not Found";
                body = "";
            }
            else if (Required[script].Any(name => !parameters.Contains(name)))
            {
                body = "{\"error\":true,\"activated\":false,\"id\":0,\"metadata\":\"MISSING_PARAMETER\"}";
            }
            else
            {
                body = "{\"error\":false,\"activated\":false,\"id\":0,\"metadata\":\"ACTIVATION_FAIL\"}";
            }
            byte[] content = Encoding.UTF8.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
        }
    }
}
