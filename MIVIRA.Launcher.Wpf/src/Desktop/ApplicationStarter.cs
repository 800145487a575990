/*
 * Starts an executable directly, not through the shell, from its own folder.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace MIVIRA.Launcher.Wpf.Desktop
{
    public static class ApplicationStarter
    {
        public static void StartApplication(string filePath, string arguments)
        {
            // The launcher names its own executable without extension ("Expert 2.0").
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && !filePath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                filePath += ".exe";

            // E.g. on Windows C:/A/app is started as C:/A/app.exe, with that file's folder as the
            // working directory.
            Process.Start(new ProcessStartInfo(filePath, arguments)
            {
                WorkingDirectory = Path.GetDirectoryName(filePath),
                UseShellExecute = false
            });
        }
    }
}
