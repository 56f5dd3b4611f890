/*
 * Holds a backup profile's identity, its included and excluded paths, its schedule entries, and
 * the results of its latest run and its latest successful run. ProfileLastRunModel records one
 * run's snapshot summary counters, start and end times, and its success, cancel or error details.
 */
using System;
using System.Collections.Generic;

namespace GalvoTra.Client.BackupEngine.Models;

public class ProfileModel
{
    public required string Id { get; set; }
    public string ServerId { get; set; }
    public string Title { get; set; }

    public string RestUsername { get; set; }
    public string RestServer { get; set; }


    /// <summary>
    /// Could be both a file and directory. Wildcards allowed ofc.
    /// </summary>
    public string[] Paths { get; set; } = [];
    /// <summary>
    /// Defaults to an empty array, so a newly built profile has no excludes rather than null.
    /// </summary>
    public string[] Excludes { get; set; } = [];

    public List<ScheduleInfo> Schedule { get; set; } = new();

    public ProfileLastRunModel LastRun { get; set; }
    /// <summary>
    /// Kept apart from LastRun, which may describe a failed or canceled run.
    /// </summary>
    public ProfileLastRunModel LastSuccessfulRun { get; set; }
}

public class ProfileLastRunModel
{

    public long SummaryFilesNew { get; set; }
    public long SummaryFilesChanged { get; set; }

    public long SummaryFilesUnmodified { get; set; }

    public long SummaryDirsNew { get; set; }


    public long SummaryDirsChanged { get; set; }

    public long SummaryDirsUnmodified { get; set; }

    public long SummaryDataBlobs { get; set; }

    public long SummaryTreeBlobs { get; set; }

    public long SummaryDataAdded { get; set; }

    public long SummaryTotalFilesProcessed { get; set; }

    public long SummaryTotalBytesProcessed { get; set; }

    public double SummaryTotalDuration { get; set; }

    public string SummarySnapshotId { get; set; }


    public DateTime DateStart { get; set; }
    public DateTime DateEnd { get; set; }

    public bool IsSuccess { get; set; }
    public bool IsCanceled { get; set; }

    public string ErrorMessage { get; set; }
    public string ErrorDetails { get; set; }
}
