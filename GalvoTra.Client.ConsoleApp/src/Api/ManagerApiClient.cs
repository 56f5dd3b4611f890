/*
 * Wraps a manager HTTP API for repositories, backup credentials, auth codes and agent connect
 * start/end calls, with JSON handled through the ManagerApiJsonContext metadata. Every call goes
 * through one HttpClient whose default Authorization header is set by SetBearerToken. The token
 * must therefore be set before calls that need it, and it applies to all later requests on that
 * client. The POST methods pass each response to EnsureSuccessAsync before reading the body; a
 * failure becomes an HttpRequestException whose message FormatErrorBody extracts from the server's
 * error payload. Paths are relative, so the supplied client needs a BaseAddress.
 */
using System.Net.Http.Json;
using System.Net.Http.Headers;

namespace GalvoTra.Client.ConsoleApp.Api;

internal sealed class ManagerApiClient
{
    /// <summary>
    /// Supplied by the caller and never disposed here; header changes made through this class
    /// affect every other user of the same instance.
    /// </summary>
    private readonly HttpClient _http;

    public ManagerApiClient(HttpClient http)
    {
        _http = http;
    }

    public void SetBearerToken(string token)
    {
        // Sets the default header on the shared client rather than on single requests, so it
        // replaces any earlier token for all subsequent calls.
        _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
    }

    public async Task<RepositoryDto> CreateRepositoryAsync(string displayName, CancellationToken ct = default)
    {
        var resp = await _http.PostAsJsonAsync("/api/repositories", new CreateRepositoryRequest { DisplayName = displayName }, ManagerApiJsonContext.Default.CreateRepositoryRequest, ct);
        await EnsureSuccessAsync(resp, ct);
        // The null-forgiving operator assumes a JSON object body; a literal JSON null would reach
        // the caller as null despite the non-nullable return type.
        return (await resp.Content.ReadFromJsonAsync(ManagerApiJsonContext.Default.RepositoryDto, ct))!;
    }

    public async Task<RepositoryDto> GetRepositoryAsync(Guid id, CancellationToken ct = default)
    {
        // GetFromJsonAsync throws on a non-success status by itself, so errors here bypass
        // EnsureSuccessAsync and carry no message parsed from the server body.
        return (await _http.GetFromJsonAsync($"/api/repositories/{id}", ManagerApiJsonContext.Default.RepositoryDto, ct))!;
    }

    public async Task<List<RepositoryDto>> ListRepositoriesAsync(string? fields = null, CancellationToken ct = default)
    {
        // Only one request is made, with take=1000; no further pages are requested.
        var url = "/api/repositories?take=1000";
        if (!string.IsNullOrWhiteSpace(fields))
            url += "&fields=" + Uri.EscapeDataString(fields);
        var page = await _http.GetFromJsonAsync(url, ManagerApiJsonContext.Default.PageResponseRepositoryDto, ct);
        // A missing page or missing Items list gives an empty list, so callers never receive null.
        return page?.Items ?? [];
    }

    public async Task<RepoAccessDto> CreateBackupCredentialAsync(Guid repositoryId, string displayName, Guid? authCodeId = null, CancellationToken ct = default)
    {
        // The role is always "backup"; authCodeId is passed through as given, including null.
        var resp = await _http.PostAsJsonAsync($"/api/repositories/{repositoryId}/credentials", new CreateBackupCredentialRequest { Role = "backup", DisplayName = displayName, AuthCodeId = authCodeId }, ManagerApiJsonContext.Default.CreateBackupCredentialRequest, ct);
        await EnsureSuccessAsync(resp, ct);
        return (await resp.Content.ReadFromJsonAsync(ManagerApiJsonContext.Default.RepoAccessDto, ct))!;
    }

    public async Task<AuthCodeDto> CreateAuthCodeAsync(Guid repositoryId, string scope, CancellationToken ct = default)
    {
        var resp = await _http.PostAsJsonAsync("/api/auth-codes", new CreateAuthCodeRequest { RepositoryId = repositoryId, Scope = scope }, ManagerApiJsonContext.Default.CreateAuthCodeRequest, ct);
        await EnsureSuccessAsync(resp, ct);
        return (await resp.Content.ReadFromJsonAsync(ManagerApiJsonContext.Default.AuthCodeDto, ct))!;
    }

