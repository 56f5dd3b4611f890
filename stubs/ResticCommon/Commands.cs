// Stand-in for the restic library's commands: the options of the restic commands that the engine
// runs.
namespace ResticCommon.Commands;

public class ResticBackup
{
    public string[] Paths { get; set; } = [];
    public string? Host { get; set; }
    public bool UseFsSnapshot { get; set; }
    public string? IExcludeFile { get; set; }
}

public class ResticRestore
{
    public string[]? IInclude { get; set; }
    public string? Target { get; set; }
}

public class ResticFind
{
    public string[] Pattern { get; set; } = [];
    public bool IgnoreCase { get; set; }
    public string[]? Snapshots { get; set; }
}

public class ResticLs
{
    public string? Path { get; set; }
    public string? Snapshot { get; set; }
}
