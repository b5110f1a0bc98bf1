// Stand-in for the game's online level server: a small HTTP server on this machine's loopback that
// answers GET /files/dalehd/listfiles.php with the names of the files in a folder, one a line.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// Serves the level list of a folder, read again for every request; any other path gives 404.
/// Point the game at it with Engine.hostAliases["levels.example"] = server.Host.
/// </summary>
public sealed class LevelServer : IDisposable
{
    const string ListPath = "/files/dalehd/listfiles.php";

    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly string folder;

    /// <summary>"127.0.0.1:PORT", the value for a host alias.</summary>
    public string Host { get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

    LevelServer(string folder)
    {
        this.folder = folder;
        listener.Start();
        Serve();
    }

    /// <summary>Starts serving the folder on a free port of 127.0.0.1.</summary>
    public static LevelServer Start(string folder) { return new LevelServer(folder); }

    public void Dispose() { listener.Stop(); }

    async void Serve()
    {
        while (true) {
            TcpClient client;
            try {
                client = await listener.AcceptTcpClientAsync();
            } catch (Exception) {
                return;
            }
            using (client) {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                bool found = request.Length > 1 && request[1] == ListPath;
                string list = Directory.Exists(folder) ? string.Join("\n", Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal)) : "";
                byte[] body = Encoding.UTF8.GetBytes(found ? list : "not found");
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
