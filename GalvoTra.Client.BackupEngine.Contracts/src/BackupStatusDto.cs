using System;
using System.Collections.Generic;

namespace GalvoTra.Client.BackupEngine.Contracts;

/// <summary>
/// PercentDone is null while the agent does not hold it reliable.
/// </summary>
public record BackupStatusDto(
    float? PercentDone,
    long TotalFiles,
    long FilesDone,
    long TotalBytes,
    long BytesDone,
    List<string> CurrentFiles,
    TimeSpan? Elapsed,
    TimeSpan? Remaining);
