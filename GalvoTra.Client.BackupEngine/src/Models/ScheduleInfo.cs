/*
 * Describes one scheduled time of day with an optional timeout in hours.
 */
using System;

namespace GalvoTra.Client.BackupEngine.Models;

public class ScheduleInfo
{
    public TimeSpan TimeOfDay { get; set; }

    public float? TimeoutHours { get; set; }

    /// <summary>
    /// Returns a separate instance, so edits to it leave this one unchanged.
    /// </summary>
    internal ScheduleInfo Clone() => new ScheduleInfo() { TimeOfDay = TimeOfDay, TimeoutHours = TimeoutHours };
}
