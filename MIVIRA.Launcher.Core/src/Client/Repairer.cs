/*
 * Repairs the installed latest build by re-downloading files that are missing or have the wrong
 * size, writing straight over them in the app folder.
 */
using System.Collections.Generic;

namespace MIVIRA.Launcher.Core.Client
{
    public class Repairer : UpdateStep
    {
        public Repairer(UpdatingContext context) : base(context)
        {
        }

        public bool IsRepairNeeded()
        {
            return GetDamagedEntries().Count > 0;
        }

        internal override void Run()
        {
            Context.DownloadEntries(GetDamagedEntries(), $"builds/{Context.LatestVersion}/files", Context.Settings.GetAppPath());
        }

        // Only the latest version is repaired; an older one is replaced by the Updater.
        private List<BuildDefinitionEntry> GetDamagedEntries()
        {
            var localVersion = Context.GetLocalVersion();

            // With no version file, or any version other than the latest, the list is empty, so
            // IsRepairNeeded is false and Run downloads nothing.
            if (localVersion == null || localVersion.CompareTo(Context.LatestVersion) != 0)
                return new List<BuildDefinitionEntry>();

            return Context.GetChangedEntries(Context.LatestDefinition, Context.Settings.GetAppPath(), false);
        }
    }
}
