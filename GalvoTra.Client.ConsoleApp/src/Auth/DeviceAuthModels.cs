/*
 * JSON shapes of the device grant. The device authorization endpoint answers with a
 * DeviceAuthResponse; the user is shown the user code and verification URI while the token
 * endpoint is polled with the device code. Each poll yields either a TokenResponse or an
 * OAuthError.
 */
using System.Text.Json.Serialization;

namespace GalvoTra.Client.ConsoleApp.Auth;

// The OAuth2 device authorization grant's bodies (RFC 8628), in their wire names.

internal sealed class DeviceAuthResponse
{
    [JsonPropertyName("device_code")]
    public string DeviceCode { get; set; } = "";

    [JsonPropertyName("user_code")]
    public string? UserCode { get; set; }

    [JsonPropertyName("verification_uri")]
    public string? VerificationUri { get; set; }

    [JsonPropertyName("verification_uri_complete")]
    public string? VerificationUriComplete { get; set; }

    /// <summary>
    /// Lifetime of the device and user codes, in seconds.
    /// </summary>
    [JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }

    /// <summary>
    /// Seconds to wait between token polls. When the response leaves it out, it stays 0; the
    /// grant's default is then 5 seconds.
    /// </summary>
    [JsonPropertyName("interval")]
    public int Interval { get; set; }
}

internal sealed class TokenResponse
{
    [JsonPropertyName("access_token")]
    public string? AccessToken { get; set; }

    [JsonPropertyName("refresh_token")]
    public string? RefreshToken { get; set; }
}

internal sealed class OAuthError
{
    [JsonPropertyName("error")]
    public string? Error { get; set; }

    [JsonPropertyName("error_description")]
    public string? ErrorDescription { get; set; }
}

internal static class GalvoTraEndpoints
{
    public const string DeviceAuthorizationEndpoint = "https://auth.galvotra.example/oauth/device/code";
    public const string TokenEndpoint = "https://auth.galvotra.example/oauth/token";
}
