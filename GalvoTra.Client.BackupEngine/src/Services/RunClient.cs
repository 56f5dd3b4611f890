/*
 * Wraps the agent's REST calls to the server over one injected HttpClient; every path is relative,
 * so the client needs a base address set. Each call throws HttpRequestException on a non-success
 * status and reads or writes JSON through the source-generated SourceGenerationContext metadata.
 * The endpoints fall into two groups: fetching pending change commands and acknowledging them by
 * id, and reporting a run through start, progress updates, and then completed or failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using GalvoTra.Client.BackupEngine.Common.Models;

namespace GalvoTra.Client.BackupEngine.Services;

public class RunClient
{
    /// <summary>
    /// RunClient never disposes this client.
    /// </summary>
    private HttpClient http;

    public RunClient(HttpClient http)
    {
        this.http = http;
    }

    public async Task<AgentCommandsModel> GetChangesAsync(CancellationToken cancellationToken = default)
    {
        // Disposing the response releases its connection after the body is read.
        using var response = await http.GetAsync("client/changes", cancellationToken: cancellationToken);
        response.EnsureSuccessStatusCode();
        // Can return null if the body is the JSON literal null.
        return await response.Content.ReadFromJsonAsync(SourceGenerationContext.Default.AgentCommandsModel, cancellationToken);
    }

    public async Task ConfirmChangesAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken = default)
    {
        // Copies ids into an array so the sequence is enumerated once; an empty sequence still
        // posts an empty array.
        var model = new AgentAckCommandsModel() { Ids = ids.ToArray() };
        using var response = await http.PostAsJsonAsync("client/changes/ack", model, SourceGenerationContext.Default.AgentAckCommandsModel, cancellationToken: cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    public async Task<AgentStartResultModel> ProgressStartAsync(AgentStartModel model, CancellationToken cancellationToken = default)
    {
        using var response = await http.PostAsJsonAsync("client/progress/start", model, SourceGenerationContext.Default.AgentStartModel, cancellationToken: cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync(SourceGenerationContext.Default.AgentStartResultModel, cancellationToken);
    }

    /// <summary>
    /// Returns the server's reply to each progress report, unlike the completed and failed calls,
    /// which only check the status.
    /// </summary>
    public async Task<AgentProgressResultModel> ProgressUpdateAsync(AgentProgressModel model, CancellationToken cancellationToken = default)
    {
        using var response = await http.PostAsJsonAsync("client/progress/progress", model, SourceGenerationContext.Default.AgentProgressModel, cancellationToken: cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync(SourceGenerationContext.Default.AgentProgressResultModel, cancellationToken);
    }

    public async Task ProgressCompletedAsync(AgentProgressModel model, CancellationToken cancellationToken = default)
    {
        using var response = await http.PostAsJsonAsync("client/progress/completed", model, SourceGenerationContext.Default.AgentProgressModel, cancellationToken: cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    public async Task ProgressFailedAsync(AgentFailedModel model, CancellationToken cancellationToken = default)
    {
        using var response = await http.PostAsJsonAsync("client/progress/failed", model, SourceGenerationContext.Default.AgentFailedModel, cancellationToken: cancellationToken);
        response.EnsureSuccessStatusCode();
    }


    public async Task<StorageInfoModel> GetStorageInfo(CancellationToken cancellationToken = default)
    {
        using var response = await http.GetAsync("client/info/storage-info", cancellationToken: cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync(SourceGenerationContext.Default.StorageInfoModel, cancellationToken);
    }
}
