/*
 * Holds one received request's URL path and its body as text.
 */
namespace MIVIRA.Launcher.Wpf.Utilities.HttpServer
{
    public class HttpRequest
    {
        public string Path { get; set; }
        public string Body { get; set; }
    }
}
