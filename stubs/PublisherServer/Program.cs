// Stand-in for the publisher's licence server (activate.php, check.php, upgradeToHigherOrder.php).
// It always refuses: each of the three scripts answers "not activated", whatever the request carries; any other
// path is not found.
// Clients reach it as an HTTP proxy (http_proxy=http://127.0.0.1:<port>), so request lines carry absolute URIs;
// HttpListener refuses those for another host, hence this plain TcpListener. Usage: PublisherServer <port>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Program
{
    private static readonly string[] Scripts = { "activate.php", "check.php", "upgradeToHigherOrder.php" };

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
            string path = (requestLine.Length > 1 ? requestLine[1] : "").Split('?')[0];
            bool script = requestLine[0] == "GET" && Scripts.Any(name => path.EndsWith("/" + name));
            string status = "200 OK";
            string body = "{\"error\":false,\"activated\":false,\"id\":0,\"metadata\":\"ACTIVATION_FAIL\"}";
            if (!script)
            {
                status = "404 Not Found";
                body = "";
            }
            byte[] content = Encoding.UTF8.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
        }
    }
}
