// Stand-in for the game's online level server: a small HTTP server on this machine's loopback that
// answers GET /files/dalehd/listfiles.php with the names of the files in a folder, one a line, and
// stores a POST to /files/dalehd/upload.php (form fields "file" and "level") in that folder,
// answering it with the new list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// Serves the level list of a folder, read again for every request, and stores uploads in it;
/// any other path gives 404.
/// Point the game at it with Engine.hostAliases["levels.example"] = server.Host.
/// </summary>
public sealed class LevelServer : IDisposable
{
    const string ListPath = "/files/dalehd/listfiles.php";
    const string UploadPath = "/files/dalehd/upload.php";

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
                int length = 0;
                string header;
                while (!string.IsNullOrEmpty(header = reader.ReadLine())) {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15));
                }
                bool upload = request[0] == "POST" && request.Length > 1 && request[1] == UploadPath;
                if (upload) {
                    // A form-urlencoded body is ASCII, so its characters are its bytes.
                    char[] form = new char[length];
                    for (int read = 0; read < length; ) read += reader.Read(form, read, length - read);
                    Dictionary<string, string> fields = new string(form).Split('&').Select(f => f.Split('=')).ToDictionary(f => WebUtility.UrlDecode(f[0]), f => WebUtility.UrlDecode(f[1]));
                    File.WriteAllText(Path.Combine(folder, Path.GetFileName(fields["file"])), fields["level"]);
                }
                bool found = upload || (request.Length > 1 && request[1] == ListPath);
                string list = Directory.Exists(folder) ? string.Join("\n", Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal)) : "";
                byte[] body = Encoding.UTF8.GetBytes(found ? list : "not found");
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
