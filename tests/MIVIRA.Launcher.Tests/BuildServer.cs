/*
 * Imitates the build server for tests: serves a folder over HTTP on a free loopback port until
 * disposed, and writes builds into it. Publish stores each file under the build's files folder. It
 * also writes a definition listing each path with its UTF-8 byte size and lowercase SHA-256 hex,
 * and a fresh builds/index.json naming every build folder. Requests are answered one at a time on
 * a pool thread: a pending failure gives 500, an existing file gives its bytes, and anything else
 * gives 404. FailNext sets, rather than adds to, the failures left for a path.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using MIVIRA.Launcher.Core;

namespace MIVIRA.Launcher.Tests;

// A folder in the build server's layout, served over HTTP on 127.0.0.1.
public sealed class BuildServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly Dictionary<string, int> _failures = new();

    public BuildServer(string folder)
    {
        Folder = folder;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
        probe.Stop();
        _listener.Prefixes.Add(Url + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    public string Folder { get; }
    public string Url { get; }

    // The next requests of that path answer 500.
    public void FailNext(string relativeUrl, int times)
    {
        lock (_failures)
            _failures[relativeUrl] = times;
    }

    // Writes the files and the definition of a build ("builds/1.0.0") or of the updater ("updater").
    public void Publish(string remoteFolder, Dictionary<string, string> files)
    {
        var definition = new BuildDefinition();

        foreach (var (relativePath, content) in files)
        {
            var bytes = Encoding.UTF8.GetBytes(content);
            Write($"{remoteFolder}/files/{relativePath}", bytes);
            definition.Entries.Add(new BuildDefinitionEntry
            {
                RelativePath = relativePath, Size = bytes.Length, Hash = Convert.ToHexStringLower(SHA256.HashData(bytes))
            });
        }

        Write($"{remoteFolder}/definition.json", JsonSerializer.SerializeToUtf8Bytes(definition));
        // The index is built after the definition is written, so it includes the build just
        // published; publishing "updater" rewrites it too.
        var versions = Directory.Exists(Path.Combine(Folder, "builds"))
            ? Directory.GetDirectories(Path.Combine(Folder, "builds")).Select(Path.GetFileName).ToArray()
            : [];
        Write("builds/index.json", JsonSerializer.SerializeToUtf8Bytes(versions));
    }

    public void Write(string relativeUrl, byte[] bytes)
    {
        var path = Path.Combine(Folder, relativeUrl);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, bytes);
    }

    public void Dispose() => _listener.Close();

    private async Task Serve()
    {
        while (true)
        {
            HttpListenerContext context;

            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }

            // Unescaping and trimming the leading slash make the path match FailNext keys:
            // "/builds/1.0.0/files/a.txt" becomes "builds/1.0.0/files/a.txt".
            var relativeUrl = Uri.UnescapeDataString(context.Request.Url!.AbsolutePath.TrimStart('/'));
            var path = Path.Combine(Folder, relativeUrl);

            if (TakeFailure(relativeUrl))
                context.Response.StatusCode = 500;
            else if (File.Exists(path))
                await context.Response.OutputStream.WriteAsync(await File.ReadAllBytesAsync(path));
            else
                context.Response.StatusCode = 404;

            context.Response.Close();
        }
    }

    private bool TakeFailure(string relativeUrl)
    {
        lock (_failures)
        {
            // A missing entry or a zero count lets the request through; FailNext(path, 2) fails
            // the next two requests, then files are served again.
            if (!_failures.TryGetValue(relativeUrl, out var times) || times == 0)
                return false;

            _failures[relativeUrl] = times - 1;
            return true;
        }
    }
}
