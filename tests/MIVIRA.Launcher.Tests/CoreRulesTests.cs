/*
 * Checks three core helpers against real conditions: the network checker against the test build
 * server, the writability check against a temporary folder, and decimal size formatting. Each test
 * that touches the disk makes its own temporary folder and deletes it at the end.
 */
using MIVIRA.Launcher.Core.Client.IO;
using MIVIRA.Launcher.Core.IO;
using MIVIRA.Launcher.Core.Utilities;

namespace MIVIRA.Launcher.Tests;

public class CoreRulesTests
{
    [Fact]
    public void NetworkCheckerTellsAnAnsweringServiceFromAFailingOne()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        using var server = new BuildServer(folder);
        server.Write("builds/index.json", "[]"u8.ToArray());
        var checker = new NetworkChecker();

        Assert.True(checker.IsRemoteServiceAvailable($"{server.Url}/builds/index.json", out var noException));
        Assert.Null(noException);
        // The server answers 404 for a missing file, which counts as unavailable and is reported
        // as an HttpRequestException.
        Assert.False(checker.IsRemoteServiceAvailable($"{server.Url}/missing.json", out var exception));
        Assert.IsType<HttpRequestException>(exception);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void IsDirectoryWritableCreatesTheFolderAndThrowsOnlyWhenAsked()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var fileSystem = new FileSystem();
        var blocker = Path.Combine(folder, "blocker");
        File.WriteAllText(blocker, "");

        Assert.True(fileSystem.IsDirectoryWritable(Path.Combine(folder, "Logs"), true));
        Assert.Empty(Directory.GetFiles(Path.Combine(folder, "Logs")));
        // A plain file named blocker stands where a folder is needed, so Logs under it cannot be
        // created. False makes the check return false, and true lets the IOException out.
        Assert.False(fileSystem.IsDirectoryWritable(Path.Combine(blocker, "Logs"), false));
        Assert.ThrowsAny<IOException>(() => fileSystem.IsDirectoryWritable(Path.Combine(blocker, "Logs"), true));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void FormatSizeDecimalCountsInPowersOfAThousand()
    {
        Assert.Equal("999.00 B", FormatUtility.FormatSizeDecimal(999, 2));
        Assert.Equal("1.50 MB", FormatUtility.FormatSizeDecimal(1_500_000, 2));
    }
}
