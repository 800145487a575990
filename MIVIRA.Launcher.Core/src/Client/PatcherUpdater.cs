/*
 * Compares the updater definition with the files under RootPath by size and hash. In safe mode it
 * only marks changed files busy; otherwise it downloads them and swaps them in.
 */
using System.IO;
using MIVIRA.Launcher.Core.IO;

namespace MIVIRA.Launcher.Core.Client
{
    // Updates the launcher's own files under RootPath; a replaced file leaves the context dirty.
    public class PatcherUpdater : UpdateStep
    {
        public PatcherUpdater(UpdatingContext context) : base(context)
        {
        }

        internal override void Run()
        {
            string rootPath = Context.Settings.RootPath;
            var changedEntries = Context.GetChangedEntries(Context.UpdaterDefinition, rootPath, true);

            if (changedEntries.Count == 0)
                return;

            // Safe mode downloads nothing; each changed path is marked busy with the single
            // safe-mode definition.
            if (Context.Settings.PatcherUpdaterSafeMode)
            {
                var safeModeDefinition = Context.GetRemote<UpdaterSafeModeDefinition>("updater/safemode.json");
                changedEntries.ForEach(entry => Context.MarkBusy(PathsManager.Combine(rootPath, entry.RelativePath), safeModeDefinition));
                return;
            }

            // Every file is downloaded beside its target first, so a failed download throws before
            // any installed file is touched.
            Context.DownloadEntries(changedEntries, "updater/files", rootPath, ".download");

            foreach (var entry in changedEntries)
            {
                string filePath = PathsManager.Combine(rootPath, entry.RelativePath);

                if (File.Exists(filePath))
                {
                    // Deletes an earlier leftover so that File.Move cannot meet an existing
                    // target.
                    File.Delete(filePath + ".delete_me");
                    File.Move(filePath, filePath + ".delete_me");
                }

                File.Move(filePath + ".download", filePath);
                Context.MarkBusy(filePath);
            }
        }
    }
}
