/*
 * Two flags matching DebugMode and PatcherUpdaterSafeMode in ILauncherSettings.
 */
namespace MIVIRA.Launcher.Wpf.Models
{
    public class SettingsOverride
    {
        public bool DebugMode { get; set; }
        public bool PatcherUpdaterSafeMode { get; set; }
    }
}
