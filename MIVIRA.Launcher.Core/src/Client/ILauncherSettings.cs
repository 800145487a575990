/*
 * Launcher configuration for the updater: remote and local roots, the debug and safe-mode flags,
 * the download attempt count, the launch argument pair, and the paths and URL derived from them.
 */
namespace MIVIRA.Launcher.Core.Client
{
    public interface ILauncherSettings
    {
        string RemoteUrl { get; set; }
        string RootPath { get; set; }
        string AppDataPath { get; set; }
        bool DebugMode { get; set; }
        bool PatcherUpdaterSafeMode { get; set; }
        int PatchDownloadAttempts { get; set; }
        string LaunchArgumentParameter { get; set; }
        string LaunchArgumentValue { get; set; }

        string GetAppPath();
        string GetLogsDirectoryPath();
        string GetLogsFilePath();
        string GetSettingsOverridePath();
        string GetRemoteBuildsIndexUrl();
    }
}
