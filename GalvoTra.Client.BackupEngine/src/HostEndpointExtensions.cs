/*
 * Exposes HostService over HTTP as minimal-API routes under /api and /events, and streams its
 * async sequences to clients as server-sent events. Each handler binds route, query or JSON body
 * values, calls one HostService method and returns that result, a 204 response, or an event
 * stream. Read and streaming routes are marked anonymous. Create, patch, reconnect, delete, run,
 * stop and restore are not. Streaming handlers pass the request's cancellation token both to the
 * service and to the writer, so a client disconnect stops producing and writing.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;
using GalvoTra.Client.BackupEngine.Services;

namespace GalvoTra.Client.BackupEngine;

public static class HostEndpointExtensions
{
    public static IEndpointRouteBuilder MapHostEndpoints(this IEndpointRouteBuilder app)
    {
        // Every route below is relative to this group, so "/profiles/{id}" is served at
        // /api/profiles/{id}.
        var profiles = app.MapGroup("/api");

        profiles.MapGet("/profiles",
                (HostService svc) => svc.ListProfiles())
            .WithName("ListProfiles")
            .AllowAnonymous();

        profiles.MapGet("/profiles/{id}",
                (string id, HostService svc) => svc.GetProfile(id))
            .WithName("GetProfile")
            .AllowAnonymous();

        // Create, patch and reconnect bind their request from the JSON body and return whatever
        // HostService returns, which the framework serializes.
        profiles.MapPost("/profiles",
                (CreateProfileRequest request, HostService svc) =>
                    svc.CreateProfile(request))
            .WithName("CreateProfile");

        profiles.MapPatch("/profiles/{id}",
                (string id, PatchProfileRequest request, HostService svc) =>
                    svc.PatchProfile(id, request))
            .WithName("PatchProfile");

        profiles.MapPost("/profiles/{id}/reconnect",
                (string id, ReconnectProfileRequest request, HostService svc) =>
                    svc.ReconnectProfile(id, request))
            .WithName("ReconnectProfile");

        // Delete, run, stop and restore discard any service result and answer 204 No Content; an
        // exception from the service escapes instead of producing that status.
        profiles.MapDelete("/profiles/{id}",
                (string id, HostService svc) =>
                {
                    svc.DeleteProfile(id);
                    return Results.NoContent();
                })
            .WithName("DeleteProfile");

        profiles.MapPost("/profiles/{id}/run",
                (string id, HostService svc) =>
                {
                    svc.RunProfile(id);
                    return Results.NoContent();
                })
            .WithName("RunProfile");

        profiles.MapPost("/profiles/{id}/stop",
                (string id, HostService svc) =>
                {
                    svc.StopProfile(id);
                    return Results.NoContent();
                })
            .WithName("StopProfile");

        profiles.MapPost("/profiles/{id}/restore",
                (string id, RunRestoreRequest request, HostService svc) =>
                {
                    svc.RestoreProfile(id, request);
                    return Results.NoContent();
                })
            .WithName("RestoreProfile");

        // term is a required query value; repeated snapshots values bind to the array, so
        // ?term=x&snapshots=a&snapshots=b yields ["a", "b"].
        profiles.MapGet("/profiles/{id}/find",
                (string id, string term, [FromQuery] string[]? snapshots,
                    HostService svc, CancellationToken ct) =>
                {
                    // When no snapshots value is sent the request carries null, not an empty list.
                    var request = new FindFilesRequest(term,
                        snapshots is null ? null : snapshots.ToList());
                    return Results.Extensions.ServerSentEvents(svc.FindFiles(id, request, ct),
                        BackupEngineJsonContext.Default.FindFileMatchDto, ct);
                })
            .WithName("FindFiles")
            .AllowAnonymous();

        profiles.MapGet("/profiles/{id}/browse",
                (string id, string? path, string? snapshot,
                    HostService svc, CancellationToken ct) =>
                {
                    // Both path and snapshot are optional query values and pass through as null
                    // when absent.
                    var request = new BrowseFilesRequest(path, snapshot);
                    return Results.Extensions.ServerSentEvents(svc.BrowseFiles(id, request, ct),
                        BackupEngineJsonContext.Default.NodeDto, ct);
                })
            .WithName("BrowseFiles")
            .AllowAnonymous();

        // Unlike the other streams this route is a POST, so its filter arrives as a JSON body.
        profiles.MapPost("/known-sources/stream",
                (KnownSourcesRequest request, HostService svc, CancellationToken ct) =>
                    Results.Extensions.ServerSentEvents(svc.StreamKnownSources(request, ct),
                        BackupEngineJsonContext.Default.KnownSourceDto, ct))
            .WithName("StreamKnownSources")
            .AllowAnonymous();

        // Both feeds here take no input and stay open as long as the service keeps yielding
        // notifications.
        var events = app.MapGroup("/events");
        events.MapGet("/profiles-changes",
                (HostService svc, CancellationToken ct) =>
                    Results.Extensions.ServerSentEvents(svc.WatchProfilesChanges(ct),
                        BackupEngineJsonContext.Default.ProfileChangeNotification, ct))
            .WithName("WatchProfilesChanges")
            .AllowAnonymous();

        events.MapGet("/profiles-runs",
                (HostService svc, CancellationToken ct) =>
                    Results.Extensions.ServerSentEvents(svc.WatchProfilesRuns(ct),
                        BackupEngineJsonContext.Default.ProfileRunNotification, ct))
            .WithName("WatchProfilesRuns")
            .AllowAnonymous();

        return app;
    }

    /// <summary>
    /// Private extension on IResultExtensions so the handlers above can write
    /// Results.Extensions.ServerSentEvents; it frames each item as "data: &lt;json&gt;" followed by
    /// a blank line and serializes with the supplied source-generated type info.
    /// </summary>
    private static IResult ServerSentEvents<T>(this IResultExtensions resultExtensions,
        IAsyncEnumerable<T> source, JsonTypeInfo<T> jsonTypeInfo, CancellationToken cancellationToken)
    {
        return Results.Stream(async stream =>
        {
            try
            {
                // Cancellation ends the loop through OperationCanceledException, which the empty
                // catch swallows so a closed connection finishes quietly; any other exception
                // still propagates.
                await foreach (T item in source.WithCancellation(cancellationToken).ConfigureAwait(false))
                {
                    string json = JsonSerializer.Serialize(item, jsonTypeInfo);
                    byte[] payload = Encoding.UTF8.GetBytes($"data: {json}\n\n");
                    await stream.WriteAsync(payload, cancellationToken).ConfigureAwait(false);
                    // Flushing after each event pushes it to the client at once instead of waiting
                    // for a buffer to fill.
                    await stream.FlushAsync(cancellationToken).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }, contentType: "text/event-stream");
    }
}
