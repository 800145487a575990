/*
 * Reports whether a network connection is up and whether a GET to a URL succeeds.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;

namespace MIVIRA.Launcher.Core.Client.IO
{
    public class NetworkChecker : INetworkChecker
    {
        private static readonly HttpClient Client = new HttpClient();

        public bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public bool IsRemoteServiceAvailable(string url, out Exception exception)
        {
            exception = null;

            try
            {
                // A non-success status throws here and lands in the catch like a network failure,
                // so exception stays null only when true is returned.
                using (var response = Client.GetAsync(url).GetAwaiter().GetResult())
                    response.EnsureSuccessStatusCode();

                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }
    }
}
