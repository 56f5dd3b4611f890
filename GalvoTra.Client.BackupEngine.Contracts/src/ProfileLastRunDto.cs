/*
 * Records a run's start and end times, its success and cancel flags, optional error text and an
 * optional summary.
 */
using System;

namespace GalvoTra.Client.BackupEngine.Contracts;

public record ProfileLastRunDto(
    BackupSummaryDto? Summary,
    DateTimeOffset DateStart,
    DateTimeOffset DateEnd,
    bool IsSuccess,
    bool IsCanceled,
    string? ErrorMessage,
    string? ErrorDetails
);
