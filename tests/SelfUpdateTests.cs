/*
 * Tests the self-update command against a local release server started in-process, which serves a
 * JSON manifest and a one-file tar.gz package. Each test runs the console app and checks its exit
 * code, its output and whether the package's marker file landed in the app's base directory. The
 * manifest lambda reads _sha256 on every request, so a test can change the advertised hash before
 * invoking the command.
 */
using System.Formats.Tar;
using System.IO.Compression;
using System.Security.Cryptography;
using GalvoTra.Client.ConsoleApp.Updates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace GalvoTra.Tests;

/// <summary>
/// galvotra self-update against a release server whose newest release is 99.0.0.
/// </summary>
public sealed class SelfUpdateTests : IAsyncLifetime
{
    private const string Marker = "galvotra-update-test.txt";
    private readonly WebApplication _releases;
    private readonly byte[] _package = Package();
    private string _sha256 = "";

    public SelfUpdateTests()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls($"http://127.0.0.1:{AgentFixture.FreePort()}");
        _releases = builder.Build();
        // A requested version is echoed back, defaulting to 99.0.0, but the package path always
        // points at the 99.0.0 archive.
        _releases.MapGet("/manifest", (string? version) => Results.Json(
            new ReleaseManifest(version ?? "99.0.0", "packages/galvotra-99.0.0.tar.gz", _sha256), UpdatesJsonContext.Default.ReleaseManifest));
        _releases.MapGet("/packages/galvotra-99.0.0.tar.gz", () => Results.Bytes(_package));
        // Hashing the exact bytes the package route serves makes the advertised digest match the
        // download by default.
        _sha256 = Convert.ToHexString(SHA256.HashData(_package));
    }

    private static byte[] Package()
    {
        var output = new MemoryStream();
        // leaveOpen keeps the MemoryStream readable after the writers are disposed; disposing tar
        // and then gzip flushes the archive end and the gzip footer before ToArray.
        using (var gzip = new GZipStream(output, CompressionLevel.Fastest, leaveOpen: true))
        using (var tar = new TarWriter(gzip))
        {
            var entry = new PaxTarEntry(TarEntryType.RegularFile, Marker) { DataStream = new MemoryStream("99.0.0"u8.ToArray()) };
            tar.WriteEntry(entry);
        }
        return output.ToArray();
    }

    /// <summary>
    /// A successful update unpacks the marker here, so its presence and contents show whether
    /// anything was installed.
    /// </summary>
    private static string Installed => Path.Combine(AppContext.BaseDirectory, Marker);

    public async Task InitializeAsync()
    {
        await _releases.StartAsync();
        Environment.SetEnvironmentVariable("GALVOTRA_RELEASES_URL", _releases.Urls.First());
        // File.Delete does not throw on a missing file, so each test starts with no marker even
        // after a failed run.
        File.Delete(Installed);
    }

    public async Task DisposeAsync()
    {
        File.Delete(Installed);
        await _releases.DisposeAsync();
    }

    [Fact]
    public async Task Check_names_the_newer_release_and_installs_nothing()
    {
        var (exitCode, output) = await ConsoleTests.InvokeAsync("self-update", "--check");

        Assert.Equal(0, exitCode);
        Assert.Contains("Selected GalvoTra version: 99.0.0", output);
        Assert.False(File.Exists(Installed));
    }

    [Fact]
    public async Task The_installed_version_and_a_version_given_twice_install_nothing()
    {
        var (exitCode, output) = await ConsoleTests.InvokeAsync("self-update", "1.0.0", "--no-restart");
        Assert.Equal(0, exitCode);
        Assert.Contains("GalvoTra 1.0.0 is already installed.", output);

        (exitCode, output) = await ConsoleTests.InvokeAsync("self-update", "2.0.0", "--version", "2.0.0");
        Assert.NotEqual(0, exitCode);
        Assert.Contains("either as an argument or with --version, not both", output);
        Assert.False(File.Exists(Installed));
    }

    [Fact]
    public async Task Update_unpacks_the_release_and_restarts_the_agent()
    {
        var path = Environment.GetEnvironmentVariable("PATH");
        // Putting the stub directory first on PATH makes the restart step find the stub systemctl
        // before any real one.
        var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/systemctl"));
        Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
        try
        {
            var (exitCode, output) = await ConsoleTests.InvokeAsync("self-update");

            Assert.Equal(0, exitCode);
            Assert.Contains("GalvoTra updated successfully.", output);
            Assert.Equal("99.0.0", File.ReadAllText(Installed));
        }
        finally
        {
            // PATH is process-wide, so it is restored even when an assertion fails.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    [Fact]
    public async Task A_package_that_does_not_match_its_sha256_is_refused()
    {
        // The manifest now advertises a hash other than the package's, so the download must be
        // rejected before unpacking.
        _sha256 = new string('0', 64);

        var (exitCode, output) = await ConsoleTests.InvokeAsync("self-update", "--no-restart");

        Assert.NotEqual(0, exitCode);
        Assert.Contains("does not match its SHA-256", output);
        Assert.False(File.Exists(Installed));
    }
}
