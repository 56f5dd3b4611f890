/*
 * Immutable record of counts for files, directories and blobs, byte totals, a float duration and a
 * snapshot id.
 */
namespace GalvoTra.Client.BackupEngine.Contracts;

public record BackupSummaryDto(
    long FilesNew,
    long FilesChanged,
    long FilesUnmodified,
    long DirsNew,
    long DirsChanged,
    long DirsUnmodified,
    long DataBlobs,
    long TreeBlobs,
    long DataAdded,
    long TotalFilesProcessed,
    long TotalBytesProcessed,
    float TotalDuration,
    string SnapshotId
);
