/*
 * Creates a visible tray icon with the default application icon and shows balloons from it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MIVIRA.Launcher.Notifications
{
    // Tray balloons.
    public class NotificationManager
    {
        private readonly NotifyIcon _notifyIcon;

        public NotificationManager(string appName)
        {
            _notifyIcon = new NotifyIcon { Icon = SystemIcons.Application, Text = appName, Visible = true };
        }

        /// <summary>
        /// True only on Windows NT platforms.
        /// </summary>
        public static bool AreNotificationsSupported => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public void Show(string title, string text)
        {
            // Shown with a 5000 ms timeout and the info icon.
            _notifyIcon.ShowBalloonTip(5000, title, text, ToolTipIcon.Info);
        }
    }
}
