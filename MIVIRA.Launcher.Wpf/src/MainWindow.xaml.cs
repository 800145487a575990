/*
 * Main launcher window. The constructor builds an updating context from fixed settings, subscribes
 * to login and logout events, and starts background loops for the app update check, slide refill,
 * slide autoplay, maintenance notices and launcher self-update. The update loop checks network and
 * server reachability, then asks the repairer and updater whether work is needed; once the main
 * program is not running, it runs `_context.Update`, and progress flows back through
 * `UpdateProgressChanged` to the progress bar. The flags `_updatingProcessAlreadyRunning` and
 * `_updateAppAlreadyRunning` are shared state that stop the loops from starting overlapping work.
 * Starting the app needs a logged-in user; otherwise the OpenID login runs first and
 * `OAuthCallback` starts the app once authentication succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MIVIRA.Launcher.Core;
using MIVIRA.Launcher.Core.Client;
using MIVIRA.Launcher.Core.Client.Advanced.IO.Chunked;
using MIVIRA.Launcher.Core.Client.IO;
using MIVIRA.Launcher.Core.Client.Localization;
using MIVIRA.Launcher.Core.Client.Progresses;
using MIVIRA.Launcher.Core.IO;
using MIVIRA.Launcher.Core.Logging;
using MIVIRA.Launcher.Core.Serializing;
using MIVIRA.Launcher.Core.Utilities;
using MIVIRA.Launcher.Core.Versioning;
using MIVIRA.Launcher.Notifications;
using MIVIRA.Launcher.Wpf.Desktop;
using MIVIRA.Launcher.Wpf.Localization;
using MIVIRA.Launcher.Wpf.Logging;
using MIVIRA.Launcher.Wpf.Models;
using MIVIRA.Launcher.Wpf.Serializing;
using MIVIRA.Launcher.Wpf.Utilities;
using MIVIRA.Launcher.Wpf.Utilities.ApiClient;
using MIVIRA.Launcher.Wpf.Utilities.HttpServer;
using MIVIRA.Launcher.Wpf.WebServiceObjects;
using Newtonsoft.Json;
using GalaSoft.MvvmLight.Ioc;
using JsonSerializer = MIVIRA.Launcher.Wpf.Serializing.JsonSerializer;
using Debugger = MIVIRA.Launcher.Core.Utilities.Debugger;

namespace MIVIRA.Launcher.Wpf.Windows
{
    public partial class MainWindow
    {
        /// <summary>
        /// Executable name built from `_appName` in `CreateSettings`. It is combined with the app
        /// path when starting and when setting execute privileges.
        /// </summary>
        private string _appExecutableName;
        private string _appName;
        /// <summary>
        /// Static so the static `Context` property can expose it. It is created in `Initialize`,
        /// which runs in the constructor before any background loop starts.
        /// </summary>
        private static UpdatingContext _context;
        /// <summary>
        /// When true, a failed update still enables Start if a local version exists.
        /// `CreateSettings` sets it to false.
        /// </summary>
        private bool _launchAnywayOnError;
        /// <summary>
        /// File name combined with the root path to restart the launcher or grant it execute
        /// privileges.
        /// </summary>
        private string _launcherExecutableName;
        private INetworkChecker _networkChecker;
        private NotificationManager _notificationManager;
        /// <summary>
        /// Delay between passes of the update-check loop, also used after network or server
        /// failures. `CreateSettings` sets it to 30 seconds.
        /// </summary>
        private TimeSpan _notificationRequestEvery;
        private PatcherUpdater _patcherUpdater;
        private Repairer _repairer;
        /// <summary>
        /// Ticks the download speed meter each second during an update. It is created by
        /// `UpdateStarted` and disposed by `UpdateCompleted` or `UpdateFailed`.
        /// </summary>
        private Timer _timer;
        private Updater _updater;
        /// <summary>
        /// Polling delay while `TryStartUpdateProcess` waits for the main program to close.
        /// </summary>
        private TimeSpan _updateRequestEvery;
        /// <summary>
        /// True from the moment an update is started until `UpdateCompleted` or `UpdateFailed`
        /// clears it. `StartUpdateProcess` skips its checks while it is set.
        /// </summary>
        private bool _updatingProcessAlreadyRunning;
        /// <summary>
        /// Keeps the hourly self-update check and a login-triggered forced update from downloading
        /// or installing at the same time. It is cleared in a finally block.
        /// </summary>
        private bool _updateAppAlreadyRunning;
        /// <summary>
        /// The avatar from the XAML, captured in the constructor before any login can replace it.
        /// It is put back on logout.
        /// </summary>
        private readonly ImageSource _anonymousUserAvatar;
        private TimeSpan _checkForMaintenanceContentRequestEvery;
        private TimeSpan _checkForApplicationUpdatesEvery;
        /// <summary>
        /// Set when Start is clicked with no user, so a successful login goes on to start the app.
        /// `StartApp` clears it.
        /// </summary>
        private bool _forceStartApp;

        /// <summary>
        /// Version of the running launcher assembly, compared with the server's version in
        /// `ApplicationUpdate`.
        /// </summary>
        public System.Version AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// Backed by a dependency property so bindings refresh when `Initialize` or
        /// `UpdateCompleted` assigns the version read from the context.
        /// </summary>
        public IVersion LocalVersion
        {
            get { return (IVersion)GetValue(LocalVersionProperty); }
            set { SetValue(LocalVersionProperty, value); }
        }

        public static readonly DependencyProperty LocalVersionProperty =
            DependencyProperty.Register(nameof(LocalVersion), typeof(IVersion), typeof(MainWindow));

        /// <summary>
        /// Resolved once from the SimpleIoc container when the type is first used.
        /// </summary>
        private static ClientService ClientService { get; } = SimpleIoc.Default.GetInstance<ClientService>();
        private List<ContentSlide> _contentSlides = new List<ContentSlide>();
        /// <summary>
        /// Starts true, so slides autoplay until the user pauses them.
        /// </summary>
        private bool _autoPlayEnable = true;
        public static User User { get; private set; }
        private RequestHttpListener HttpListener { get; set; }
        public static UpdatingContext Context => _context;
        /// <summary>
        /// The login address plus this window's local listener URL as the callback target.
        /// </summary>
        private string OpenIdRequestWithCallback => OpenIdLoginRequest + "&callback=" + HttpListener.ListenerUrl;
        /// <summary>
        /// Built from the config key `ApiAdress` and the current culture on every read, so a
        /// culture change applies to the next login.
        /// </summary>
        private static string OpenIdLoginRequest => ConfigurationManager.AppSettings["ApiAdress"] + "/token/openid?language=" + LocalizationHelper.CurrentCulture;
        private static string OpenIdLogoutRequest => ConfigurationManager.AppSettings["ApiAdress"] + "/token/openid/logout";
        private static string OpenIdForgotPasswordRequest => OpenIdRequest + "/Account/ForgotPassword";
        private static string OpenIdRequest => ConfigurationManager.AppSettings["OauthAdress"];
        /// <summary>
        /// Matches by process name, so any process named `_appName` counts, including ones the
        /// launcher did not start.
        /// </summary>
        private bool IsMainProgramRunning => Process.GetProcessesByName(_appName).Length > 0;

        public MainWindow()
        {
            // Must come first, because `InitializeTelemetryEvents` subscribes to named controls
            // that only exist after XAML loading.
            this.InitializeComponent();
            InitializeTelemetryEvents();
            // System.AppDomain.CurrentDomain.UnhandledException is more reliable than Application.DispatcherUnhandledException
            System.AppDomain.CurrentDomain.UnhandledException += (object sender, UnhandledExceptionEventArgs e) => FatalExceptionObject(e.ExceptionObject);
            // `_context` must exist before `ResetComponents`, the event handlers and the
            // background loops, since all of them use it.
            Initialize(CreateSettings());

            ResetComponents();
            ClientService.UserAuthenticated += OnUserAuthenticated;
            ClientService.UserLoggedOut += OnUserLoggedOut;

            _anonymousUserAvatar = UserAvatarImage.Source;
            // Each loop is started with `Task.Run`, so it runs off the UI thread and sends UI
            // changes through the dispatcher.
            Task.Run(InitializeUpdateProcess);
            // Content
            Task.Run(RefillContentSlidesForCurrentCulture);
            Task.Run(AutoPlayContentSlider);
            Task.Run(MaintenanceContent);
            // Application updater
            Task.Run(ApplicationUpdatesTask);
        }

        /// <summary>
        /// Sets the name, interval and flag fields as a side effect and returns the settings used
        /// to build the context. `AppDataPath` is the user's ApplicationData folder plus
        /// `_appName`. `RootPath` is the current working directory, so where the launcher looks for
        /// files depends on how it was started.
        /// </summary>
        private ILauncherSettings CreateSettings()
        {
            _launcherExecutableName = "Expert 2.0";
            _appName = "Designer";
            _appExecutableName = $"{_appName}.exe";
            _launchAnywayOnError = false;
            _updateRequestEvery = TimeSpan.FromSeconds(3);
            _notificationRequestEvery = TimeSpan.FromSeconds(30);
            _changeSlideEvery = TimeSpan.FromSeconds(10);
            _checkForSlideContentRequestEvery = TimeSpan.FromHours(1);
            _checkForMaintenanceContentRequestEvery = TimeSpan.FromMinutes(1);
            _checkForApplicationUpdatesEvery = TimeSpan.FromHours(1);
            _updatingProcessAlreadyRunning = false;

            // The notification manager exists only when notifications are supported. Every later
            // use checks `AreNotificationsSupported` first.
            if (NotificationManager.AreNotificationsSupported)
                _notificationManager = new NotificationManager(_launcherExecutableName);

            var remoteUrl = ConfigurationManager.AppSettings["LauncherAdress"];

            var settings = new LauncherSettings
            {
                RemoteUrl = remoteUrl,
                PatchDownloadAttempts = 3
            };
            settings.AppDataPath = PathsManager.Combine(PathsManager.GetSpecialPath(Environment.SpecialFolder.ApplicationData), _appName).SanitizePath();
            settings.RootPath = Directory.GetCurrentDirectory().SanitizePath();
            settings.DebugMode = false;

            return settings;
        }

        private void Initialize(ILauncherSettings settings)
        {
            // `Progress<T>` captures the synchronization context current at construction, here the
            // window's UI thread, so `ProgressChanged` events from update steps are posted to that
            // thread.
            var progress = new Progress<UpdateProgress>();
            progress.ProgressChanged += UpdateProgressChanged;

            _context = new UpdatingContext(settings, progress);
            _context.Logger = new Logger(settings.GetLogsFilePath(), settings.DebugMode);
            _context.Serializer = new JsonSerializer();
            _context.LocalizedMessages = new UpdaterLocalizedMessages();
            _context.Downloader = new ChunkedDownloader(_context);
            _context.Downloader.DownloadComplete += DownloadComplete;

            // Only `DebugMode` and `PatcherUpdaterSafeMode` can be replaced by values from
            // `SettingsOverride`.
            _context.OverrideSettings<SettingsOverride>((originalSettings, settingsOverride) =>
            {
                originalSettings.DebugMode = settingsOverride.DebugMode;
                originalSettings.PatcherUpdaterSafeMode = settingsOverride.PatcherUpdaterSafeMode;
            });

            _networkChecker = new NetworkChecker();
            _repairer = new Repairer(_context);
            _updater = new Updater(_context);
            _patcherUpdater = new PatcherUpdater(_context);

            _context.RegisterUpdateStep(_patcherUpdater);
            _context.RegisterUpdateStep(_repairer);
            _context.RegisterUpdateStep(_updater);
            // After each performed step, a dirty context means files in use were replaced and the
            // launcher must restart. The names are joined as "a, b, " and the last two characters
            // cut off; for example ["x.dll", "y.dll"] gives "x.dll, y.dll".
            _context.Runner.PerformedStep += (sender, updater) =>
            {
                if (_context.IsDirty(out List<string> busyResources, out List<object> dirtyObjects))
                {
                    string aggregated = busyResources.Aggregate("", (current, reason) => current + reason + ", ");
                    aggregated = aggregated.Substring(0, aggregated.Length - 2);
                    _context.Logger.Debug($"Context is set to dirty: updater restart required. The files [{aggregated}] have been replaced.");

                    // If the first dirty object is a safe-mode definition, its `ExecutableToRun`
                    // is started instead of the launcher executable.
                    if (dirtyObjects.Count > 0 && (dirtyObjects[0] is UpdaterSafeModeDefinition safeModeDefinition))
                    {
                        UpdateRestartNeeded(safeModeDefinition.ExecutableToRun);
                        return;
                    }

                    UpdateRestartNeeded();
                }
            };

            // Read once here. `UpdateCompleted` reads it again after files change.
            LocalVersion = _context.GetLocalVersion();
        }

        /// <summary>
        /// These handlers only report clicks; they are added on top of the clicks' own handlers.
        /// </summary>
        private void InitializeTelemetryEvents()
        {
            PrevImgButton.Click += (sender, args) => Telemetry.ActionInvoked("PrevImgButtonClicked");
            NextImgButton.Click += (sender, args) => Telemetry.ActionInvoked("NextImgButtonClicked");
            
            StartExeAppButton.Click += (sender, args) => Telemetry.ActionInvoked("StartExeAppButtonClicked");
            StartWebGlAppButton.Click += (sender, args) => Telemetry.ActionInvoked("StartWebGlAppButtonClicked");
            
            GenerateDebugReportButton.Click += (sender, args) => Telemetry.ActionInvoked("GenerateDebugReportButtonClicked");
            
            ErrorCloseButton.Click += (sender, args) => Telemetry.ActionInvoked("ErrorCloseButtonClicked");
            ErrorContinueButton.Click += (sender, args) => Telemetry.ActionInvoked("ErrorContinueButtonClicked");

            AutoPlayNextSlidePlayButton.Click += (sender, args) => Telemetry.ActionInvoked("AutoPlayNextSlidePlayButtonClicked");
            AutoPlayNextSlidePauseButton.Click += (sender, args) => Telemetry.ActionInvoked("AutoPlayNextSlidePauseButtonClicked");
        }

        private void DownloadComplete(object sender, EventArgs e)
        {
        }

        private void UpdateProgressChanged(object sender, UpdateProgress e)
        {
            // Progress arrives from background update work, so the bar is changed through its
            // dispatcher.
            MainProgressBar.Dispatcher.Invoke(() =>
            {
                // Clamped to at least 1 so the bar maximum and the percentage never divide by
                // zero. Steps are formatted as sizes. For 50 of 200 the label reads 25%, and
                // integer division makes 199 of 200 read 99%.
                long totalWork = Math.Max(e.TotalSteps, 1);
                MainProgressBar.Minimum = 0;
                MainProgressBar.Maximum = totalWork;
                MainProgressBar.Value = e.CurrentSteps;
                MainProgressBar.Visibility = Visibility.Visible;
                UpdateStatusLine1.Content = LocalizationHelper.GetWithFormat("S.Updater.SizeProgressAndDownloadSpeed",
                    FormatUtility.FormatSizeDecimal(e.CurrentSteps, 2), FormatUtility.FormatSizeDecimal(e.TotalSteps, 2));
                UpdateStatusLine2.Content = $"({e.CurrentSteps * 100 / totalWork}%)";
            });
        }

        private void ResetComponents()
        {
            MainProgressBar.Dispatcher.Invoke(() =>
            {
                UpdateStatusLine1.Content = String.Empty;
                UpdateStatusLine2.Content = String.Empty;
                MainProgressBar.Value = 0;
            });
        }

        /// <summary>
        /// Shows the error panel. If both buttons are turned off, Continue is forced on so the
        /// panel can always be dismissed. One button is centred with a top margin of 150; two
        /// buttons are pushed 100 apart to the left and right.
        /// </summary>
        private void ShowDialog(string main, string detail, bool hasCloseButton = true, bool hasContinueButton = true)
        {
            MainErrorLabel.Dispatcher.Invoke(() =>
            {
                MainErrorLabel.Text = main;
                DetailErrorLabel.Text = detail;

                if (hasCloseButton == false && hasContinueButton == false)
                    hasContinueButton = true;

                ErrorCloseButton.Visibility = hasCloseButton ? Visibility.Visible : Visibility.Hidden;
                ErrorContinueButton.Visibility = hasContinueButton ? Visibility.Visible : Visibility.Hidden;


                if (hasCloseButton && !hasContinueButton)
                    ErrorCloseButton.Margin = new Thickness(0, 150, 0, 0);

                if (!hasCloseButton && hasContinueButton)
                    ErrorContinueButton.Margin = new Thickness(0, 150, 0, 0);

                if (hasCloseButton && hasContinueButton)
                {
                    ErrorCloseButton.Margin = new Thickness(0, 150, 100, 0);
                    ErrorContinueButton.Margin = new Thickness(100, 150, 0, 0);
                }

                ErrorPanel.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Hides the error panel along with both of its buttons.
        /// </summary>
        private void CloseDialog()
        {
            ErrorPanel.Dispatcher.Invoke(() =>
            {
                ErrorCloseButton.Visibility = Visibility.Hidden;
                ErrorContinueButton.Visibility = Visibility.Hidden;
                ErrorPanel.Visibility = Visibility.Hidden;
            });
        }

        /// <summary>
        /// Same button rules as `ShowDialog` for the maintenance dialog, with a top margin of 350.
        /// If both are off, Continue is forced on.
        /// </summary>
        private void ShowImportantDialog(string message, bool hasCloseButton = true, bool hasContinueButton = true)
        {
            ImportantDialogGrid.Dispatcher.Invoke(() =>
            {
                ImportantDialogTextBlock.Text = message;

                if (hasCloseButton == false && hasContinueButton == false)
                    hasContinueButton = true;

                ImportantDialogCloseButton.Visibility = hasCloseButton ? Visibility.Visible : Visibility.Hidden;
                ImportantDialogContinueButton.Visibility = hasContinueButton ? Visibility.Visible : Visibility.Hidden;


                if (hasCloseButton && !hasContinueButton)
                    ImportantDialogCloseButton.Margin = new Thickness(0, 350, 0, 0);

                if (!hasCloseButton && hasContinueButton)
                    ImportantDialogContinueButton.Margin = new Thickness(0, 350, 0, 0);

                if (hasCloseButton && hasContinueButton)
                {
                    ImportantDialogCloseButton.Margin = new Thickness(0, 350, 100, 0);
                    ImportantDialogContinueButton.Margin = new Thickness(100, 350, 0, 0);
                }

                ImportantDialogGrid.Visibility = Visibility.Visible;
            });
        }

        private void HideImportantDialog()
        {
            ImportantDialogGrid.Dispatcher.Invoke(() =>
            {
                // Does nothing when the dialog is already hidden, so the maintenance loop can call
                // this every minute.
                if (ImportantDialogGrid.Visibility == Visibility.Hidden)
                    return;

                ImportantDialogTextBlock.Text = string.Empty;
                ImportantDialogCloseButton.Visibility = Visibility.Hidden;
                ImportantDialogContinueButton.Visibility = Visibility.Hidden;

                // Margins go back to the two-button layout, undoing any single-button centring
                // from `ShowImportantDialog`.
                ImportantDialogCloseButton.Margin = new Thickness(0, 350, 100, 0);
                ImportantDialogContinueButton.Margin = new Thickness(100, 350, 0, 0);

                ImportantDialogGrid.Visibility = Visibility.Hidden;
            });
        }
        
        /// <summary>
        /// Runs the whole update synchronously on the calling background thread. On failure it logs
        /// and resets the UI, then may enable Start under the launch-anyway rule.
        /// </summary>
        private void CheckForUpdates()
        {
            UpdateStarted();

            try
            {
                _context.Update();
                UpdateCompleted();
            }
            catch (Exception ex)
            {
                UpdateFailed(ex);
                TryStartAppAnyway();
            }
        }

        private void UpdateStarted()
        {
            // The callback runs on the thread pool right away (due time zero) and then every
            // second.
            _timer = new Timer(state =>
            {
                _context.Downloader.DownloadSpeedMeter.Tick();
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Shows the latest-version state. Execute privileges are then ensured on both the app and
        /// launcher executables, and Start is enabled. The running flag is cleared last, so the
        /// update loop resumes checks only after the UI shows completion.
        /// </summary>
        private void UpdateCompleted()
        {
            _timer.Dispose();
            _context.Logger.Info("Updating process COMPLETED!");

            this.Dispatcher.Invoke(() =>
            {
                LocalVersion = _context.GetLocalVersion();
            });

            UpdateStatusLine1.Dispatcher.Invoke(() =>
            {
                UpdateStatusLine1.SetResourceReference(ContentControl.ContentProperty, "S.Interface.YouHaveTheLatestVersionOfTheApplication");
            });
            UpdateStatusLine2.Dispatcher.Invoke(() =>
            {
                UpdateStatusLine2.Content = String.Empty;
            });
            MainProgressBar.Dispatcher.Invoke(() =>
            {
                MainProgressBar.Minimum = 0;
                MainProgressBar.Maximum = 1;
                MainProgressBar.Value = 1;
                MainProgressBar.Visibility = Visibility.Hidden;
            });

            var launcherExecutableFilePath = _context.FileSystem.CombinePaths(_context.Settings.RootPath, _launcherExecutableName);

            EnsureExecutePrivileges(PathsManager.Combine(_context.Settings.GetAppPath(), _appExecutableName));
            EnsureExecutePrivileges(launcherExecutableFilePath.FullPath);

            Application.Current.Dispatcher.Invoke(() => StartExeAppButton.IsEnabled = true);
            _updatingProcessAlreadyRunning = false;
        }

        private void UpdateFailed(Exception e)
        {
            // Uses `?.` because failures can come from paths where `UpdateStarted` never created a
            // timer, such as the update loop's own catch or `StartApp`.
            _timer?.Dispose();
            ResetComponents();
            _context.Logger.Error(e, "Updating process FAILED!");
            // Cleared here too, so a failed run does not block later update checks.
            _updatingProcessAlreadyRunning = false;

            UpdateStatusLine1.Dispatcher.Invoke(() =>
            {
                UpdateStatusLine1.SetResourceReference(ContentControl.ContentProperty, "S.Interface.AnErrorOccurredWhileUpdate");
            });
            UpdateStatusLine2.Dispatcher.Invoke(() =>
            {
                UpdateStatusLine2.SetResourceReference(ContentControl.ContentProperty, "S.Interface.IfTheSituationPersistsCheckTheAccessToTheInternetOrReportABug");
            });
        }

        /// <summary>
        /// Starts the launcher, or the given executable, from the root path and then ends this
        /// process. `Environment.Exit` is reached only if the start did not throw.
        /// </summary>
        private void UpdateRestartNeeded(string executableName = "")
        {
            _context.Logger.Info("Updating process INCOMPLETE: restart is needed!");
            string executableFile;

            // A blank name means the default launcher executable is restarted.
            if (!string.IsNullOrWhiteSpace(executableName))
                executableFile = _context.FileSystem.CombinePaths(_context.Settings.RootPath, executableName).FullPath;
            else
                executableFile = _context.FileSystem.CombinePaths(_context.Settings.RootPath, _launcherExecutableName).FullPath;

            try
            {
                ApplicationStarter.StartApplication(executableFile, "");
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                _context.Logger.Error(null, $"Unable to start the Launcher at {executableFile}.");
                UpdateFailed(e);
            }
        }

        private void TryStartAppAnyway()
        {
            // Start is enabled only when the launch-anyway policy is on and a local version
            // exists.
            if (!_launchAnywayOnError)
                return;

            if (!_context.LocalVersionExists())
                return;

            StartExeAppButton.Dispatcher.Invoke(() => StartExeAppButton.IsEnabled = true);
        }

        /// <summary>
        /// `DragMove` throws if the left button is not actually pressed, so all exceptions are
        /// swallowed to keep the window working.
        /// </summary>
        private void DragMoveMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();
            }
            catch
            {
                // ignored
            }
        }

        private void FatalExceptionObject(object exceptionObject)
        {
            var exception = exceptionObject as Exception;

            // An unhandled exception object need not derive from `Exception`. Such objects are
            // wrapped in a `NotSupportedException` so the logger always receives an `Exception`.
            if (exception == null)
            {
                var notSupportedExceptionType = exceptionObject.ToString();
                var notSupportedExceptionMessage = $"Unhandled exception doesn't derive from System.Exception: {notSupportedExceptionType}";
                exception = new NotSupportedException(notSupportedExceptionMessage);
            }

            HandleException(exception);
        }

        private void HandleException(Exception e)
        {
            // Null-conditional because this can run before `Initialize` has created `_context` or
            // its logger.
            _context?.Logger?.Error(e, "Updating process FAILED! An unhandled error occurred!");
        }

        /// <summary>
        /// Failures are only logged, so `UpdateCompleted` continues even if privileges cannot be
        /// set.
        /// </summary>
        private void EnsureExecutePrivileges(string filePath)
        {
            try
            {
                PrivilegesSetter.EnsureExecutePrivileges(filePath);
            }
            catch (Exception e)
            {
                _context.Logger.Error(e, $"Unable to set executing privileges on {filePath}.");
            }
        }

        /// <summary>
        /// If a process with the app's name is already running, the user is told and that window is
        /// brought forward instead of starting a second copy. Otherwise the app starts with a
        /// "parameter=value" argument from the settings, which `OnUserAuthenticated` fills with the
        /// access token.
        /// </summary>
        private void StartApp()
        {
            _forceStartApp = false;
            string executableFile = _context.FileSystem.CombinePaths(_context.Settings.GetAppPath(), _appExecutableName).FullPath;

            try
            {
                var runningProcess = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(executableFile));

                if (runningProcess.Length > 0)
                {
                    MessageBox.Show(this, LocalizationHelper.Get("S.Application.IsAlreadyRunning"));
                    ProcessHelper.SwitchToProcessWindow(runningProcess[0]);
                }
                else
                {
                    ApplicationStarter.StartApplication(executableFile, _context.Settings.LaunchArgumentParameter + "=" + _context.Settings.LaunchArgumentValue);
                }
            }
            catch (Exception e)
            {
                _context.Logger.Error(null, $"Unable to start the application at {executableFile}.");
                UpdateFailed(e);
            }
        }

        /// <summary>
        /// Never returns. Each pass requires network and server reachability; on failure it shows
        /// an error dialog and retries after `_notificationRequestEvery`. The dialog closes only
        /// once both checks pass. Repair and update needs are checked together, and either one
        /// leads to `TryStartUpdateProcess`.
        /// </summary>
        private async Task StartUpdateProcess()
        {
            while (true)
            {
                try
                {
                    if (!_networkChecker.IsNetworkAvailable())
                    {
                        ShowDialog(_context.LocalizedMessages.NotAvailableNetwork, string.Empty);
                        _context.Logger.Error(null, "Updating process FAILED! Network is not available or connectivity is low/weak... Check your connection!");

                        await Task.Delay(_notificationRequestEvery);
                        continue;
                    }

                    // Server reachability is judged by whether the builds index URL responds.
                    if (!_networkChecker.IsRemoteServiceAvailable(_context.Settings.GetRemoteBuildsIndexUrl(), out Exception networkingException))
                    {
                        ShowDialog(_context.LocalizedMessages.NotAvailableServers, string.Empty);
                        _context.Logger.Error(networkingException, "Updating process FAILED! Our servers are not responding... Wait some minutes and retry!");
                        _context.Logger.Debug("The builds definition is used to determine if the server can be reached. Make sure to upload it at the correct location. " +
                                              $"Current check is performed at: {_context.Settings.GetRemoteBuildsIndexUrl()}");

                        await Task.Delay(_notificationRequestEvery);
                        continue;
                    }

                    CloseDialog();
                    // Runs before every check, so `IsRepairNeeded` and `IsUpdateAvailable` use
                    // freshly loaded state.
                    _context.Initialize();

                    // An update is already in progress, so this pass checks nothing.
                    if (_updatingProcessAlreadyRunning)
                    {
                        await Task.Delay(_notificationRequestEvery);
                        continue;
                    }

                    var repairIsNeeded = _repairer.IsRepairNeeded();
                    var updateAvailable = _updater.IsUpdateAvailable();

                    // Try notifying the user about the situation if we use the local app.
                    if (repairIsNeeded)
                    {
                        // While the main program runs its files cannot be replaced. The user is
                        // notified and told to close it, and `TryStartUpdateProcess` below waits
                        // until it closes.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (IsMainProgramRunning)
                            {
                                if (NotificationManager.AreNotificationsSupported)
                                {
                                    _notificationManager.Show(
                                        LocalizationHelper.Get("S.Notification.CorruptedFilesHaveBeenDetected"),
                                        LocalizationHelper.Get("S.Notification.TheRepairMechanismWillStartCloseExpert20ToStartTheProcess"));
                                }

                                UpdateStatusLine1.Dispatcher.Invoke(() =>
                                {
                                    UpdateStatusLine1.SetResourceReference(ContentControl.ContentProperty, "S.Notification.CorruptedFilesHaveBeenDetected");
                                });
                                UpdateStatusLine2.Dispatcher.Invoke(() =>
                                {
                                    UpdateStatusLine2.SetResourceReference(ContentControl.ContentProperty, "S.Notification.TheRepairMechanismWillStartCloseExpert20ToStartTheProcess");
                                });
                            }
                            else
                            {
                                UpdateStatusLine1.Dispatcher.Invoke(() =>
                                {
                                    UpdateStatusLine1.SetResourceReference(ContentControl.ContentProperty, "S.Notification.CorruptedFilesHaveBeenDetected");
                                });
                                UpdateStatusLine2.Dispatcher.Invoke(() =>
                                {
                                    UpdateStatusLine2.Content = String.Empty;
                                });
                            }
                        });
                    }

                    // Same handling as repair. Both sets of status lines target the same labels,
                    // so when both apply the update message is the one left showing.
                    if (updateAvailable)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (IsMainProgramRunning)
                            {
                                if (NotificationManager.AreNotificationsSupported)
                                {
                                    _notificationManager.Show(
                                        LocalizationHelper.Get("S.Notification.UpdateAvailable"),
                                        LocalizationHelper.Get("S.Notification.CloseExpert20ToDownloadAndInstallTheUpdate"));
                                }

                                UpdateStatusLine1.Dispatcher.Invoke(() =>
                                {
                                    UpdateStatusLine1.SetResourceReference(ContentControl.ContentProperty, "S.Notification.UpdateAvailable");
                                });
                                UpdateStatusLine2.Dispatcher.Invoke(() =>
                                {
                                    UpdateStatusLine2.SetResourceReference(ContentControl.ContentProperty, "S.Notification.CloseExpert20ToDownloadAndInstallTheUpdate");
                                });
                            }
                            else
                            {
                                UpdateStatusLine1.Dispatcher.Invoke(() =>
                                {
                                    UpdateStatusLine1.SetResourceReference(ContentControl.ContentProperty, "S.Notification.UpdateAvailable");
                                });
                                UpdateStatusLine2.Dispatcher.Invoke(() =>
                                {
                                    UpdateStatusLine2.Content = String.Empty;
                                });
                            }
                        });
                    }

                    if (repairIsNeeded || updateAvailable)
                    {
                        // This loop is held here until an update has actually run. That can take
                        // indefinitely long if the main program stays open.
                        await TryStartUpdateProcess();
                    }
                    else
                    {
                        // Nothing to do, so Start is enabled and the status shows the
                        // latest-version message.
                        StartExeAppButton.Dispatcher.Invoke(() => StartExeAppButton.IsEnabled = true);
                        UpdateStatusLine1.Dispatcher.Invoke(() =>
                        {
                            UpdateStatusLine1.SetResourceReference(ContentControl.ContentProperty, "S.Interface.YouHaveTheLatestVersionOfTheApplication");
                        });
                        UpdateStatusLine2.Dispatcher.Invoke(() =>
                        {
                            UpdateStatusLine2.Content = String.Empty;
                        });
                    }
                }
                catch (Exception ex)
                {
                    UpdateFailed(ex);
                }


                await Task.Delay(_notificationRequestEvery);
            }
        }

        /// <summary>
        /// Polls every `_updateRequestEvery` until no update is running and the main program is
        /// closed, then runs `CheckForUpdates` once and leaves the loop.
        /// </summary>
        private async Task TryStartUpdateProcess()
        {
            while (true)
            {
                if (!_updatingProcessAlreadyRunning && !IsMainProgramRunning)
                {
                    try
                    {
                        ResetComponents();
                        _context.Logger.Info("Updating process STARTED!");
                        // Set before the update begins. `UpdateCompleted` or `UpdateFailed`,
                        // inside `CheckForUpdates`, clears it again.
                        _updatingProcessAlreadyRunning = true;
                        // Start stays disabled for the whole update and is enabled again by
                        // `UpdateCompleted` or `TryStartAppAnyway`.
                        StartExeAppButton.Dispatcher.Invoke(() => StartExeAppButton.IsEnabled = false);
                        MainProgressBar.Dispatcher.Invoke(() => MainProgressBar.Visibility = Visibility.Visible);
                        CheckForUpdates();
                        break;
                    }
                    catch (Exception e)
                    {
                        UpdateFailed(e);
                    }
                }

                await Task.Delay(_updateRequestEvery);
            }
        }

        /// <summary>
        /// Polls the maintenance state each interval. Upcoming maintenance shows the notice only
        /// when the content is new, with Continue only. Ongoing maintenance shows it on every pass
        /// with Close only, and Close exits the launcher. Otherwise the dialog is hidden.
        /// </summary>
        private async Task MaintenanceContent()
        {
            while (true)
            {
                try
                {
                    Maintenance.ParseContentToConfig();

                    if (Maintenance.Expected)
                    {
                        if (Maintenance.NewContent)
                        {
                            ShowImportantDialog(LocalizationHelper.GetWithFormat("S.Notification.MaintenanceDateRange", Maintenance.StartDate, Maintenance.EndDate), false);
                            // Reset after showing, so the upcoming-maintenance notice appears once
                            // per new content rather than every minute.
                            Maintenance.NewContent = false;
                        }
                    }
                    else if(Maintenance.InProgress)
                    {
                        ShowImportantDialog(LocalizationHelper.GetWithFormat("S.Notification.MaintenanceDateRange", Maintenance.StartDate, Maintenance.EndDate), true, false);
                    }
                    else
                        HideImportantDialog();
                }
                catch (Exception e)
                {
                    _context.Logger.Error(e, "Could not process maintenance content.");
                }

                await Task.Delay(_checkForMaintenanceContentRequestEvery);
            }
        }
        
        /// <summary>
        /// One `HttpClient` is reused for every periodic check. The update is not forced and runs
        /// the installer in very silent mode; errors are logged and the loop continues.
        /// </summary>
        private async Task ApplicationUpdatesTask()
        {
            var launcherSetupVersionUrl = ConfigurationManager.AppSettings["LauncherSetupVersionAdress"];

            using (var client = new HttpClient())
            {
                while (true)
                {
                    try
                    {
                        await ApplicationUpdate(client, launcherSetupVersionUrl, false, true);
                    }
                    catch (Exception e)
                    {
                        _context.Logger.Error(e, "Could not check for or execute Launcher update.");
                    }

                    await Task.Delay(_checkForApplicationUpdatesEvery);
                }
            }
        }

        /// <summary>
        /// Fetches the version descriptor and, if it is newer or the update is forced, downloads
        /// the setup into the temp folder. Unless forced, it then waits until the main program is
        /// closed and the launcher is not active. Finally it saves the window visibility and runs
        /// the installer, shutting down if the installer started.
        /// </summary>
        private async Task ApplicationUpdate(HttpClient client, string launcherSetupVersionUrl, bool forceUpdate = false, bool useVerySilentMode = true)
        {
            using (var responseMessage = await client.GetAsync(launcherSetupVersionUrl))
            {
                // A non-success status throws here, so callers log the failure and no version is
                // compared.
                responseMessage.EnsureSuccessStatusCode();

                var version = await responseMessage.Content.ReadAsAsync<LauncherVersion>();

                // Compared component by component, so 1.2.10 counts as newer than 1.2.9.
                if (version.Version > AssemblyVersion || forceUpdate)
                {
                    // Returns before the try block, so a second caller does not clear the flag
                    // that the running update still holds.
                    if (_updateAppAlreadyRunning)
                        return;

                    _updateAppAlreadyRunning = true;

                    try
                    {
                        _context.Logger.Info($"Found new Launcher version. Current {AssemblyVersion}, available: {version.Version}.");

                        // Named by version in the temp folder. `FileMode.Create` overwrites an
                        // earlier download of the same version.
                        var launcherSetupFilePath = Path.Combine(Path.GetTempPath(), $"LauncherSetup_v{version.Version}.exe");
                        var launcherSetupLogFilePath = Path.ChangeExtension(launcherSetupFilePath, "log");

                        using (var stream = await client.GetStreamAsync(version.Url))
                        using (var fileStream = new FileStream(launcherSetupFilePath, FileMode.Create, FileAccess.Write))
                            await stream.CopyToAsync(fileStream);

                        _context.Logger.Info($"Downloaded new Launcher setup to {launcherSetupFilePath}.");
                        _context.Logger.Info($"Is local Designer running? {IsMainProgramRunning}");

                        // Polls once a second. `IsApplicationActive` runs through the dispatcher
                        // so it executes on the UI thread. A forced update skips the wait
                        // entirely.
                        while ((IsMainProgramRunning || this.Dispatcher.Invoke(ProcessHelper.IsApplicationActive)) && forceUpdate == false)
                        {
                            await Task.Delay(TimeSpan.FromSeconds(1));
                        }

                        _context.Logger.Info("Running new Launcher instalation process...");

                        try
                        {
                            // Stores the window's current `Visibility` as JSON in the state file.
                            // Write failures are ignored so the install still proceeds.
                            File.WriteAllText(App.LauncherMainWindowStateFilePath, JsonConvert.SerializeObject(this.Dispatcher.Invoke(() => this.Visibility)));
                        }
                        catch
                        {
                            // ignored
                        }

                        // Used as a check for a running installation. If the mutex can be taken
                        // within 5 seconds it is released right away and the setup starts; null
                        // means another holder has it.
                        var mutex = MutexHelper.CreateApplicationMutex("Expert 2.0 - Launcher_setup", TimeSpan.FromSeconds(5));

                        if (mutex != null)
                        {
                            MutexHelper.ReleaseApplicationMutex(mutex);

                            string mode = useVerySilentMode ? "VERYSILENT" : "SILENT";
                            // The mode switch, no-restart flag and log path are passed on the
                            // installer's command line.
                            var process = Process.Start(launcherSetupFilePath, $"/{mode} /NORESTART /LOG=\"{launcherSetupLogFilePath}\"");

                            // Shuts down only if the setup process started and is still running;
                            // otherwise the launcher keeps going.
                            if (process != null && process.HasExited == false)
                            {
                                _context.Logger.Info("Closing application...");
                                await this.Dispatcher.InvokeAsync(() => Application.Current.Shutdown());
                                return;
                            }
                        }
                        else
                        {
                            _context.Logger.Info("The update was skipped because another installation process is in progress");
                        }
                    }
                    finally
                    {
                        _updateAppAlreadyRunning = false;
                    }
                }
            }
        }

        public void BringToForeground()
        {
            // Restores the window when it is minimized or hidden before activating it.
            if (WindowState == WindowState.Minimized || Visibility == Visibility.Hidden)
            {
                Show();
                WindowState = WindowState.Normal;
            }

            Activate();
            // Setting `Topmost` to true and then back to false raises the window above others
            // without leaving it always on top.
            Topmost = true;
            Topmost = false;
            Focus();
        }

        public void ChangeAppLogo(BitmapImage image)
        {
            AppLogoImage.Source = image;
        }

        private void StartOAuthProcess()
        {
            // Uses the login address without the local callback. The delegate handed over runs a
            // forced, silent-mode launcher update with a fresh `HttpClient` whenever `Login`
            // invokes it.
            Login.StartLoginProcess(OpenIdLoginRequest, OAuthCallback, _context.Logger, async () =>
            {
                var launcherSetupVersionUrl = ConfigurationManager.AppSettings["LauncherSetupVersionAdress"];

                using (var client = new HttpClient())
                {
                    await ApplicationUpdate(client, launcherSetupVersionUrl, true, false);
                }
            });
        }

        private void HideWindow_OnClick(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void Window_OnClosed(object sender, EventArgs e)
        {
            // Waits up to 2 seconds for pending client requests, so the close telemetry can still
            // be sent.
            Telemetry.WindowShown("Launcher.Closed");
            ClientService.WaitToCompletePendingRequests(TimeSpan.FromSeconds(2));
        }

        private void StartExeAppButton_OnClick(object sender, RoutedEventArgs e)
        {
            // With no user, a login starts and `_forceStartApp` makes `OAuthCallback` start the
            // app once authentication succeeds.
            if (User == null)
            {
                _forceStartApp = true;
                StartOAuthProcess();
            }
            else
            {
                StartApp();
            }
        }
        
        private void StartWebGlAppButton_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["DesignerAdress"]);
        }

        private void HelpOpenButton_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["HelpAdress"] + "/" + LocalizationHelper.CurrentCulture);
        }

        private void LoginButton_OnClick(object sender, RoutedEventArgs e)
        {
            StartOAuthProcess();
        }

        private void LogoutButton_OnClick(object sender, RoutedEventArgs e)
        {
            Telemetry.UserLoggedOut();

            // External tokens also go through the provider's logout before the local logout.
            if (ClientService.Token.IsExternal)
                Login.StartLogoutProcess(OpenIdLogoutRequest);

            ClientService.Logout();
        }

        private bool OAuthCallbackRequest(HttpRequest request, HttpResponse response)
        {
            // The request body is treated as the token JSON.
            OAuthCallback(request.Body);
            return false;
        }

        private void OAuthCallback(string tokenJson)
        {
            // Valid tokens are authenticated on a background task and UI work goes back through
            // the dispatcher. An invalid token with a message shows it. The window is activated
            // afterwards in every case.
            var token = JsonConvert.DeserializeObject<TokenExternal>(tokenJson);

            if (token.IsValid)
            {
                Task.Run(async () =>
                {
                    ClientService.AuthenticationResult authenticationResult = await ClientService.Authenticate(token);

                    switch (authenticationResult)
                    {
                        case ClientService.AuthenticationResult.Ok:
                            Telemetry.UserLogged();

                            // Set only when the login came from the Start button, so plain logins
                            // do not launch the app.
                            if (_forceStartApp)
                            {
                                this.Dispatcher.Invoke(StartApp);
                            }

                            break;

                        default:
                            // Any result other than Ok shows the token's message.
                            this.Dispatcher.Invoke(() => MessageBox.Show(this, token.Message));
                            break;
                    }
                });
            }
            else if (!string.IsNullOrEmpty(token.Message))
            {
                MessageBox.Show(this, token.Message);
            }

            // Brings the launcher back to the front after the login took place outside it.
            this.Dispatcher.Invoke(Activate);
        }

        /// <summary>
        /// Stores the access token as the launch argument that `StartApp` passes to the app. It
        /// then loads the user and contractor and fills the label. The avatar's size is read on the
        /// UI thread so the image can be requested at that size.
        /// </summary>
        private async void OnUserAuthenticated(object sender, EventArgs eventArgs)
        {
            _context.Settings.LaunchArgumentParameter = "access_token";
            _context.Settings.LaunchArgumentValue = ClientService.Token.AccessToken;

            User = await ClientService.GetUser();
            Contractor contractor = await ClientService.GetContractor();

            var width = 0;
            var height = 0;

            // `ActualWidth` and `ActualHeight` must be read on the UI thread. The values are
            // copied out through captured locals.
            this.Dispatcher.Invoke(new Action(() =>
            {
                UserTextBox.Text = $"{contractor.KodSkid} - {contractor.Skrot} / {User.Name} {User.Surname}";
                width = (int)UserAvatarImage.ActualWidth;
                height = (int)UserAvatarImage.ActualHeight;
            }));


            // Without an avatar path the anonymous image stays.
            if (String.IsNullOrEmpty(User.Avatar) == false)
            {
                var avatar = await ClientService.GetImage(User.Avatar, width, height);

                this.Dispatcher.Invoke(new Action(() =>
                {
                    UserAvatarImage.Source = avatar;
                }));
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                // Enablement follows token validity: exactly one of Login and Logout is enabled.
                LogoutButton.IsEnabled = ClientService.Token.IsValid;
                LoginButton.IsEnabled = !LogoutButton.IsEnabled;
            }));
        }

        /// <summary>
        /// Clears the user and launch arguments, so a later `StartApp` does not pass the old token.
        /// </summary>
        private void OnUserLoggedOut(object sender, EventArgs eventArgs)
        {
            User = null;
            _context.Settings.LaunchArgumentParameter = null;
            _context.Settings.LaunchArgumentValue = null;

            this.Dispatcher.Invoke(new Action(() =>
            {
                UserAvatarImage.Source = _anonymousUserAvatar;
                UserTextBox.Text = null;
            }));

            this.Dispatcher.Invoke(new Action(() =>
            {
                LogoutButton.IsEnabled = ClientService.Token.IsValid;
                LoginButton.IsEnabled = !LogoutButton.IsEnabled;
            }));

            this.Dispatcher.Invoke(Activate);
        }

        private void OnErrorClose_Click(object sender, RoutedEventArgs args)
        {
            // Close ends the whole process, while Continue only hides the panel.
            ErrorPanel.Visibility = Visibility.Hidden;
            Environment.Exit(0);
        }
        
        private void OnErrorContinue_Click(object sender, RoutedEventArgs args)
        {
            ErrorPanel.Visibility = Visibility.Hidden;
        }
        
        private void OnImportantDialogClose_Click(object sender, RoutedEventArgs args)
        {
            // Used during ongoing maintenance, where Close is the only button shown, so closing
            // the dialog ends the process.
            Environment.Exit(0);
        }
        
        private void OnImportantDialogContinue_Click(object sender, RoutedEventArgs args)
        {
            ImportantDialogGrid.Visibility = Visibility.Hidden;
        }

        private void OptionsOpenButton_Click(object sender, RoutedEventArgs e)
        {
            OptionsPanel.Visibility = Visibility.Visible;
        }

        private void OptionsCloseButton_Click(object sender, RoutedEventArgs e)
        {
            OptionsPanel.Visibility = Visibility.Hidden;
        }

        private void GenerateDebugReportButton_Click(object sender, RoutedEventArgs e)
        {
            // Written to a relative path, which resolves against the current working directory.
            string debugOutput = Debugger.GenerateDebugReport(_context.Settings, "", new JsonSerializer());
            File.WriteAllText("debug_report_launcher.txt", debugOutput);
        }
        
        private Task InitializeUpdateProcess()
        {
            // If the logs folder is not writable, only the dialog is shown and the update loop
            // never starts.
            if (!_context.FileSystem.IsDirectoryWritable(_context.Settings.GetLogsDirectoryPath(), false))
            {
                _context.Logger.Error(null, "Updating process FAILED! The Launcher has not enough privileges to write into its folder!");
                ShowDialog(_context.LocalizedMessages.LogsFileNotWritable, _context.Settings.GetLogsFilePath());

                return Task.CompletedTask;
            }

            // Returns the update loop's task, which never completes.
            return StartUpdateProcess();
        }
        
        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            // The window is disabled behind an overlay until the modal Settings dialog returns.
            BackgroundBlocker.Visibility = Visibility.Visible;
            IsEnabled = false;
            new Settings { Owner = this }.ShowDialog();
            IsEnabled = true;
            BackgroundBlocker.Visibility = Visibility.Hidden;
        }

        private void ReportButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The screenshot is taken before the overlay is shown, so the report captures the
            // plain window.
            var screenshot = ImageHelper.CaptureUIElement(this);
            BackgroundBlocker.Visibility = Visibility.Visible;
            IsEnabled = false;
            new UserReport(screenshot) { Owner = this }.ShowDialog();
            IsEnabled = true;
            BackgroundBlocker.Visibility = Visibility.Hidden;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Reported after the first render rather than at construction.
            Telemetry.WindowShown("Launcher");
        }

        private void OpenIdForgotPasswordButton_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(OpenIdForgotPasswordRequest);
        }

        private void OpenIdButton_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(OpenIdRequest);
        }
        
        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
