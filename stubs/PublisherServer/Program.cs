// Stand-in for the publisher's licence server (activate.php, check.php, upgradeToHigherOrder.php).
// It always refuses: a request missing one of its parameters gets an error, every other request is not activated.
// Clients reach it as an HTTP proxy (http_proxy=http://127.0.0.1:<port>), so request lines carry absolute URIs;
// HttpListener refuses those for another host, hence this plain TcpListener. Usage: PublisherServer <port>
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
        { "activate.php", new[] { "key", "auth", "type", "package", "v2", "r" } },
        { "check.php", new[] { "ID", "auth", "type", "package", "verif", "v2", "r" } },
        { "upgradeToHigherOrder.php", new[] { "ID", "auth", "type", "package", "verif", "v2", "r" } },
    };

    public static void Main(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("PublisherServer stand-in listening on " + listener.LocalEndpoint);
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
            string[] target = (requestLine.Length > 1 ? requestLine[1] : "").Split('?', 2);
            HashSet<string> parameters = (target.Length > 1 ? target[1] : "").Split('&').Select(p => p.Split('=')[0]).ToHashSet();
            string script = Required.Keys.FirstOrDefault(name => requestLine[0] == "GET" && target[0].EndsWith("/" + name));
            string status = "200 OK";
            string body = "{\"error\":false,\"activated\":false,\"id\":0,\"metadata\":\"ACTIVATION_FAIL\"}";
            if (script == null)
            {
                status = "404 Not Found";
                body = "";
            }
            else if (Required[script].Any(name => !parameters.Contains(name)))
            {
                body = "{\"error\":true,\"activated\":false,\"id\":0,\"metadata\":\"MISSING_PARAMETER\"}";
            }
            byte[] content = Encoding.UTF8.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
        }
    }
}
