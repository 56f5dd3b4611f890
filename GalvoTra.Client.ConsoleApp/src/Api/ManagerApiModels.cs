/*
 * Mutable classes whose members a serializer fills by name; those with no members carry nothing
 * either way. PageResponse wraps one page of results in its Items list.
 */
namespace GalvoTra.Client.ConsoleApp.Api;

// The Manager API's request and response bodies, with the members that ManagerApiClient uses.

internal sealed class PageResponse<T>
{
    /// <summary>
    /// This is nullable: a response without items leaves it null rather than empty.
    /// </summary>
    public List<T>? Items { get; set; }
}

internal sealed class RepositoryDto
{
}

internal sealed class RepositoryBackupStatusDto
{
}

internal sealed class RepoAccessDto
{
}

internal sealed class AuthCodeDto
{
}

internal sealed class CreateRepositoryRequest
{
    public string? DisplayName { get; set; }
}

internal sealed class CreateBackupCredentialRequest
{
    public string? Role { get; set; }
    public string? DisplayName { get; set; }
    public Guid? AuthCodeId { get; set; }
}

internal sealed class CreateAuthCodeRequest
{
    public Guid RepositoryId { get; set; }
    public string? Scope { get; set; }
}

internal sealed class ValidateAuthCodeRequest
{
    public string? Code { get; set; }
}

internal sealed class AgentConnectStartRequest
{
    public string? HostName { get; set; }
    public Guid ClientId { get; set; }
}

internal sealed class AgentConnectStartResponse
{
}

internal sealed class AgentConnectEndRequest
{
    public Guid Id { get; set; }
}

internal sealed class AgentConnectEndResponse
{
    public AgentConnectEndStatus Status { get; set; }
}
