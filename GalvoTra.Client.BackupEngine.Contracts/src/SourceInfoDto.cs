/*
 * Positional record of three strings: a name, a user and a path.
 */
namespace GalvoTra.Client.BackupEngine.Contracts;

public record SourceInfoDto(string Name, string User, string Path);
