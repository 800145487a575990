/*
 * Downloads text and files over HTTP through one shared HttpClient, wrapping each download in
 * TaskUtils.GetWithRetry. File bodies are streamed in 64 KB chunks, and each chunk feeds both the
 * speed meter and the UpdatingContext's byte progress. A failed attempt takes its bytes back out
 * of that progress and rethrows, so progress stays correct across attempts. DownloadComplete is
 * raised only after a file download returns without throwing.
 */
using System;
using System.IO;
using System.Net.Http;
using MIVIRA.Launcher.Core.Client.IO;
using MIVIRA.Launcher.Utils;

namespace MIVIRA.Launcher.Core.Client.Advanced.IO.Chunked
{
    public class ChunkedDownloader : IDownloader
    {
        private const int ChunkSize = 64 * 1024;
        private static readonly HttpClient Client = new HttpClient();
        private readonly UpdatingContext _context;

        public ChunkedDownloader(UpdatingContext context)
        {
            _context = context;
        }

        public event EventHandler DownloadComplete;

        public DownloadSpeedMeter DownloadSpeedMeter { get; } = new DownloadSpeedMeter();

        public string DownloadString(string url)
        {
            return WithRetry(() => Client.GetStringAsync(url).GetAwaiter().GetResult());
        }

        public void DownloadFile(string url, string filePath)
        {
            WithRetry(() =>
            {
                long written = 0;

                try
                {
                    // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                    // rather than buffered in memory.
                    using (var response = Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
                    {
                        response.EnsureSuccessStatusCode();
                        Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                        // FileMode.Create on the output truncates any partial file left by a
                        // failed attempt, so each attempt writes from the start.
                        using (var input = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                        using (var output = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                        {
                            var buffer = new byte[ChunkSize];
                            int read;

                            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                output.Write(buffer, 0, read);
                                written += read;
                                DownloadSpeedMeter.AddBytes(read);
                                _context.AddProgress(read);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The next attempt starts the file again.
                    _context.AddProgress(-written);
                    _context.Logger?.Error(e, $"Download of {url} failed.");
                    throw;
                }

                // The value only satisfies WithRetry's Func<T> and is never read.
                return true;
            });

            DownloadComplete?.Invoke(this, EventArgs.Empty);
        }

        private T WithRetry<T>(Func<T> download)
        {
            // Passes one less than PatchDownloadAttempts (3 attempts gives 2), together with a
            // one-second TimeSpan.
            return TaskUtils.GetWithRetry(download, _context.Settings.PatchDownloadAttempts - 1, TimeSpan.FromSeconds(1));
        }
    }
}
