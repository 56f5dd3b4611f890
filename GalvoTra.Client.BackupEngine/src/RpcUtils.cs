/*
 * Converts backup-engine models into the DTOs sent to clients, and a few DTOs back into models.
 * RpcMappers chooses a Map overload by the static type of its argument. The ProfileConfig mapping
 * nests further Map calls for schedules and last-run records. The run-notification mapping
 * dispatches on the runtime type of the backup and restore messages. RpcUtils adds an id parser
 * that raises RpcException with InvalidArgument, and an extension that turns empty arrays into
 * null.
 */
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;
using GalvoTra.Client.BackupEngine.Services;
using ResticCommon.Models;

namespace GalvoTra.Client.BackupEngine;

internal static class RpcMappers
{
    /// <summary>
    /// Paths and Excludes are copied into new lists, so the DTO does not share the config's
    /// collections. A missing ResticHostName is reported as the current machine name rather than
    /// null.
    /// </summary>
    public static ProfileDto Map(ProfileConfig config) => new(
        config.Id,
        config.ServerId,
        config.Title,
        config.RestUsername,
        config.RestServer,
        config.Paths.ToList(),
        config.Excludes.ToList(),
        config.Schedule.Select(Map).ToList(),
        Map(config.LastRun),
        Map(config.LastSuccessfulRun),
        config.UseFsSnapshot,
        config.ResticHostName ?? Environment.MachineName);

    /// <summary>
    /// Returns null for a profile that has never run. Its Summary goes through the nullable
    /// BackupSummaryModel overload, so a missing summary also stays null.
    /// </summary>
    public static ProfileLastRunDto? Map(ProfileLastRunInfo? info)
    {
        if (info == null) return null;
        return new ProfileLastRunDto(
            Map(info.Summary),
            info.DateStart,
            info.DateEnd,
            info.IsSuccess,
            info.IsCanceled,
            info.ErrorMessage,
            info.ErrorDetails);
    }
    
    /// <summary>
    /// TotalDuration is cast to float for the DTO, while every other count passes through
    /// unchanged.
    /// </summary>
    public static BackupSummaryDto? Map(BackupSummaryModel? model)
    {
        if (model is null) return null;
        return new BackupSummaryDto(
            FilesNew: model.FilesNew,
            FilesChanged: model.FilesChanged,
            FilesUnmodified: model.FilesUnmodified,
            DirsNew: model.DirsNew,
            DirsChanged: model.DirsChanged,
            DirsUnmodified: model.DirsUnmodified,
            DataBlobs: model.DataBlobs,
            TreeBlobs: model.TreeBlobs,
            DataAdded: model.DataAdded,
            TotalFilesProcessed: model.TotalFilesProcessed,
            TotalBytesProcessed: model.TotalBytesProcessed,
            TotalDuration: (float)model.TotalDuration,
            SnapshotId: model.SnapshotId);
    }
    
    /// <summary>
    /// A null or non-positive TimeoutHours yields no timeout; for example 1.5 becomes 01:30:00 and
    /// 0 becomes null.
    /// </summary>
    public static ScheduleDto Map(ScheduleInfo info) => 
        new(info.TimeOfDay, info.TimeoutHours > 0f ? TimeSpan.FromHours(info.TimeoutHours ?? 0f) : null);

    /// <summary>
    /// Reverses the ScheduleInfo overload: a TimeSpan of 01:30:00 becomes 1.5, and a null timeout
    /// stays null.
    /// </summary>
    public static ScheduleInfo Map(ScheduleDto dto) =>
        new() { TimeOfDay = dto.TimeOfDay, TimeoutHours = (float?)dto.TimeoutHours?.TotalHours };

    public static UserSourceInfo Map(SourceInfoDto dto) => new(dto.Name, dto.Path, dto.User);

    public static NodeDto Map(NodeModel info) =>
        new(info.Name, info.Path, info.Permissions, info.Type, info.Mode, info.LastModifiedTime, info.CreatedTime,
            info.LastAccessTime, info.Uid, info.Gid, info.Size);
    