    public async Task<AuthCodeDto> ValidateAuthCodeAsync(Guid authCodeId, string code, CancellationToken ct = default)
    {
        var resp = await _http.PostAsJsonAsync($"/api/auth-codes/{authCodeId}/validate", new ValidateAuthCodeRequest { Code = code }, ManagerApiJsonContext.Default.ValidateAuthCodeRequest, ct);
        await EnsureSuccessAsync(resp, ct);
        return (await resp.Content.ReadFromJsonAsync(ManagerApiJsonContext.Default.AuthCodeDto, ct))!;
    }

    public async Task<AgentConnectStartResponse> AgentConnectStartAsync(string hostName, Guid clientId, CancellationToken ct = default)
    {
        var resp = await _http.PostAsJsonAsync("/api/agents/connect/start", new AgentConnectStartRequest { HostName = hostName, ClientId = clientId }, ManagerApiJsonContext.Default.AgentConnectStartRequest, ct);
        await EnsureSuccessAsync(resp, ct);
        return (await resp.Content.ReadFromJsonAsync(ManagerApiJsonContext.Default.AgentConnectStartResponse, ct))!;
    }

    public async Task<AgentConnectEndResponse> AgentConnectEndAsync(Guid connectionId, CancellationToken ct = default)
    {
        var resp = await _http.PostAsJsonAsync("/api/agents/connect/end", new AgentConnectEndRequest { Id = connectionId }, ManagerApiJsonContext.Default.AgentConnectEndRequest, ct);
        await EnsureSuccessAsync(resp, ct);
        return (await resp.Content.ReadFromJsonAsync(ManagerApiJsonContext.Default.AgentConnectEndResponse, ct))!;
    }

    private static async Task EnsureSuccessAsync(HttpResponseMessage response, CancellationToken ct)
    {
        if (response.IsSuccessStatusCode)
            return;
        string? body = null;
        try { body = await response.Content.ReadAsStringAsync(ct); } catch { /* Body ist optional; HttpRequestException ohne Body ist besser als gar keine Exception. */ }
        // The status code is kept on the exception's StatusCode property, so callers can branch on
        // it without parsing the message.
        throw new HttpRequestException(FormatErrorBody(body, (int)response.StatusCode, response.ReasonPhrase), null, response.StatusCode);
    }

    // Regel-Reasons bevorzugt vor dem generischen Problem-Titel.
    private static string FormatErrorBody(string? body, int statusCode, string? reason)
    {
        // With no body the message is just status and reason, e.g. "404 (Not Found)".
        if (string.IsNullOrWhiteSpace(body))
            return $"{statusCode} ({reason})";
        try
        {
            using var doc = System.Text.Json.JsonDocument.Parse(body);
            var root = doc.RootElement;
            if (root.TryGetProperty("errors", out var errors) && errors.ValueKind == System.Text.Json.JsonValueKind.Array)
            {
                // Gathers non-blank "reason" strings from the errors array; two entries with
                // reasons "a" and "b" give "a; b". A non-object element makes TryGetProperty
                // throw, and the catch below then falls back to the raw body.
                var reasons = errors.EnumerateArray()
                    .Select(e => e.TryGetProperty("reason", out var r) ? r.GetString() : null)
                    .Where(r => !string.IsNullOrWhiteSpace(r))
                    .ToList();
                if (reasons.Count > 0) return string.Join("; ", reasons!);
            }
            // "detail" is tried before "title", so a problem response carrying both yields the
            // more specific detail text.
            foreach (var key in new[] { "detail", "title" })
            {
                if (root.TryGetProperty(key, out var v) && v.ValueKind == System.Text.Json.JsonValueKind.String)
                {
                    var text = v.GetString();
                    if (!string.IsNullOrWhiteSpace(text)) return text!;
                }
            }
        }
        catch { /* Body ist doch kein JSON – roher Auszug genügt unten als Rückfall. */ }
        // Reached when parsing fails or no usable field exists; a 1000-character body is cut to
        // its first 300 characters plus an ellipsis, while shorter bodies are returned whole.
        return body.Length > 300 ? body[..300] + "…" : body;
    }
}
