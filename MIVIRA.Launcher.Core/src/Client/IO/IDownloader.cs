/*
 * Download contract used by UpdatingContext: strings for JSON documents, and files saved to disk.
 */
using System;

namespace MIVIRA.Launcher.Core.Client.IO
{
    public interface IDownloader
    {
        event EventHandler DownloadComplete;

        DownloadSpeedMeter DownloadSpeedMeter { get; }

        string DownloadString(string url);

        void DownloadFile(string url, string filePath);
    }
}
