/*
 * Record reporting a profile's status and message, with optional backup and restore details.
 */
using GalvoTra.Client.BackupEngine.Models;

namespace GalvoTra.Client.BackupEngine.Contracts;

/// <summary>
/// Every field except Status and Message is nullable, so missing details stay null.
/// </summary>
public record ProfileRunNotification(
    string? ProfileId,
    ProfileStatus Status,
    string Message,
    string? LastErrorMessage,
    BackupSummaryDto? BackupSummary,
    BackupStatusDto? BackupStatus,
    RestoreSummaryDto? RestoreSummary,
    RestoreStatusDto? RestoreStatus);
