/*
 * Record pairing a file's path, modification time and size with a snapshot id and date.
 */
using System;

namespace GalvoTra.Client.BackupEngine.Contracts;

public record FindFileMatchDto(
    string Path,
    DateTimeOffset LastModifiedTime,
    long Size,
    string ShortSnapshotId,
    DateTimeOffset SnapshotDate);
