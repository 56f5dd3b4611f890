// Stand-in for the restic library's models: what restic prints with --json, in its snake_case
// names.
using System.Text.Json.Serialization;

namespace ResticCommon.Models;

[JsonPolymorphic(TypeDiscriminatorPropertyName = "message_type", IgnoreUnrecognizedTypeDiscriminators = true)]
[JsonDerivedType(typeof(BackupStatusModel), "status")]
[JsonDerivedType(typeof(BackupSummaryModel), "summary")]
public class BackupMessageModel
{
}

public class BackupStatusModel : BackupMessageModel
{
    public double PercentDone { get; set; }
    public long TotalFiles { get; set; }
    public long FilesDone { get; set; }
    public long TotalBytes { get; set; }
    public long BytesDone { get; set; }
    public string[]? CurrentFiles { get; set; }
    public long? SecondsElapsed { get; set; }
    public long? SecondsRemaining { get; set; }
}

public class BackupSummaryModel : BackupMessageModel
{
    public long FilesNew { get; set; }
    public long FilesChanged { get; set; }
    public long FilesUnmodified { get; set; }
    public long DirsNew { get; set; }
    public long DirsChanged { get; set; }
    public long DirsUnmodified { get; set; }
    public long DataBlobs { get; set; }
    public long TreeBlobs { get; set; }
    public long DataAdded { get; set; }
    public long TotalFilesProcessed { get; set; }
    public long TotalBytesProcessed { get; set; }
    public double TotalDuration { get; set; }
    public string? SnapshotId { get; set; }
}

[JsonPolymorphic(TypeDiscriminatorPropertyName = "message_type", IgnoreUnrecognizedTypeDiscriminators = true)]
[JsonDerivedType(typeof(RestoreStatusModel), "status")]
[JsonDerivedType(typeof(RestoreSummaryModel), "summary")]
public class RestoreMessageModel
{
}

public class RestoreStatusModel : RestoreMessageModel
{
    public double PercentDone { get; set; }
    public long TotalFiles { get; set; }
    public long FilesRestored { get; set; }
    public long TotalBytes { get; set; }
    public long BytesRestored { get; set; }
    public long? SecondsElapsed { get; set; }
    public long? SecondsRemaining { get; set; }
}

public class RestoreSummaryModel : RestoreMessageModel
{
    public long TotalFiles { get; set; }
    public long FilesRestored { get; set; }
    public long TotalBytes { get; set; }
    public long BytesRestored { get; set; }
    public long? SecondsElapsed { get; set; }
}

public class FindFileModel
{
    public required string Path { get; set; }
    public DateTimeOffset LastModifiedTime { get; set; }
    public long Size { get; set; }
    public required string ShortSnapshotId { get; set; }
    public DateTimeOffset SnapshotDate { get; set; }
}

[JsonPolymorphic(TypeDiscriminatorPropertyName = "struct_type", IgnoreUnrecognizedTypeDiscriminators = true)]
[JsonDerivedType(typeof(NodeModel), "node")]
public class StructModel
{
}

public class NodeModel : StructModel
{
    public string Name { get; set; } = "";
    public string Path { get; set; } = "";
    public string Permissions { get; set; } = "";
    public string Type { get; set; } = "";
    public long Mode { get; set; }
    [JsonPropertyName("mtime")]
    public DateTimeOffset LastModifiedTime { get; set; }
    [JsonPropertyName("ctime")]
    public DateTimeOffset CreatedTime { get; set; }
    [JsonPropertyName("atime")]
    public DateTimeOffset LastAccessTime { get; set; }
    public int? Uid { get; set; }
    public int? Gid { get; set; }
    public long? Size { get; set; }
}
