/*
 * Request record with repository and password strings; ServerId is null when omitted.
 */
namespace GalvoTra.Client.BackupEngine.Contracts;

public record ReconnectProfileRequest(
    string ResticRepository,
    string ResticPassword,
    string? ServerId = null);
