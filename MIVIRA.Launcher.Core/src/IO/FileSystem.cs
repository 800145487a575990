/*
 * File-system helpers: sanitized path combining and a write probe for a directory.
 */
using System;
using System.IO;

namespace MIVIRA.Launcher.Core.IO
{
    public class FileSystem
    {
        public FilePath CombinePaths(string path1, string path2)
        {
            return new FilePath(PathsManager.Combine(path1, path2).SanitizePath());
        }

        public bool IsDirectoryWritable(string path, bool throwIfNotWritable)
        {
            try
            {
                Directory.CreateDirectory(path);
                // A random name avoids clashing with an existing file; the directory stays created
                // even when the probe fails.
                string probeFile = Path.Combine(path, Path.GetRandomFileName());
                File.WriteAllText(probeFile, string.Empty);
                File.Delete(probeFile);
                return true;
            }
            catch (Exception)
            {
                // Any failure, including creating the directory, is either rethrown or turned into
                // false.
                if (throwIfNotWritable)
                    throw;

                return false;
            }
        }
    }
}
