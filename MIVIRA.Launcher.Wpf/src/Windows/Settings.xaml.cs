/*
 * Shows the current debug and patcher safe-mode settings as check boxes. On Save it serializes
 * both into the settings override file, creating that file's folder first, then closes. The
 * settings in use are not changed here, and a box that is unchecked or indeterminate saves false.
 */
using System.IO;
using System.Windows;
using MIVIRA.Launcher.Wpf.Models;

namespace MIVIRA.Launcher.Wpf.Windows
{
    public partial class Settings
    {
        public Settings()
        {
            InitializeComponent();
            DebugModeCheckBox.IsChecked = MainWindow.Context.Settings.DebugMode;
            PatcherUpdaterSafeModeCheckBox.IsChecked = MainWindow.Context.Settings.PatcherUpdaterSafeMode;
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            var settingsOverride = new SettingsOverride
            {
                DebugMode = DebugModeCheckBox.IsChecked == true,
                PatcherUpdaterSafeMode = PatcherUpdaterSafeModeCheckBox.IsChecked == true
            };
            var overridePath = MainWindow.Context.Settings.GetSettingsOverridePath();

            Directory.CreateDirectory(Path.GetDirectoryName(overridePath));
            File.WriteAllText(overridePath, MainWindow.Context.Serializer.Serialize(settingsOverride));
            Close();
        }
    }
}
