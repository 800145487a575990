/*
 * Window helpers: whether any of this app's windows is active, and bringing another process's main
 * window forward through user32.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace MIVIRA.Launcher.Wpf.Desktop
{
    public static class ProcessHelper
    {
        private const int SwRestore = 9;

        public static bool IsApplicationActive()
        {
            // False when the app has no window open.
            return Application.Current.Windows.OfType<Window>().Any(window => window.IsActive);
        }

        public static void SwitchToProcessWindow(Process process)
        {
            IntPtr handle = process.MainWindowHandle;
            // SW_RESTORE (9) un-minimizes the window first, then SetForegroundWindow activates it;
            // both results are ignored.
            ShowWindow(handle, SwRestore);
            SetForegroundWindow(handle);
        }

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr handle, int command);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr handle);
    }
}
