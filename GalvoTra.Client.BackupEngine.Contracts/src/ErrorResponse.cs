/*
 * Immutable record that carries one error message string.
 */
namespace GalvoTra.Client.BackupEngine.Contracts;

public record ErrorResponse(string Error);
