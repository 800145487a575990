/*
 * Status code and text reply a handler fills in; defaults 200 and empty.
 */
namespace MIVIRA.Launcher.Wpf.Utilities.HttpServer
{
    public class HttpResponse
    {
        public int StatusCode { get; set; } = 200;
        public string Body { get; set; } = string.Empty;
    }
}
