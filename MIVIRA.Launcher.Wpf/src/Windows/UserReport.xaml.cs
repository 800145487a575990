/*
 * Sends a user report made of the typed description, the screenshot given at construction encoded
 * as PNG, and the full text of the log file, or empty text when there is none. A blank or
 * whitespace-only description makes Send do nothing and keep the window open; otherwise the window
 * closes after the send call.
 */
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace MIVIRA.Launcher.Wpf.Windows
{
    public partial class UserReport
    {
        private readonly BitmapSource _screenshot;

        public UserReport(BitmapSource screenshot)
        {
            InitializeComponent();
            _screenshot = screenshot;
        }

        private void SendButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(DescriptionTextBox.Text))
                return;

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(_screenshot));

            using (var screenshotPng = new MemoryStream())
            {
                encoder.Save(screenshotPng);
                var logsFilePath = MainWindow.Context.Settings.GetLogsFilePath();
                var log = File.Exists(logsFilePath) ? File.ReadAllText(logsFilePath) : string.Empty;
                App.ClientService.SendReport(DescriptionTextBox.Text, screenshotPng.ToArray(), log);
            }

            Close();
        }
    }
}
