/*
 * Reads the agent's connection settings once, in the constructor, and keeps one AgentHttpClient
 * for the service's lifetime. The streaming calls go straight to that client, and Dispose releases
 * it.
 */
using System.Text.Json;
using GalvoTra.Client.BackupEngine;
using GalvoTra.Client.BackupEngine.Common;
using GalvoTra.Client.BackupEngine.Contracts;

namespace GalvoTra.Client.ConsoleApp.Services;

/// <summary>
/// Talks to the agent named by cc.json in the agent's config folder.
/// </summary>
internal sealed class ConsoleAppService : IDisposable
{
    private readonly AgentHttpClient _client;

    public ConsoleAppService()
    {
        // A missing or unreadable file throws from the constructor. A file that holds JSON null
        // gives the InvalidOperationException below.
        var path = Path.Combine(new GalvoTraHost().GetConfigDir(), "cc.json");
        var config = JsonSerializer.Deserialize(File.ReadAllText(path), SourceGenerationContext.Default.HostConfig)
                     ?? throw new InvalidOperationException($"{path} is empty.");
        _client = AgentHttpClient.FromConfig(config);
    }

    public IAsyncEnumerable<KnownSourceDto> StreamKnownSourcesAsync(KnownSourcesRequest request, CancellationToken cancellationToken = default)
        => _client.StreamKnownSourcesAsync(request, cancellationToken);

    public IAsyncEnumerable<ProfileRunNotification> WatchRuns(CancellationToken cancellationToken = default)
        => _client.WatchProfilesRunsAsync(cancellationToken);

    public void Dispose() => _client.Dispose();
}
