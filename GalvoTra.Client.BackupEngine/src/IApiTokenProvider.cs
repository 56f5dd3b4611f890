/*
 * Exposes a single read-only token string for callers to read on demand.
 */
namespace GalvoTra.Client.BackupEngine;

public interface IApiTokenProvider
{
    public string Token { get; }
}
