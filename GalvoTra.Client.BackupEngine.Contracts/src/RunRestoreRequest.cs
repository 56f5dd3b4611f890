using System.Collections.Generic;

namespace GalvoTra.Client.BackupEngine.Contracts;

// Snapshot Contract

public record RunRestoreRequest(string? Target = null, List<string>? Include = null);
