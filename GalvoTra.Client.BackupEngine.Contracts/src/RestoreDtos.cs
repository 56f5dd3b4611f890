/*
 * Immutable data records that describe restore progress, a finished restore's totals, file-system
 * entries and candidate backup sources, with no logic of their own.
 */
using System;

namespace GalvoTra.Client.BackupEngine.Contracts;

/// <summary>
/// Nothing here is derived, so whoever builds it must keep PercentDone and Remaining consistent
/// with the counts.
/// </summary>
public record RestoreStatusDto(
    long TotalFiles,
    long FilesRestored,
    long TotalBytes,
    long BytesRestored,
    float PercentDone,
    TimeSpan Elapsed,
    TimeSpan Remaining);

public record RestoreSummaryDto(
    long TotalFiles,
    long FilesRestored,
    long TotalBytes,
    long BytesRestored,
    TimeSpan Elapsed);

/// <summary>
/// Uid, Gid and Size are nullable, so consumers must allow for them being absent.
/// </summary>
public record NodeDto(
    string Name,
    string Path,
    string Permissions,
    string Type,
    long Mode,
    DateTimeOffset LastModifiedTime,
    DateTimeOffset CreatedTime,
    DateTimeOffset LastAccessTime,
    int? Uid,
    int? Gid,
    long? Size);

public record KnownSourceDto(
    string Path,
    string Description,
    int Priority,
    bool Suggested,
    bool Selected);
