/*
 * Immutable record pairing a time of day with an optional timeout span.
 */
using System;

namespace GalvoTra.Client.BackupEngine.Contracts;

public record ScheduleDto (
    TimeSpan TimeOfDay, /* Duration since midnight */
    TimeSpan? TimeoutHours
);
