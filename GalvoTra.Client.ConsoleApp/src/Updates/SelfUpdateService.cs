using System.Diagnostics;
using System.Formats.Tar;
using System.IO.Compression;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.Json.Serialization;

namespace GalvoTra.Client.ConsoleApp.Updates;

/// <summary>
/// A release: its version, where its .tar.gz package is and the package's SHA-256.
/// </summary>
internal sealed record ReleaseManifest(string Version, string Url, string Sha256);

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
[JsonSerializable(typeof(ReleaseManifest))]
internal partial class UpdatesJsonContext : JsonSerializerContext;

/// <summary>
/// Fetches GalvoTra releases from the release server (GALVOTRA_RELEASES_URL, when set) and
/// installs them over the running program's folder.
/// </summary>
internal sealed class SelfUpdateService(HttpClient httpClient)
{
    private const string DefaultReleasesUrl = "https://releases.galvotra.example/";
    private const string AgentUnit = "galvotra-agent";

    private readonly Uri _baseUri = new((Environment.GetEnvironmentVariable("GALVOTRA_RELEASES_URL") is { Length: > 0 } url
        ? url : DefaultReleasesUrl).TrimEnd('/') + "/");

    public string GetCurrentVersion() => ApplicationVersion.Current;

    /// <summary>
    /// The manifest of the given version, or of the channel's newest release when none is given.
    /// </summary>
    public async Task<ReleaseManifest> GetManifestAsync(string? version, string channel, CancellationToken cancellationToken)
    {
        var query = string.IsNullOrWhiteSpace(version)
            ? "channel=" + Uri.EscapeDataString(channel)
            : "version=" + Uri.EscapeDataString(version);
        return await httpClient.GetFromJsonAsync(new Uri(_baseUri, "manifest?" + query), UpdatesJsonContext.Default.ReleaseManifest, cancellationToken)
               ?? throw new InvalidOperationException("The release server sent an empty manifest.");
    }

    public async Task UpdateAsync(ReleaseManifest manifest, bool noRestart, CancellationToken cancellationToken)
    {
        var package = await httpClient.GetByteArrayAsync(new Uri(_baseUri, manifest.Url), cancellationToken);
        if (!Convert.ToHexString(SHA256.HashData(package)).Equals(manifest.Sha256, StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException($"The package of GalvoTra {manifest.Version} does not match its SHA-256; nothing was installed.");

        // Unpacked beside the program first, then moved in place: a rename replaces a running
        // binary where writing into it would fail.
        var installDir = AppContext.BaseDirectory;
        var staging = Directory.CreateDirectory(Path.Combine(installDir, ".galvotra-update")).FullName;
        try
        {
            await using (var gzip = new GZipStream(new MemoryStream(package), CompressionMode.Decompress))
                await TarFile.ExtractToDirectoryAsync(gzip, staging, overwriteFiles: true, cancellationToken);
            foreach (var file in Directory.GetFiles(staging, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(installDir, Path.GetRelativePath(staging, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                File.Move(file, target, overwrite: true);
            }
        }
        finally
        {
            Directory.Delete(staging, recursive: true);
        }

        if (!noRestart)
        {
            using var systemctl = Process.Start("systemctl", ["restart", AgentUnit]);
            await systemctl.WaitForExitAsync(cancellationToken);
            if (systemctl.ExitCode != 0)
                throw new InvalidOperationException($"systemctl restart {AgentUnit} failed with exit code {systemctl.ExitCode}.");
        }
    }
}
