/*
 * Installs the latest build into the app folder when the recorded local version is missing or
 * older.
 */
using System.IO;

namespace MIVIRA.Launcher.Core.Client
{
    public class Updater : UpdateStep
    {
        public Updater(UpdatingContext context) : base(context)
        {
        }

        public bool IsUpdateAvailable()
        {
            var localVersion = Context.GetLocalVersion();
            return localVersion == null || localVersion.CompareTo(Context.LatestVersion) < 0;
        }

        internal override void Run()
        {
            if (!IsUpdateAvailable())
                return;

            string appPath = Context.Settings.GetAppPath();
            Context.DownloadEntries(Context.GetChangedEntries(Context.LatestDefinition, appPath, true), $"builds/{Context.LatestVersion}/files", appPath);
            Directory.CreateDirectory(appPath);
            // Written last, so a failed download leaves the old version recorded; the folder is
            // created first in case nothing was downloaded.
            File.WriteAllText(Context.GetLocalVersionFilePath(), Context.LatestVersion.ToString());
        }
    }
}
