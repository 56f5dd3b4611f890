using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading;
using System.Threading.Tasks;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;

namespace GalvoTra.Client.BackupEngine.Common;

/// <summary>
/// Thin wrapper over <see cref="HttpClient"/> for the BackupEngine API.
/// </summary>
public sealed class AgentHttpClient : IDisposable
{
    private readonly HttpClient _httpClient;
    private readonly BackupEngineJsonContext _jsonContext;

    public AgentHttpClient(HttpClient httpClient, BackupEngineJsonContext? jsonContext = null)
    {
        _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        // When no context is passed, the default source-generated context is used. All
        // serialization goes through its type infos.
        _jsonContext = jsonContext ?? BackupEngineJsonContext.Default;
    }

    /// <param name="config">
    /// The host configuration from <c>%ProgramData%\GalvoTra.Client\cc.json</c>. Reads
    /// <see cref="HostConfig.RootCA"/> for a custom CA certificate used to verify
    /// the BackupEngine's TLS server certificate.
    /// </param>
    /// <returns>An <see cref="HttpMessageHandler"/> with a tuned
    /// <see cref="SocketsHttpHandler"/> that reuses pooled connections, and, when a root CA is
    /// configured, certificate validation that chains against <c>config.RootCA</c> only.</returns>
    public static HttpMessageHandler CreateHandler(HostConfig config)
    {
        var socketsHandler = new SocketsHttpHandler
        {
            // Keep long-lived (and HTTP/2) connections around so subsequent requests in the same
            // run reuse them instead of paying the TCP + TLS handshake every time.
            PooledConnectionLifetime = TimeSpan.FromMinutes(5),
            KeepAlivePingDelay = TimeSpan.FromSeconds(60),
            KeepAlivePingTimeout = TimeSpan.FromSeconds(30),

            // Allow more than one HTTP/2 connection per origin so one slow stream does not
            // hold up every other request multiplexed on the same connection.
            EnableMultipleHttp2Connections = true,
        };

        // With an empty RootCA, the handler's default validation against the system trust store
        // applies.
        if (config.RootCA.Length != 0)
        {
            // The certificate is parsed once, when the handler is built. Every TLS handshake
            // through this handler reuses it, and an invalid RootCA throws here rather than on the
            // first request.
            var rootCa = new X509Certificate2(config.RootCA);

            socketsHandler.SslOptions.RemoteCertificateValidationCallback = (_, cert, chain, errors) =>
            {
                if (cert is null)
                {
                    return false;
                }

                using var validationChain = new X509Chain();
                // CustomRootTrust means the chain must end at rootCa; the machine's root store is
                // not consulted. The policy errors passed to the callback are ignored, so only the
                // outcome of this chain build decides the result.
                validationChain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                validationChain.ChainPolicy.CustomTrustStore.Add(rootCa);
                // Revocation is not checked, so validation needs no network access to CRL or OCSP
                // endpoints.
                validationChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;

                // X509Chain.Build needs an X509Certificate2. Other X509Certificate instances are
                // rebuilt from their DER export.
                var cert2 = cert as X509Certificate2 ?? new X509Certificate2(cert.Export(X509ContentType.Cert));
                return validationChain.Build(cert2);
            };
        }

        return socketsHandler;
    }

    /// <summary>
    /// Builds an <see cref="AgentHttpClient"/> from a host config: points at the first configured
    /// BackupEngine URL, trusts the config's CA cert (see <see cref="CreateHandler"/>), and sends the
    /// config's API token as a Bearer header. Throws if the config has no URL configured.
    /// </summary>
    /// <param name="config">The host configuration from <c>%ProgramData%\GalvoTra.Client\cc.json</c>.</param>
    /// <param name="culture">An optional culture name (e.g. "de-DE") sent as the Accept-Language header.
    /// Leave null to omit the header.</param>
    public static AgentHttpClient FromConfig(HostConfig config, string? culture = null)
    {
        // Only the first URL is used. Later entries are not tried if it fails.
        var url = config.Urls.FirstOrDefault()
                  ?? throw new InvalidOperationException("No BackupEngine URL configured in cc.json.");

        var httpClient = new HttpClient(CreateHandler(config))
        {
            BaseAddress = new Uri(url.TrimEnd('/') + "/"),

            // Long-running operations (e.g. find) stream Server-Sent Events indefinitely; don't cap requests.
            Timeout = Timeout.InfiniteTimeSpan,
        };

        // A null or blank token sends no Authorization header at all.
        if (!string.IsNullOrWhiteSpace(config.ApiToken))
        {
            httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", config.ApiToken);
        }

        if (!string.IsNullOrWhiteSpace(culture))
        {
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(culture));
        }

