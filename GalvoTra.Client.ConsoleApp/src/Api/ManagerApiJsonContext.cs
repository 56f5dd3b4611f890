using System.Text.Json.Serialization;

namespace GalvoTra.Client.ConsoleApp.Api;

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
[JsonSerializable(typeof(PageResponse<RepositoryDto>))]
[JsonSerializable(typeof(RepositoryDto))]
[JsonSerializable(typeof(RepositoryBackupStatusDto))]
[JsonSerializable(typeof(RepoAccessDto))]
[JsonSerializable(typeof(AuthCodeDto))]
[JsonSerializable(typeof(CreateRepositoryRequest))]
[JsonSerializable(typeof(CreateBackupCredentialRequest))]
[JsonSerializable(typeof(CreateAuthCodeRequest))]
[JsonSerializable(typeof(ValidateAuthCodeRequest))]
[JsonSerializable(typeof(AgentConnectStartRequest))]
[JsonSerializable(typeof(AgentConnectStartResponse))]
[JsonSerializable(typeof(AgentConnectEndRequest))]
[JsonSerializable(typeof(AgentConnectEndResponse))]
internal partial class ManagerApiJsonContext : JsonSerializerContext;
