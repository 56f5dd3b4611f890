namespace GalvoTra.Client.BackupEngine.Models;

/// <summary>
/// It represents the current status. Used for reporting/
/// </summary>
public class ProgressModel
{
    /// <summary>
    /// Both may be null. Nothing here requires exactly one of them to be set.
    /// </summary>
    public ResticCommon.Models.BackupMessageModel Backup { get; set; }
    public ResticCommon.Models.RestoreMessageModel Restore { get; set; }
}