        return new AgentHttpClient(httpClient);
    }

    /// <summary>Lists all profiles.</summary>
    public Task<List<ProfileDto>?> ListProfilesAsync(CancellationToken cancellationToken = default)
        => _httpClient.GetFromJsonAsync("api/profiles", _jsonContext.ListProfileDto, cancellationToken);

    /// <summary>Gets a single profile.</summary>
    public Task<ProfileDto?> GetProfileAsync(string id, CancellationToken cancellationToken = default)
        => _httpClient.GetFromJsonAsync($"api/profiles/{id}", _jsonContext.ProfileDto, cancellationToken);

    /// <summary>
    /// Creates a profile and returns the created profile.
    /// </summary>
    /// <exception cref="HttpRequestException">The request did not succeed.</exception>
    public async Task<ProfileDto?> CreateProfileAsync(CreateProfileRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _httpClient.PostAsJsonAsync("api/profiles", request, _jsonContext.CreateProfileRequest, cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync(_jsonContext.ProfileDto, cancellationToken);
    }

    /// <summary>
    /// Updates individual fields of a profile and returns the updated profile.
    /// </summary>
    /// <exception cref="HttpRequestException">The request did not succeed.</exception>
    public async Task<ProfileDto?> PatchProfileAsync(string id, PatchProfileRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _httpClient.PatchAsJsonAsync($"api/profiles/{id}", request, _jsonContext.PatchProfileRequest, cancellationToken);

        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync(_jsonContext.ProfileDto, cancellationToken);
    }

    /// <summary>
    /// Reconnects the destination of a profile.
    /// </summary>
    /// <exception cref="HttpRequestException">The request did not succeed.</exception>
    public async Task<ProfileDto?> ReconnectProfileAsync(string id, ReconnectProfileRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _httpClient.PostAsJsonAsync($"api/profiles/{id}/reconnect", request, _jsonContext.ReconnectProfileRequest, cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync(_jsonContext.ProfileDto, cancellationToken);
    }

    /// <summary>Deletes a profile.</summary>
    public async Task DeleteProfileAsync(string id, CancellationToken cancellationToken = default)
    {
        var response = await _httpClient.DeleteAsync($"api/profiles/{id}", cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    /// <summary>Runs a backup for a profile.</summary>
    public async Task RunProfileAsync(string id, CancellationToken cancellationToken = default)
    {
        // A null content sends the POST with no body.
        var response = await _httpClient.PostAsync($"api/profiles/{id}/run", content: null, cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    /// <summary>Stops a running backup for a profile.</summary>
    public async Task StopProfileAsync(string id, CancellationToken cancellationToken = default)
    {
        var response = await _httpClient.PostAsync($"api/profiles/{id}/stop", content: null, cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Restores a profile's snapshot as described by the request.
    /// </summary>
    /// <exception cref="HttpRequestException">The request did not succeed.</exception>
    public async Task RestoreProfileAsync(string id, RunRestoreRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _httpClient.PostAsJsonAsync($"api/profiles/{id}/restore", request, _jsonContext.RunRestoreRequest, cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Streams <see cref="FindFileMatchDto"/> notifications of a file search in a profile's snapshots.
    /// </summary>
    public IAsyncEnumerable<FindFileMatchDto> FindFilesAsync(string id, FindFilesRequest request, CancellationToken cancellationToken = default)
    {
        // Term and snapshot names are percent-escaped. Each snapshot becomes its own repeated
        // "snapshots=" parameter, for example "term=a%20b&snapshots=s1&snapshots=s2".
        var query = $"term={Uri.EscapeDataString(request.Term)}";
        if (request.Snapshots is { Count: > 0 })
        {
            query += "&" + string.Join("&", request.Snapshots.Select(s => "snapshots=" + Uri.EscapeDataString(s)));
        }

        return ReadServerSentEventsAsync($"api/profiles/{id}/find?{query}", _jsonContext.FindFileMatchDto, cancellationToken);
    }

    /// <summary>
    /// Streams the nodes under a path of a profile's snapshot, optionally of a given snapshot.
    /// </summary>
    public IAsyncEnumerable<NodeDto> BrowseFilesAsync(string id, BrowseFilesRequest request, CancellationToken cancellationToken = default)
    {
        var query = $"path={Uri.EscapeDataString(request.Path)}";
        // A null or empty Snapshot omits the parameter entirely rather than sending an empty
        // value.
        if (!string.IsNullOrEmpty(request.Snapshot))
        {
            query += $"&snapshot={Uri.EscapeDataString(request.Snapshot)}";
        }

        return ReadServerSentEventsAsync($"api/profiles/{id}/browse?{query}", _jsonContext.NodeDto, cancellationToken);
    }

    /// <summary>
    /// Streams known backup sources.
    /// </summary>
    public IAsyncEnumerable<KnownSourceDto> StreamKnownSourcesAsync(KnownSourcesRequest request, CancellationToken cancellationToken = default)
        => ReadServerSentEventsAsync(
            "api/known-sources/stream",
            _jsonContext.KnownSourceDto,
            HttpMethod.Post,
            JsonContent.Create(request, _jsonContext.KnownSourcesRequest),
            cancellationToken);

    /// <summary>
    /// Subscribes to profile create/update/delete notifications
    /// (<see cref="ProfileChangeNotification"/>).
    /// </summary>
    public IAsyncEnumerable<ProfileChangeNotification> WatchProfilesChangesAsync(CancellationToken cancellationToken = default)
        => ReadServerSentEventsAsync("events/profiles-changes", _jsonContext.ProfileChangeNotification, cancellationToken);

    /// <summary>
    /// Subscribes to profile run state notifications
    /// (<see cref="ProfileRunNotification"/>).
    /// </summary>
    public IAsyncEnumerable<ProfileRunNotification> WatchProfilesRunsAsync(CancellationToken cancellationToken = default)
        => ReadServerSentEventsAsync("events/profiles-runs", _jsonContext.ProfileRunNotification, cancellationToken);

    /// <summary>
    /// Only checks that the server answers api/profiles with a success status. The body is
    /// discarded when the response is disposed.
    /// </summary>
    public async Task ConnectCheckAsync(CancellationToken cancellationToken = default)
    {
        using var response = await _httpClient.GetAsync("api/profiles", cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    private async IAsyncEnumerable<T> ReadServerSentEventsAsync<T>(
        string requestUri,
        JsonTypeInfo<T> jsonTypeInfo,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // ResponseHeadersRead returns as soon as the headers arrive, so events can be read while
        // the server is still writing. Buffering the whole body would never finish on an endless
        // stream.
        using var response = await _httpClient.GetAsync(requestUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
        response.EnsureSuccessStatusCode();

        await foreach (var notification in ReadEventStreamAsync(response, jsonTypeInfo, cancellationToken))
        {
            yield return notification;
        }
    }

    private async IAsyncEnumerable<T> ReadServerSentEventsAsync<T>(
        string requestUri,
        JsonTypeInfo<T> jsonTypeInfo,
        HttpMethod method,
        HttpContent content,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // The request owns the content, so disposing it here also disposes the JsonContent that
        // StreamKnownSourcesAsync creates for each call.
        using var request = new HttpRequestMessage(method, requestUri) { Content = content };
        // The response lives for as long as the caller enumerates. Leaving the await foreach early
        // disposes it and closes the stream.
        using var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
        response.EnsureSuccessStatusCode();

        await foreach (var notification in ReadEventStreamAsync(response, jsonTypeInfo, cancellationToken))
        {
            yield return notification;
        }
    }

    private static async IAsyncEnumerable<T> ReadEventStreamAsync<T>(
        HttpResponseMessage response,
        JsonTypeInfo<T> jsonTypeInfo,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken);
        using var reader = new StreamReader(stream, Encoding.UTF8);

        // Cancellation ends the loop quietly instead of throwing. ReadLineAsync still observes the
        // token while it waits for a line, so a blocked read throws on cancellation.
        while (!cancellationToken.IsCancellationRequested)
        {
            var line = await reader.ReadLineAsync(cancellationToken).ConfigureAwait(false);
            if (line is null)
            {
                // Stream ended without an explicit completion event (e.g. server closed early).
                yield break;
            }

            if (!line.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                // Comments (":" keep-alive), event:, id:, retry: lines carry no notification data.
                continue;
            }

            // The text after "data:" is the payload, with leading spaces dropped. For example
            // "data: {\"a\":1}" becomes "{\"a\":1}".
            var payload = line["data:".Length..].TrimStart();
            // The "[DONE]" sentinel ends the sequence normally, without waiting for the server to
            // close the connection.
            if (payload.Equals("[DONE]", StringComparison.OrdinalIgnoreCase))
            {
                yield break;
            }
            // Each data: line is parsed as one complete JSON value; a payload split across several
            // data: lines would fail to deserialize here. A data: line holding the JSON literal
            // null would yield null despite the non-nullable T.
            yield return JsonSerializer.Deserialize(payload, jsonTypeInfo)!;
        }
    }

    /// <summary>
    /// Disposes the HttpClient this object received, including one passed to the constructor, so
    /// the caller must not share that client elsewhere.
    /// </summary>
    public void Dispose()
    {
        _httpClient.Dispose();
    }
}
