/*
 * Request and answer bodies for the storage manager, grouped by call: a start request that
 * describes the machine and its schedules, with its answer; a progress report, with its answer; a
 * failure report; and an acknowledgement of command ids. The start answer carries a CorrelationId,
 * and the progress and failure bodies each require one. Every member is a settable property, so a
 * serializer can fill it by name.
 */
namespace GalvoTra.Client.BackupEngine.Common.Models;

// The bodies of RunClient's calls to the storage manager.

public class AgentStartModel
{
    public AgentInfoModel? AppInfo { get; set; }
    public string? Host { get; set; }
    public AgentScheduleModel[]? Schedules { get; set; }
}

public class AgentInfoModel
{
    public string? AppName { get; set; }
    public string? AppVersion { get; set; }
    public string? OSPlatform { get; set; }
    public string? OSVersion { get; set; }
    public string? OSArchitecture { get; set; }
    public string? OSDescription { get; set; }
    public string? ProcessArchitecture { get; set; }
    public string? RuntimeIdentifier { get; set; }
    public string? MachineName { get; set; }
    public string? UserName { get; set; }
    public long? WorkingSet { get; set; }
}

public class AgentScheduleModel
{
    /// <summary>
    /// This property is not nullable, so an entry built without it holds zero, which is midnight.
    /// </summary>
    public TimeSpan TimeOfDay { get; set; }
    public double? TimeoutHours { get; set; }
}

public class AgentStartResultModel
{
    public bool CanRun { get; set; }
    public bool RetryLater { get; set; }
    public string? CurrentHostName { get; set; }
    public string? CorrelationId { get; set; }
}

public class AgentProgressModel
{
    /// <summary>
    /// Because this is required, an object initializer that leaves it out does not compile.
    /// </summary>
    public required string CorrelationId { get; set; }
    public double? PercentDone { get; set; }
    public long? TotalFiles { get; set; }
    public long? FilesDone { get; set; }
    public long? TotalBytes { get; set; }
    public long? BytesDone { get; set; }
    public string[]? CurrentFiles { get; set; }
}

public class AgentProgressResultModel
{
    public DateTimeOffset? StopNow { get; set; }
}

public class AgentFailedModel
{
    public required string CorrelationId { get; set; }
    public string? Error { get; set; }
    public string? ErrorType { get; set; }
    public string? Details { get; set; }
}

public class AgentCommandsModel
{
}

public class AgentAckCommandsModel
{
    /// <summary>
    /// This starts as an empty array rather than null, so an acknowledgement built without ids
    /// still holds a list.
    /// </summary>
    public Guid[] Ids { get; set; } = [];
}

public class StorageInfoModel
{
}
