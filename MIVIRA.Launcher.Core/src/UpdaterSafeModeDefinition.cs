/*
 * Loaded from updater/safemode.json when PatcherUpdater runs in safe mode.
 */
namespace MIVIRA.Launcher.Core
{
    public class UpdaterSafeModeDefinition
    {
        public string ExecutableToRun { get; set; }
    }
}
