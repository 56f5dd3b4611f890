namespace GalvoTra.Client.BackupEngine.Services;

/// <summary>
/// A set of paths that every backup leaves out, where it applies.
/// </summary>
public interface IExcludeProvider
{
    string Code { get; }
    string Name { get; }
    bool IsApplicable(ExcludeContext context);
    IEnumerable<string> GetExcludes(ExcludeContext context);
}

public class ExcludeContext
{
}
