/*
 * Sets the execute bit on Unix by running chmod.
 */
using System;
using System.Diagnostics;

namespace MIVIRA.Launcher.Wpf.Desktop
{
    public static class PrivilegesSetter
    {
        public static void EnsureExecutePrivileges(string filePath)
        {
            // Windows needs no execute bit.
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return;

            // Blocks until chmod exits, so the mode is already set when this returns.
            Process.Start("chmod", $"+x \"{filePath}\"").WaitForExit();
        }
    }
}
