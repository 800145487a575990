/*
 * Text serialization used for remote definitions, settings overrides and reports.
 */
namespace MIVIRA.Launcher.Core.Serializing
{
    public interface ISerializer
    {
        string Serialize<T>(T value);
        T Deserialize<T>(string text);
    }
}
