/*
 * Holds the state the update steps share and the operations they use. The host sets Serializer,
 * Downloader and optionally Logger, may call OverrideSettings, and then calls Initialize.
 * Initialize fetches the version index, picks the highest version and loads the latest and updater
 * definitions. Steps registered through RegisterUpdateStep then run via Update. They compare
 * definitions with local files, download through DownloadEntries, which reports byte progress, and
 * record replaced files with MarkBusy, which IsDirty then reports to the runner and the host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using MIVIRA.Launcher.Core.Client.IO;
using MIVIRA.Launcher.Core.Client.Localization;
using MIVIRA.Launcher.Core.Client.Progresses;
using MIVIRA.Launcher.Core.IO;
using MIVIRA.Launcher.Core.Logging;
using MIVIRA.Launcher.Core.Serializing;
using MIVIRA.Launcher.Core.Versioning;
using Version = MIVIRA.Launcher.Core.Versioning.Version;

namespace MIVIRA.Launcher.Core.Client
{
    public class UpdatingContext
    {
        private readonly IProgress<UpdateProgress> _progress;
        /// <summary>
        /// Paths a step replaced or left pending; duplicates are kept.
        /// </summary>
        private readonly List<string> _busyResources = new List<string>();
        /// <summary>
        /// Objects passed along with busy paths, each stored once.
        /// </summary>
        private readonly List<object> _dirtyObjects = new List<object>();
        /// <summary>
        /// Bytes done and expected in the current DownloadEntries batch.
        /// </summary>
        private long _currentSteps;
        private long _totalSteps;

        public UpdatingContext(ILauncherSettings settings, IProgress<UpdateProgress> progress)
        {
            Settings = settings;
            _progress = progress;
            Runner = new UpdateRunner(this);
        }

        public ILauncherSettings Settings { get; }
        public ILogger Logger { get; set; }
        public ISerializer Serializer { get; set; }
        public IUpdaterLocalizedMessages LocalizedMessages { get; set; }
        public IDownloader Downloader { get; set; }
        public FileSystem FileSystem { get; } = new FileSystem();
        public UpdateRunner Runner { get; }

        internal IVersion LatestVersion { get; private set; }
        internal BuildDefinition LatestDefinition { get; private set; }
        internal BuildDefinition UpdaterDefinition { get; private set; }

        public void OverrideSettings<T>(Action<ILauncherSettings, T> applyOverride)
        {
            string overridePath = Settings.GetSettingsOverridePath();

            if (File.Exists(overridePath))
                applyOverride(Settings, Serializer.Deserialize<T>(File.ReadAllText(overridePath)));
        }

        public void RegisterUpdateStep(UpdateStep step)
        {
            Runner.Register(step);
        }

        public void Initialize()
        {
            var versions = Serializer.Deserialize<string[]>(Downloader.DownloadString(Settings.GetRemoteBuildsIndexUrl()));
            // Parsed parts compare numerically, so an index of 1.9 and 1.10 yields 1.10; Max
            // orders through IComparable<IVersion>.
            LatestVersion = versions.Select(version => (IVersion)Version.Parse(version)).Max();
            LatestDefinition = GetRemote<BuildDefinition>($"builds/{LatestVersion}/definition.json");
            UpdaterDefinition = GetRemote<BuildDefinition>("updater/definition.json");

            // Searches all of RootPath recursively for the files PatcherUpdater renamed.
            foreach (var leftover in Directory.GetFiles(Settings.RootPath, "*.delete_me", SearchOption.AllDirectories))
            {
                try
                {
                    File.Delete(leftover);
                }
                catch (Exception e)
                {
                    // The launcher that was replaced may still be closing; the next Initialize tries again.
                    Logger?.Error(e, $"Could not delete {leftover}.");
                }
            }
        }

        public void Update()
        {
            Runner.Run();
        }

        public bool IsDirty(out List<string> busyResources, out List<object> dirtyObjects)
        {
            busyResources = _busyResources.ToList();
            dirtyObjects = _dirtyObjects.ToList();
            // Both lists are copies, and only busy paths decide the result; a dirty object never
            // arrives without a path.
            return busyResources.Count > 0;
        }

        public IVersion GetLocalVersion()
        {
            // Null when the app folder has no version file; malformed contents make Version.Parse
            // throw.
            return LocalVersionExists() ? Version.Parse(File.ReadAllText(GetLocalVersionFilePath())) : null;
        }

        public bool LocalVersionExists()
        {
            return File.Exists(GetLocalVersionFilePath());
        }

        internal string GetLocalVersionFilePath()
        {
            return PathsManager.Combine(Settings.GetAppPath(), "version");
        }

        internal T GetRemote<T>(string relativeUrl)
        {
            return Serializer.Deserialize<T>(Downloader.DownloadString($"{Settings.RemoteUrl}/{relativeUrl}"));
        }

        internal void MarkBusy(string resource, object dirtyObject = null)
        {
            _busyResources.Add(resource);

            if (dirtyObject != null && !_dirtyObjects.Contains(dirtyObject))
                _dirtyObjects.Add(dirtyObject);
        }

        internal void AddProgress(long bytes)
        {
            // Negative amounts are accepted; ChunkedDownloader uses them to take back a failed
            // attempt's bytes.
            _currentSteps += bytes;
            _progress?.Report(new UpdateProgress(_currentSteps, _totalSteps));
        }

        // Entries missing from the folder or of another size; with compareHashes, also those of another content.
        internal List<BuildDefinitionEntry> GetChangedEntries(BuildDefinition definition, string folder, bool compareHashes)
        {
            return definition.Entries.Where(entry =>
            {
                var file = new FileInfo(PathsManager.Combine(folder, entry.RelativePath));
                // Size is checked first and || short-circuits, so a file is hashed only when it
                // exists with the expected length; its lowercase hex must then equal entry.Hash
                // exactly.
                return !file.Exists || file.Length != entry.Size || (compareHashes && GetHash(file.FullName) != entry.Hash);
            }).ToList();
        }

        // Downloads the entries from remoteFolder into folder, each file named with the suffix appended.
        internal void DownloadEntries(List<BuildDefinitionEntry> entries, string remoteFolder, string folder, string suffix = "")
        {
            // An empty list returns before progress is reset, so no report is made.
            if (entries.Count == 0)
                return;

            _currentSteps = 0;
            _totalSteps = entries.Sum(entry => entry.Size);
            // Reports 0 of the batch total before any byte arrives.
            AddProgress(0);

            foreach (var entry in entries)
            {
                Logger?.Debug($"Downloading {entry.RelativePath} into {folder}.");
                // E.g. suffix .download and entry bin/a.dll give RemoteUrl/remoteFolder/bin/a.dll,
                // saved as folder/bin/a.dll.download.
                Downloader.DownloadFile($"{Settings.RemoteUrl}/{remoteFolder}/{entry.RelativePath}",
                    PathsManager.Combine(folder, entry.RelativePath) + suffix);
            }
        }

        private static string GetHash(string filePath)
        {
            using (var sha256 = SHA256.Create())
            using (var stream = File.OpenRead(filePath))
                return BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
        }
    }
}
