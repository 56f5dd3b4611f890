using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;

namespace GalvoTra.Client.BackupEngine;

/// <summary>
/// Enforces that HTTP API requests carry the agent's API token in an
/// <c>Authorization: Bearer &lt;token&gt;</c> header. Endpoints marked with
/// <c>[AllowAnonymous]</c> bypass this middleware.
/// </summary>
public class ApiTokenAuthMiddleware
{
    private readonly RequestDelegate _next;
    private readonly byte[] _expectedToken;

    public ApiTokenAuthMiddleware(RequestDelegate next, IApiTokenProvider tokenProvider)
    {
        _next = next;
        // The expected token is read once at startup; UTF-8 bytes are pre-computed
        // so the constant-time comparison operates on raw bytes.
        _expectedToken = Encoding.UTF8.GetBytes(tokenProvider.Token);
    }

    public async Task InvokeAsync(HttpContext context)
    {
        // Endpoints explicitly marked as anonymous skip auth.
        var endpoint = context.GetEndpoint();
        // A request with no matched endpoint has no metadata and still needs the token. Metadata
        // is only present when routing has already run.
        if (endpoint?.Metadata.GetMetadata<IAllowAnonymous>() is not null)
        {
            await _next(context);
            return;
        }

        if (!TryValidateToken(context))
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return;
        }

        await _next(context);
    }

    /// <summary>
    /// Accepts the token from the <c>Authorization: Bearer &lt;token&gt;</c> header.
    /// </summary>
    private bool TryValidateToken(HttpContext context)
    {
        if (!context.Request.Headers.TryGetValue("Authorization", out var authHeader))
        {
            return false;
        }

        // A repeated Authorization header is joined with commas here, so it never matches.
        var authValue = authHeader.ToString();
        const string bearerPrefix = "Bearer ";
        // The scheme match ignores case, so "bearer abc" is accepted.
        if (!authValue.StartsWith(bearerPrefix, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        var presented = authValue[bearerPrefix.Length..].Trim();

        if (string.IsNullOrEmpty(presented))
        {
            return false;
        }

        // FixedTimeEquals returns false when lengths differ; for a 64-character hex token, only a
        // 64-byte presented value can match.
        var presentedBytes = Encoding.UTF8.GetBytes(presented);
        // FixedTimeEquals prevents timing-based token guessing.
        return CryptographicOperations.FixedTimeEquals(presentedBytes, _expectedToken);
    }
}
