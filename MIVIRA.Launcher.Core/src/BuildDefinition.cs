/*
 * Lists the files, with size and hash, that make up one build.
 */
using System.Collections.Generic;

namespace MIVIRA.Launcher.Core
{
    public class BuildDefinition
    {
        public List<BuildDefinitionEntry> Entries { get; set; } = new List<BuildDefinitionEntry>();
    }
}
