/*
 * Starts the WPF launcher as a single instance. It waits for a named mutex; if another instance
 * keeps it, that instance is signalled through a named event to come forward and this one shuts
 * down. The owning instance registers ClientService, creates the main window and listens for the
 * event. It also restores the window visibility saved in a temp file and releases the mutex on
 * exit.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Ioc;
using MIVIRA.Launcher.Wpf.Desktop;
using MIVIRA.Launcher.Wpf.Utilities.ApiClient;
using Newtonsoft.Json;
using MainWindow = MIVIRA.Launcher.Wpf.Windows.MainWindow;

namespace MIVIRA.Launcher.Wpf
{
    public partial class App : Application
    {
        /// <summary>
        /// Also names the foreground event and the state file, so all three must agree between
        /// instances.
        /// </summary>
        private const string InstanceName = "Expert 2.0 - Launcher";
        private Mutex _instanceMutex;

        public static ClientService ClientService => SimpleIoc.Default.GetInstance<ClientService>();

        // The window's visibility, written before a setup replaces this launcher.
        public static string LauncherMainWindowStateFilePath => Path.Combine(Path.GetTempPath(), InstanceName + ".state.json");

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // A restarting launcher may still be closing, hence the wait.
            _instanceMutex = MutexHelper.CreateApplicationMutex(InstanceName, TimeSpan.FromSeconds(5));

            if (_instanceMutex == null)
            {
                if (EventWaitHandle.TryOpenExisting(InstanceName + " - foreground", out var firstInstance))
                    firstInstance.Set();

                Shutdown();
                return;
            }

            SimpleIoc.Default.Register<ClientService>();

            var window = new MainWindow();
            MainWindow = window;
            var bringToForeground = new EventWaitHandle(false, EventResetMode.AutoReset, InstanceName + " - foreground");
            // Timeout -1 waits forever, and executeOnlyOnce false re-arms the wait after each
            // signal; the callback runs on a pool thread, hence Dispatcher.Invoke.
            ThreadPool.RegisterWaitForSingleObject(bringToForeground, (state, timedOut) => Dispatcher.Invoke(window.BringToForeground), null, -1, false);

            var visibility = Visibility.Visible;

            if (File.Exists(LauncherMainWindowStateFilePath))
            {
                visibility = JsonConvert.DeserializeObject<Visibility>(File.ReadAllText(LauncherMainWindowStateFilePath));
                // Deleted so that only the next start after it was written reads it.
                File.Delete(LauncherMainWindowStateFilePath);
            }

            // Only Hidden keeps the window unshown; Collapsed still shows it.
            if (visibility != Visibility.Hidden)
                window.Show();

            window.ChangeAppLogo(new BitmapImage(new Uri("pack://application:,,,/Resources/logo.png")));
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (_instanceMutex != null)
                MutexHelper.ReleaseApplicationMutex(_instanceMutex);

            base.OnExit(e);
        }
    }
}
