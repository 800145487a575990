/*
 * Wraps a full path string, as built by FileSystem.CombinePaths.
 */
namespace MIVIRA.Launcher.Core.IO
{
    public class FilePath
    {
        public FilePath(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
