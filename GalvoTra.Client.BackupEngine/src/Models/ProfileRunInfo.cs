/*
 * Reports one profile's current run state as JSON with camel-case names; the optional message,
 * error and progress fields are left out of the output when null.
 */
using ResticCommon;
using ResticCommon.Models;
using System.Text.Json.Serialization;

namespace GalvoTra.Client.BackupEngine.Models;

public class ProfileRunInfo
{
    /// <summary>
    /// Instance linked this profile.
    /// </summary>
    [JsonPropertyName("profileId")]
    public required string ProfileId { get; set; }

    [JsonPropertyName("status")]
    public required ProfileStatus Status { get; set; }


    [JsonPropertyName("lastErrorMessage")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string LastErrorMessage { get; set; }

    /// <summary>
    /// Holds the progress payload for a backup; RestoreMessage plays the same role for restores.
    /// </summary>
    [JsonPropertyName("backupMessage")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public BackupMessageModel BackupMessage { get; set; }

    [JsonPropertyName("restoreMessage")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public RestoreMessageModel RestoreMessage { get; set; }


    [JsonPropertyName("message")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string Message { get; set; }

    /// <summary>
    /// Never serialized, so this flag stays local to the process that sets it.
    /// </summary>
    [JsonIgnore]
    public bool IsBackupPercentReliable { get; set; }
}
