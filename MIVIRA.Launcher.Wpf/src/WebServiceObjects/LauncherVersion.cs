/*
 * A version, parsed from a JSON string such as "1.2.3", with a URL.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MIVIRA.Launcher.Wpf.WebServiceObjects
{
    public class LauncherVersion
    {
        [JsonConverter(typeof(VersionConverter))]
        public System.Version Version { get; set; }

        public string Url { get; set; }
    }
}
