using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using MIVIRA.Launcher.Core.Logging;
using MIVIRA.Launcher.Wpf.Utilities.HttpServer;

namespace MIVIRA.Launcher.Wpf.Utilities
{
    // The sign-in page in the browser posts its answer back to a listener of this launcher.
    public static class Login
    {
        private static RequestHttpListener _listener;

        public static void StartLoginProcess(string loginUrl, Action<string> onToken, ILogger logger, Func<Task> updateLauncher)
        {
            _listener?.Stop();
            _listener = new RequestHttpListener((request, response) =>
            {
                // The login page asks for it when this launcher may no longer sign in.
                if (request.Path == "/update")
                {
                    logger.Info("The login page asks for a Launcher update.");
                    updateLauncher().ContinueWith(task => logger.Error(task.Exception, "Could not update the Launcher."), TaskContinuationOptions.OnlyOnFaulted);
                    return false;
                }

                if (string.IsNullOrEmpty(request.Body))
                    return true;

                Application.Current.Dispatcher.BeginInvoke(new Action(() => onToken(request.Body)));
                return false;
            });
            _listener.Start();
            Process.Start(loginUrl + "&callback=" + Uri.EscapeDataString(_listener.ListenerUrl));
        }

        public static void StartLogoutProcess(string url)
        {
            Process.Start(url);
        }
    }
}
