/*
 * Runs the update pipeline end to end against a BuildServer in a temporary folder. Each test
 * publishes builds, creates a fresh UpdatingContext with the patcher updater, repairer and updater
 * as its steps, and calls Update. It then checks the app files, the local version, the dirty state
 * or the recorded progress. The constructor always publishes an empty updater definition, so the
 * server has one from the start. Each CreateContext replaces _repairer and _updater, so checks on
 * them apply to the newest context, and Dispose stops the server and deletes the whole folder.
 */
using System.Text.Json;
using MIVIRA.Launcher.Core;
using MIVIRA.Launcher.Core.Client;
using MIVIRA.Launcher.Core.Client.Advanced.IO.Chunked;
using MIVIRA.Launcher.Core.Client.Progresses;
using MIVIRA.Launcher.Core.Serializing;

namespace MIVIRA.Launcher.Tests;

public class UpdatingContextTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private readonly BuildServer _server;
    private readonly LauncherSettings _settings;
    private readonly List<UpdateProgress> _progress = new();
    private Repairer _repairer = null!;
    private Updater _updater = null!;

    public UpdatingContextTests()
    {
        _server = new BuildServer(Path.Combine(_folder, "server"));
        _server.Publish("updater", new());
        // PatchDownloadAttempts of 3 is the total number of tries the download test relies on.
        _settings = new LauncherSettings
        {
            RemoteUrl = _server.Url,
            RootPath = Directory.CreateDirectory(Path.Combine(_folder, "root")).FullName,
            AppDataPath = Path.Combine(_folder, "appdata"),
            PatchDownloadAttempts = 3
        };
    }

    private string AppFile(string relativePath) => Path.Combine(_settings.GetAppPath(), relativePath);

    // The launcher's own file "old" under RootPath, "new launcher" on the server.
    private string PublishLauncherPatch()
    {
        var launcher = Path.Combine(_settings.RootPath, "Expert 2.0");
        File.WriteAllText(launcher, "old");
        _server.Publish("builds/1.0.0", new() { ["a.txt"] = "aaa" });
        _server.Publish("updater", new() { ["Expert 2.0"] = "new launcher" });
        return launcher;
    }

    // Joined as the main window joins it.
    private UpdatingContext CreateContext()
    {
        // The list collects every progress report; tests read its last entry for the final step
        // counts.
        var context = new UpdatingContext(_settings, new Progress(_progress)) { Serializer = new Serializer() };
        context.Downloader = new ChunkedDownloader(context);
        _repairer = new Repairer(context);
        _updater = new Updater(context);
        context.RegisterUpdateStep(new PatcherUpdater(context));
        context.RegisterUpdateStep(_repairer);
        context.RegisterUpdateStep(_updater);
        context.Initialize();
        return context;
    }

    [Fact]
    public void InstallsTheLatestBuildIntoAnEmptyAppFolder()
    {
        _server.Publish("builds/1.0.0", new() { ["Designer.exe"] = "designer", ["data/a.txt"] = "aaa" });
        var context = CreateContext();

        Assert.True(_updater.IsUpdateAvailable());
        context.Update();

        Assert.Equal("designer", File.ReadAllText(AppFile("Designer.exe")));
        Assert.Equal("aaa", File.ReadAllText(AppFile("data/a.txt")));
        Assert.Equal("1.0.0", context.GetLocalVersion()!.ToString());
        Assert.False(_updater.IsUpdateAvailable());
        Assert.Equal(11, _progress[^1].TotalSteps);
        Assert.Equal(11, _progress[^1].CurrentSteps);
    }

    [Fact]
    public void UpdatesToTheHighestVersionDownloadingOnlyWhatDiffers()
    {
        _server.Publish("builds/1.9.0", new() { ["a.txt"] = "one", ["b.txt"] = "same" });
        CreateContext().Update();
        // 1.10.0 is the newest only when versions compare as numbers; compared as text, "1.9.0"
        // would sort after it.
        _server.Publish("builds/1.10.0", new() { ["a.txt"] = "two", ["b.txt"] = "same" });
        var context = CreateContext();

        Assert.True(_updater.IsUpdateAvailable());
        // The 1.9.0 files are intact, so only the updater has work.
        Assert.False(_repairer.IsRepairNeeded());
        context.Update();

        Assert.Equal("two", File.ReadAllText(AppFile("a.txt")));
        Assert.Equal("1.10.0", context.GetLocalVersion()!.ToString());
        Assert.Equal(3, _progress[^1].TotalSteps);
    }

    [Fact]
    public void RepairsDeletedAndResizedFilesOfTheLatestVersion()
    {
        _server.Publish("builds/1.0.0", new() { ["a.txt"] = "aaa", ["b.txt"] = "bbb" });
        CreateContext().Update();
        File.Delete(AppFile("a.txt"));
        // b.txt shrinks from 3 bytes to 1, a size change the repairer has to catch even though the
        // file still exists.
        File.WriteAllText(AppFile("b.txt"), "b");
        var context = CreateContext();

        Assert.True(_repairer.IsRepairNeeded());
        // No newer build exists, so the work is repair only.
        Assert.False(_updater.IsUpdateAvailable());
        context.Update();

        Assert.Equal("aaa", File.ReadAllText(AppFile("a.txt")));
        Assert.Equal("bbb", File.ReadAllText(AppFile("b.txt")));
        Assert.False(_repairer.IsRepairNeeded());
    }

    [Fact]
    public void PatchesTheLauncherInPlaceAndStopsDirty()
    {
        var launcher = PublishLauncherPatch();
        var context = CreateContext();
        UpdateStep? performed = null;
        context.Runner.PerformedStep += (sender, step) => performed = step;

        context.Update();

        Assert.Equal("new launcher", File.ReadAllText(launcher));
        // The replaced launcher is renamed to .delete_me rather than deleted, and the launcher
        // path is reported as a busy resource.
        Assert.Equal("old", File.ReadAllText(launcher + ".delete_me"));
        Assert.True(context.IsDirty(out var busyResources, out var dirtyObjects));
        Assert.Equal([launcher], busyResources);
        Assert.Empty(dirtyObjects);
        Assert.IsType<PatcherUpdater>(performed);
        // The last step reported is the patcher and no app version is installed, so the run ended
        // before the build was installed.
        Assert.False(context.LocalVersionExists());

        // Creating a new context is enough to remove the .delete_me leftover.
        CreateContext();
        Assert.False(File.Exists(launcher + ".delete_me"));
    }

    [Fact]
    public void SafeModeReplacesNothingAndHandsOnTheSafeModeDefinition()
    {
        var launcher = PublishLauncherPatch();
        // Because it is written directly, safemode.json sits next to the updater definition
        // without being listed in it.
        _server.Write("updater/safemode.json", """{"ExecutableToRun":"Safe.exe"}"""u8.ToArray());
        _settings.PatcherUpdaterSafeMode = true;
        var context = CreateContext();

        context.Update();

        Assert.Equal("old", File.ReadAllText(launcher));
        // RootPath still holds only the launcher, so safe mode neither replaced it nor left a
        // .delete_me copy.
        Assert.Single(Directory.GetFiles(_settings.RootPath));
        Assert.True(context.IsDirty(out var busyResources, out var dirtyObjects));
        Assert.Equal([launcher], busyResources);
        Assert.Equal("Safe.exe", Assert.IsType<UpdaterSafeModeDefinition>(Assert.Single(dirtyObjects)).ExecutableToRun);
    }

    [Fact]
    public void DownloadIsTriedPatchDownloadAttemptsTimesInAll()
    {
        _server.Publish("builds/1.0.0", new() { ["a.txt"] = "aaa" });
        // Two failures followed by a success fit within the 3 attempts.
        _server.FailNext("builds/1.0.0/files/a.txt", 2);
        CreateContext().Update();
        Assert.Equal("aaa", File.ReadAllText(AppFile("a.txt")));

        _server.Publish("builds/1.1.0", new() { ["a.txt"] = "bbb" });
        // Three failures use up all 3 attempts, so Update throws and the installed version stays
        // 1.0.0.
        _server.FailNext("builds/1.1.0/files/a.txt", 3);
        Assert.Throws<HttpRequestException>(() => CreateContext().Update());
        Assert.Equal("1.0.0", CreateContext().GetLocalVersion()!.ToString());
    }

    [Fact]
    public void OverrideSettingsAppliesTheOverrideFileWhenItExists()
    {
        _server.Publish("builds/1.0.0", new());
        var context = CreateContext();
        Action<ILauncherSettings, Dictionary<string, bool>> apply = (settings, values) => settings.DebugMode = values["DebugMode"];

        // Without an override file the call leaves DebugMode false.
        context.OverrideSettings(apply);
        Assert.False(_settings.DebugMode);

        Directory.CreateDirectory(_settings.AppDataPath);
        File.WriteAllText(_settings.GetSettingsOverridePath(), """{"DebugMode":true}""");
        context.OverrideSettings(apply);
        Assert.True(_settings.DebugMode);
    }

    public void Dispose()
    {
        _server.Dispose();
        Directory.Delete(_folder, true);
    }

    private class Serializer : ISerializer
    {
        public string Serialize<T>(T value) => JsonSerializer.Serialize(value);
        public T Deserialize<T>(string text) => JsonSerializer.Deserialize<T>(text)!;
    }

    /// <summary>
    /// Unlike Progress&lt;T&gt;, which posts reports through the captured synchronization context,
    /// Report adds each one inline, so the list is complete as soon as Update returns.
    /// </summary>
    private class Progress(List<UpdateProgress> reports) : IProgress<UpdateProgress>
    {
        public void Report(UpdateProgress value) => reports.Add(value);
    }
}
