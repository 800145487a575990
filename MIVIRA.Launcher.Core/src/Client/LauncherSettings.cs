/*
 * Plain settings holder whose getters derive local paths under RootPath and AppDataPath,
 * normalized by SanitizePath, and the remote builds index URL.
 */
using MIVIRA.Launcher.Core.IO;

namespace MIVIRA.Launcher.Core.Client
{
    public class LauncherSettings : ILauncherSettings
    {
        public string RemoteUrl { get; set; }
        public string RootPath { get; set; }
        public string AppDataPath { get; set; }
        public bool DebugMode { get; set; }
        public bool PatcherUpdaterSafeMode { get; set; }
        public int PatchDownloadAttempts { get; set; }
        public string LaunchArgumentParameter { get; set; }
        public string LaunchArgumentValue { get; set; }

        public string GetAppPath()
        {
            // E.g. RootPath C:\L\ combines to C:\L\App, which sanitizes to C:/L/App.
            return PathsManager.Combine(RootPath, "App").SanitizePath();
        }

        public string GetLogsDirectoryPath()
        {
            return PathsManager.Combine(RootPath, "Logs").SanitizePath();
        }

        public string GetLogsFilePath()
        {
            return PathsManager.Combine(GetLogsDirectoryPath(), "launcher.log").SanitizePath();
        }

        public string GetSettingsOverridePath()
        {
            return PathsManager.Combine(AppDataPath, "launcher_settings.json").SanitizePath();
        }

        public string GetRemoteBuildsIndexUrl()
        {
            // Joined with a literal slash, so a RemoteUrl of R gives R/builds/index.json;
            // RemoteUrl itself is not normalized.
            return $"{RemoteUrl}/builds/index.json";
        }
    }
}