    /// <summary>
    /// The recommendation level is split into two flags. Recommended sets the first, Selected sets
    /// the second, and any other level leaves both false. Priority is sent as its integer value.
    /// </summary>
    public static KnownSourceDto Map(KnownSourceModel model) =>
        new(model.Path, model.Description, (int)model.Priority, 
            model.RecommendationLevel == KnownSourceRecommendationLevel.Recommended,
            model.RecommendationLevel == KnownSourceRecommendationLevel.Selected);
    public static FindFileMatchDto Map(FindFileModel result) =>
        new FindFileMatchDto(result.Path, result.LastModifiedTime, result.Size, result.ShortSnapshotId, result.SnapshotDate);
    
    /// <summary>
    /// The profile goes through the ProfileConfig overload, so change notifications carry the same
    /// profile shape as profile listings.
    /// </summary>
    internal static ProfileChangeNotification Map(ProfileChange info) =>
        new (info.Type, Map(info.Profile));

    /// <summary>
    /// BackupMessage and RestoreMessage each hold either a summary or a status model, so at most
    /// one of each pair is set and the other stays null.
    /// </summary>
    internal static ProfileRunNotification Map(ProfileRunInfo info) =>
        new(info.ProfileId, info.Status, info.Message, info.LastErrorMessage,
            info.BackupMessage is BackupSummaryModel bsm ? Map(bsm) : null,
            info.BackupMessage is BackupStatusModel bst ? Map(bst, info.IsBackupPercentReliable) : null,
            info.RestoreMessage is RestoreSummaryModel rsm ? Map(rsm) : null,
            info.RestoreMessage is RestoreStatusModel rst ? Map(rst) : null);

    /// <summary>
    /// PercentDone is passed on only when marked reliable; otherwise the client gets null and must
    /// rely on the file and byte counts.
    /// </summary>
    private static BackupStatusDto Map(BackupStatusModel bst, bool isReliable) =>
        new(isReliable ? (float?)bst.PercentDone : null, bst.TotalFiles, bst.FilesDone, bst.TotalBytes, bst.BytesDone,
            bst.CurrentFiles != null ? bst.CurrentFiles.ToList() : [], 
            bst.SecondsElapsed != null ? TimeSpan.FromSeconds(bst.SecondsElapsed.Value) : null,
            bst.SecondsRemaining != null ? TimeSpan.FromSeconds(bst.SecondsRemaining.Value) : null);

    /// <summary>
    /// A missing SecondsElapsed becomes a zero duration rather than null.
    /// </summary>
    private static RestoreSummaryDto Map(RestoreSummaryModel model) =>
        new RestoreSummaryDto(model.TotalFiles, model.FilesRestored, model.TotalBytes, model.BytesRestored, TimeSpan.FromSeconds(model.SecondsElapsed ?? 0));
    
    /// <summary>
    /// Unlike backup status, PercentDone is passed here with no reliability check. Missing elapsed
    /// or remaining seconds both become TimeSpan.Zero.
    /// </summary>
    private static RestoreStatusDto Map(RestoreStatusModel model) =>
        new RestoreStatusDto(model.TotalFiles, model.FilesRestored, model.TotalBytes, model.BytesRestored, (float)model.PercentDone, TimeSpan.FromSeconds(model.SecondsElapsed ?? 0), TimeSpan.FromSeconds(model.SecondsRemaining ?? 0));
}

public static class RpcUtils
{
    /// <summary>
    /// Any malformed id is turned into InvalidArgument, which the exception handler returns as 400.
    /// </summary>
    public static Guid ParseGuid(string id, string errorMessage = "Invalid id")
    {
        // TryParse accepts the standard Guid text forms, with or without hyphens or braces.
        // Anything else, including an empty string, reaches the throw.
        if (!Guid.TryParse(id, out var result))
        {
            throw new RpcException(StatusCode.InvalidArgument, errorMessage);
        }
        return result;
    }

    /// <summary>
    /// Turns an empty array into null so callers can treat "no items" as "not specified".
    /// </summary>
    public static T[]? NullIfEmpty<T>(this T[] array) => array.Length != 0 ? array : null;
}
