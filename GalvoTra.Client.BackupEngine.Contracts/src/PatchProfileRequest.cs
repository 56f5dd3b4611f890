using System.Collections.Generic;

namespace GalvoTra.Client.BackupEngine.Contracts;

// Profile CRUD Contract

public record PatchProfileRequest(string? Title = null, List<string>? Paths = null, List<string>? Excludes = null, List<ScheduleDto>? Schedule = null);
