/*
 * Builds a plain-text debug report of the environment, the settings and caller-supplied details.
 */
using System;
using System.Text;
using MIVIRA.Launcher.Core.Client;
using MIVIRA.Launcher.Core.Serializing;

namespace MIVIRA.Launcher.Core.Utilities
{
    public static class Debugger
    {
        public static string GenerateDebugReport(ILauncherSettings settings, string additionalInfo, ISerializer serializer)
        {
            // Lines in order: local time in round-trip O format, OS, CLR version, settings
            // serialized through the given serializer, then additionalInfo.
            return new StringBuilder()
                .AppendLine($"Date: {DateTime.Now:O}")
                .AppendLine($"OS: {Environment.OSVersion}")
                .AppendLine($"CLR: {Environment.Version}")
                .AppendLine($"Settings: {serializer.Serialize(settings)}")
                .AppendLine(additionalInfo)
                .ToString();
        }
    }
}
