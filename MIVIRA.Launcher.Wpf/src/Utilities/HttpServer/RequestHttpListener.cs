/*
 * Serves HTTP on a loopback port chosen at construction, handing each request's path and text body
 * to a handler that fills in the reply. Start opens the listener and loops on a pool thread,
 * handling one request at a time: read, handle, write the body as UTF-8, close. A false return
 * from the handler ends the loop after that reply and closes the listener. Stop closes it from
 * outside, which makes the pending wait throw so the loop returns.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace MIVIRA.Launcher.Wpf.Utilities.HttpServer
{
    // Answers requests on a free local port until the handler returns false.
    public class RequestHttpListener
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<HttpRequest, HttpResponse, bool> _handler;

        public RequestHttpListener(Func<HttpRequest, HttpResponse, bool> handler)
        {
            _handler = handler;
            // Port 0 lets the system choose a free port; the probe is stopped right after its
            // number is read so the listener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            ListenerUrl = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(ListenerUrl);
        }

        public string ListenerUrl { get; }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            bool listening = true;

            while (listening)
            {
                HttpListenerContext context;

                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }

                var request = new HttpRequest { Path = context.Request.Url.AbsolutePath };

                using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
                    request.Body = reader.ReadToEnd();

                var response = new HttpResponse();
                listening = _handler(request, response);

                var body = Encoding.UTF8.GetBytes(response.Body);
                context.Response.StatusCode = response.StatusCode;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }

            Stop();
        }
    }
}
