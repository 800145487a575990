/*
 * Talks to the launcher's web API over one HttpClient. Authenticate tests a token against the user
 * endpoint and stores it only on success. Every later request goes through Send, which adds a
 * bearer header while the stored token is valid. Get reads JSON replies, with 204 giving a default
 * value, while Post sends JSON and logs failures instead of throwing. Telemetry and reports are
 * fire-and-forget but tracked, so shutdown can wait for them with a timeout.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using MIVIRA.Launcher.Wpf.Localization;
using MIVIRA.Launcher.Wpf.Models;
using MIVIRA.Launcher.Wpf.WebServiceObjects;
using MIVIRA.Launcher.Wpf.Windows;

namespace MIVIRA.Launcher.Wpf.Utilities.ApiClient
{
    public class ClientService
    {
        /// <summary>
        /// The appended slash makes relative paths resolve beneath the configured path: base X/api/
        /// plus user gives X/api/user, but without the slash it gives X/user.
        /// </summary>
        private readonly HttpClient _client = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["ApiAdress"] + "/") };
        /// <summary>
        /// Guarded by locking the list itself; finished tasks are pruned whenever one is added.
        /// </summary>
        private readonly List<Task> _pendingRequests = new List<Task>();

        public enum AuthenticationResult
        {
            Ok,
            Unauthorized,
            Error
        }

        public event EventHandler UserAuthenticated;
        public event EventHandler UserLoggedOut;

        public Token Token { get; private set; } = new Token();

        public async Task<AuthenticationResult> Authenticate(TokenExternal token)
        {
            try
            {
                using (var response = await Send(HttpMethod.Get, "user", token))
                {
                    // A 401 is told apart from other failures; a connection failure also gives
                    // Error, while other exception types propagate.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                        return AuthenticationResult.Unauthorized;

                    if (!response.IsSuccessStatusCode)
                        return AuthenticationResult.Error;
                }
            }
            catch (HttpRequestException)
            {
                return AuthenticationResult.Error;
            }

            // Stored before the event, so handlers and later requests already see it in Token.
            Token = token;
            UserAuthenticated?.Invoke(this, EventArgs.Empty);
            return AuthenticationResult.Ok;
        }

        public void Logout()
        {
            Token = new Token();
            UserLoggedOut?.Invoke(this, EventArgs.Empty);
        }

        public Task<User> GetUser()
        {
            return Get<User>("user");
        }

        public Task<Contractor> GetContractor()
        {
            return Get<Contractor>("contractor");
        }

        // Relative URLs are the API's; a width or height of 0 keeps the image's own.
        public async Task<BitmapImage> GetImage(string url, int width, int height)
        {
            var bytes = await _client.GetByteArrayAsync(url);
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes during EndInit, so the memory stream is no longer needed; Freeze lets
            // other threads use the image.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(bytes);
            image.DecodePixelWidth = width;
            image.DecodePixelHeight = height;
            image.EndInit();
            image.Freeze();
            return image;
        }

        public async Task<ContentSlide[]> GetContentSlides()
        {
            // E.g. language en gives slides?language=en&destination=Launcher.
            var slides = await Get<ContentSlide[]>($"slides?language={LocalizationHelper.CurrentCulture}&destination={AdvertisementDestination.Launcher}");

            foreach (var slide in slides)
                slide.Image = new Lazy<Task<BitmapImage>>(() => GetImage(slide.ImageUrl, 0, 0));

            return slides;
        }

        // Null when no maintenance is announced.
        public Task<MaintenanceContent> GetMaintenance()
        {
            return Get<MaintenanceContent>("maintenance");
        }

        public void SendTelemetry(string name, string value)
        {
            AddPendingRequest(Post("telemetry", new { Name = name, Value = value }));
        }

        public void SendReport(string description, byte[] screenshotPng, string log)
        {
            // The screenshot bytes go out as a base64 JSON string.
            AddPendingRequest(Post("report", new { Description = description, Screenshot = screenshotPng, Log = log }));
        }

        public void WaitToCompletePendingRequests(TimeSpan timeout)
        {
            Task[] pendingRequests;

            // Snapshot taken under the lock, so new requests can still be added during the wait.
            lock (_pendingRequests)
                pendingRequests = _pendingRequests.ToArray();

            // A timeout returns with requests still running; Post catches all errors, so waiting
            // does not throw for them.
            Task.WaitAll(pendingRequests, timeout);
        }

        private void AddPendingRequest(Task request)
        {
            lock (_pendingRequests)
            {
                _pendingRequests.RemoveAll(pendingRequest => pendingRequest.IsCompleted);
                _pendingRequests.Add(request);
            }
        }

        private async Task Post(string path, object content)
        {
            try
            {
                using (var response = await Send(HttpMethod.Post, path, Token, content))
                    response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                // When MainWindow.Context or its Logger is null, nothing is logged.
                MainWindow.Context?.Logger?.Error(e, $"Could not send {path}.");
            }
        }

        private async Task<T> Get<T>(string path)
        {
            using (var response = await Send(HttpMethod.Get, path, Token))
            {
                response.EnsureSuccessStatusCode();
                // A non-2xx status throws HttpRequestException first; 204 returns default(T)
                // without reading a body.
                return response.StatusCode == HttpStatusCode.NoContent ? default(T) : await response.Content.ReadAsAsync<T>();
            }
        }

        private Task<HttpResponseMessage> Send(HttpMethod method, string path, Token token, object content = null)
        {
            var request = new HttpRequestMessage(method, path);

            // The token is a parameter so that Authenticate can test one before storing it.
            if (token.IsValid)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);

            if (content != null)
                request.Content = new ObjectContent<object>(content, new JsonMediaTypeFormatter());

            return _client.SendAsync(request);
        }
    }
}
