// Stand-in for the restic library's configuration: which repository restic opens, with which
// password and extra environment.
namespace ResticCommon;

public class ResticConfiguration
{
    public string? Repository { get; set; }
    public string? Password { get; set; }
    public Dictionary<string, string>? Environment { get; set; }
}
