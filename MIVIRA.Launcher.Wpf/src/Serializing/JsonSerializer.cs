/*
 * ISerializer over Newtonsoft.Json with default settings, writing indented JSON and reading it
 * back into the requested type.
 */
using MIVIRA.Launcher.Core.Serializing;
using Newtonsoft.Json;

namespace MIVIRA.Launcher.Wpf.Serializing
{
    public class JsonSerializer : ISerializer
    {
        public string Serialize<T>(T value)
        {
            return JsonConvert.SerializeObject(value, Formatting.Indented);
        }

        public T Deserialize<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
