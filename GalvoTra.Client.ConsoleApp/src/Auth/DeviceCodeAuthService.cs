/*
 * Runs the OAuth2 device-code sign-in for a console client and refreshes its tokens.
 * AuthorizeAsync asks the authorization server for a device code and prints where the user should
 * approve it. It then polls the token endpoint on an interval that the server can lengthen, until
 * a token arrives, the user refuses, or the code expires. RefreshAsync swaps a refresh token for
 * new tokens in a single request. Both methods post form-encoded bodies through the caller's
 * HttpClient and read JSON with a source-generated serializer context.
 */
using System.Net.Http.Json;
using System.Text.Json.Serialization;

namespace GalvoTra.Client.ConsoleApp.Auth;

/// <summary>
/// Handles the OAuth2 Device Authorization Grant (RFC 8628).
/// Intended for headless / CLI-only environments where no browser can be hosted.
/// </summary>
internal static class DeviceCodeAuthService
{
    /// <summary>
    /// Sent as client_id in the device-code request, in every token poll and in the refresh
    /// request.
    /// </summary>
    private const string ClientId = "your-client-id";

    /// <summary>
    /// Runs the full device-code flow: prints the verification URI, polls until the
    /// user approves or the code expires, and returns the token response.
    /// </summary>
    public static async Task<TokenResponse> AuthorizeAsync(
        HttpClient http,
        CancellationToken cancellationToken = default)
    {
        // Step 1 — request a device code
        var deviceRequest = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["client_id"] = ClientId,
            ["scope"] = "openid email offline_access"
        });

        using var reqResp = await http.PostAsync(GalvoTraEndpoints.DeviceAuthorizationEndpoint,
            deviceRequest, cancellationToken);

        // A non-2xx reply throws HttpRequestException here, before any attempt to read a
        // device-code body.
        reqResp.EnsureSuccessStatusCode();

        var deviceAuth = await reqResp.Content
            .ReadFromJsonAsync<DeviceAuthResponse>(DeviceAuthJsonContext.Default.DeviceAuthResponse, cancellationToken)
            ?? throw new InvalidOperationException("Empty device-auth response.");

        // Step 2 — show the user what to do
        Console.WriteLine();
        Console.WriteLine($"To authenticate, visit:");
        // The complete URI carries the user code, so the separate "Enter code" line below is
        // printed only when the server omits it.
        Console.WriteLine($"  {deviceAuth.VerificationUriComplete ?? deviceAuth.VerificationUri}");
        Console.WriteLine();
        if (deviceAuth.VerificationUriComplete is null)
        {
            Console.WriteLine($"  Enter code: {deviceAuth.UserCode}");
            Console.WriteLine();
        }
        Console.WriteLine("Waiting for authorisation…");

        // Step 3 — poll the token endpoint
        var interval = TimeSpan.FromSeconds(Math.Max(deviceAuth.Interval, 5));
        // The poll interval is the server's value with a 5-second floor: 3 becomes 5 and 10 stays
        // 10. The deadline is counted from local time after the device-code reply arrives.
        var deadline = DateTimeOffset.UtcNow.AddSeconds(deviceAuth.ExpiresIn);

        while (DateTimeOffset.UtcNow < deadline)
        {
            // The wait comes before each request, so the first poll happens one full interval
            // after the instructions are shown. Cancelling during the wait ends the method with a
            // cancellation exception.
            await Task.Delay(interval, cancellationToken);

            var tokenRequest = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "urn:ietf:params:oauth:grant-type:device_code",
                ["client_id"] = ClientId,
                ["device_code"] = deviceAuth.DeviceCode
            });

            using var tokenResp = await http.PostAsync(GalvoTraEndpoints.TokenEndpoint,
                tokenRequest, cancellationToken);

            // Only a 2xx reply is read as a token; any other status is read as an OAuth error body
            // below.
            if (tokenResp.IsSuccessStatusCode)
            {
                var token = await tokenResp.Content
                    .ReadFromJsonAsync<TokenResponse>(DeviceAuthJsonContext.Default.TokenResponse, cancellationToken)
                    ?? throw new InvalidOperationException("Empty token response.");

                Console.WriteLine("Authenticated.");
                return token;
            }

            // A null or unparsable error gives a null code, which falls to the default branch and
            // throws.
            var error = await tokenResp.Content
                .ReadFromJsonAsync<OAuthError>(DeviceAuthJsonContext.Default.OAuthError, cancellationToken);

            switch (error?.Error)
            {
                case "authorization_pending":
                    // Expected — user hasn't completed the browser step yet.
                    break;
                case "slow_down":
                    // The increase lasts for the rest of the loop: two slow_down replies take an
                    // interval of 5 s to 15 s.
                    interval += TimeSpan.FromSeconds(5);
                    break;
                case "access_denied":
                    // A refusal is reported as cancellation, which callers can tell apart from
                    // protocol errors.
                    throw new OperationCanceledException("User denied the authorisation request.");
                default:
                    throw new InvalidOperationException(
                        $"Token error: {error?.Error} — {error?.ErrorDescription}");
            }
        }

        // Reached only after a poll finds the clock past the deadline without a token or a
        // terminal error.
        throw new TimeoutException("Device code flow timed out — the code expired.");
    }

    /// <summary>
    /// Exchanges a refresh token for a new access token without user interaction.
    /// </summary>
    public static async Task<TokenResponse> RefreshAsync(
        HttpClient http,
        string refreshToken,
        CancellationToken cancellationToken = default)
    {
        var content = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "refresh_token",
            ["client_id"] = ClientId,
            ["refresh_token"] = refreshToken
        });

        using var resp = await http.PostAsync(GalvoTraEndpoints.TokenEndpoint, content, cancellationToken);
        // Unlike the polling loop, this does not parse an OAuth error body: any non-2xx status
        // throws.
        resp.EnsureSuccessStatusCode();

        return await resp.Content
            .ReadFromJsonAsync<TokenResponse>(DeviceAuthJsonContext.Default.TokenResponse, cancellationToken)
            ?? throw new InvalidOperationException("Empty refresh-token response.");
    }
}
