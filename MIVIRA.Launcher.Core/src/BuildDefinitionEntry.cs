/*
 * One listed file: path relative to its folder, byte length and lowercase SHA-256 hex hash.
 */
namespace MIVIRA.Launcher.Core
{
    public class BuildDefinitionEntry
    {
        public string RelativePath { get; set; }
        public long Size { get; set; }
        public string Hash { get; set; }
    }
}
