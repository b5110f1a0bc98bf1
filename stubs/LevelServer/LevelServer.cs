// Stand-in for the game's online level server: a small HTTP server on 127.0.0.1 that answers
// GET /files/dalehd/listfiles.php with the names of the level files in a local folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Serves the level list. The answer is the file names in the folder (not its subfolders), sorted
/// ordinally, joined by "\n" with no trailing newline and no "\r", as LevelEditor splits on '\n'.
/// The folder is read again for every request. A missing folder gives an empty list; any other
/// path gives 404. Point the game at it with Engine.hostAliases["levels.example"] = server.Host.
/// </summary>
public sealed class LevelServer : IDisposable
{
    public const string ListPath = "/files/dalehd/listfiles.php";

    private readonly TcpListener listener;
    private readonly Thread acceptThread;
    private volatile bool stopped;

    /// <summary>The folder whose files are listed.</summary>
    public string Folder { get; }

    /// <summary>The port it listens on, on 127.0.0.1.</summary>
    public int Port { get; }

    /// <summary>"127.0.0.1:PORT", the value for a host alias.</summary>
    public string Host { get { return "127.0.0.1:" + Port; } }

    /// <summary>"http://127.0.0.1:PORT/".</summary>
    public string BaseAddress { get { return "http://" + Host + "/"; } }

    /// <summary>The full address of the level list.</summary>
    public string ListUrl { get { return "http://" + Host + ListPath; } }

    private LevelServer(string folder)
    {
        Folder = Path.GetFullPath(folder);
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "LevelServer" };
        acceptThread.Start();
    }

    /// <summary>Starts serving the folder on a free port of 127.0.0.1.</summary>
    public static LevelServer Start(string folder)
    {
        if (folder == null) throw new ArgumentNullException(nameof(folder));
        return new LevelServer(folder);
    }

    public void Stop()
    {
        if (stopped) return;
        stopped = true;
        listener.Stop();
        acceptThread.Join(2000);
    }

    public void Dispose() { Stop(); }

    private void AcceptLoop()
    {
        while (!stopped)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (SocketException) { break; }
            catch (ObjectDisposedException) { break; }
            ThreadPool.QueueUserWorkItem(_ => Handle(client));
        }
    }

    private void Handle(TcpClient client)
    {
        using (client)
        {
            try
            {
                client.ReceiveTimeout = 5000;
                client.SendTimeout = 5000;
                NetworkStream stream = client.GetStream();
                string head = ReadHead(stream);
                if (head == null) return;
                string[] parts = head.Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
                if (parts.Length < 3)
                {
                    Respond(stream, "400 Bad Request", "bad request", false);
                    return;
                }
                string method = parts[0];
                string path = parts[1];
                int query = path.IndexOf('?');
                if (query >= 0) path = path.Substring(0, query);
                if (method != "GET" && method != "HEAD")
                {
                    Respond(stream, "405 Method Not Allowed", "method not allowed", false);
                }
                else if (path == ListPath)
                {
                    Respond(stream, "200 OK", ListFiles(), method == "HEAD");
                }
                else
                {
                    Respond(stream, "404 Not Found", "not found", method == "HEAD");
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }
    }

    /// <summary>Reads the request line and headers, up to the blank line (at most 16 KB).</summary>
    private static string ReadHead(NetworkStream stream)
    {
        StringBuilder text = new StringBuilder();
        byte[] buffer = new byte[1];
        while (text.Length < 16384)
        {
            int read = stream.Read(buffer, 0, 1);
            if (read == 0) break;
            text.Append((char)buffer[0]);
            if (text.Length >= 4 && text[text.Length - 1] == '\n' && text.ToString(text.Length - 4, 4) == "\r\n\r\n")
            {
                return text.ToString();
            }
        }
        return text.Length > 0 ? text.ToString() : null;
    }

    private string ListFiles()
    {
        if (!Directory.Exists(Folder)) return "";
        string[] files = Directory.GetFiles(Folder);
        for (int i = 0; i < files.Length; i++) files[i] = Path.GetFileName(files[i]);
        Array.Sort(files, StringComparer.Ordinal);
        return string.Join("\n", files);
    }

    private static void Respond(NetworkStream stream, string status, string body, bool headOnly)
    {
        byte[] content = Encoding.UTF8.GetBytes(body);
        string head = "HTTP/1.1 " + status + "\r\n"
            + "Content-Type: text/plain; charset=utf-8\r\n"
            + "Content-Length: " + content.Length + "\r\n"
            + "Connection: close\r\n\r\n";
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        if (!headOnly) stream.Write(content, 0, content.Length);
        stream.Flush();
    }
}
