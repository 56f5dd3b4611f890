using System.Text.Json.Serialization;

namespace GalvoTra.Client.ConsoleApp.Auth;

[JsonSerializable(typeof(DeviceAuthResponse))]
[JsonSerializable(typeof(TokenResponse))]
[JsonSerializable(typeof(OAuthError))]
[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
internal partial class DeviceAuthJsonContext : JsonSerializerContext;
