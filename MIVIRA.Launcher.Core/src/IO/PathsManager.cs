/*
 * Thin path helpers over System.IO and Environment.
 */
using System;
using System.IO;

namespace MIVIRA.Launcher.Core.IO
{
    public static class PathsManager
    {
        public static string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        public static string GetSpecialPath(Environment.SpecialFolder folder)
        {
            return Environment.GetFolderPath(folder);
        }

        public static string SanitizePath(this string path)
        {
            // Turns backslashes into slashes and drops trailing ones, e.g. C:\a\b\ becomes C:/a/b.
            return path.Replace('\\', '/').TrimEnd('/');
        }
    }
}
