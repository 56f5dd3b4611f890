/*
 * Builds the list of Windows paths to leave out of a backup. It covers system files at the root of
 * the system drive, the Windows and program folders, per-user cache and temp folders addressed
 * through a wildcard under users, and a set of ProgramData subfolders. IsApplicable gates the
 * provider on the running OS. GetExcludes ignores its context and recomputes every path from the
 * machine's special folders and environment on each call, so the list reflects the current machine
 * rather than fixed letters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;

namespace GalvoTra.Client.BackupEngine.Services.Excludes;

/// <summary>
/// The attribute tells the platform analyzer that this class uses Windows-only APIs, while
/// IsApplicable repeats the same check at run time, so callers can skip the provider on other
/// systems.
/// </summary>
[SupportedOSPlatform("windows")]
internal class WindowsSystemExcludes : IExcludeProvider
{
    /// <summary>
    /// Stable identifier for this provider, as opposed to the display label in Name.
    /// </summary>
    public string Code => "windows-system";

    /// <summary>
    /// Human-readable label, written in Italian, separate from the Code identifier.
    /// </summary>
    public string Name => "Files di sistema Windows";

    /// <summary>
    /// Only the running OS decides the result, so every context on the same machine gets the same
    /// answer.
    /// </summary>
    public bool IsApplicable(ExcludeContext context) => OperatingSystem.IsWindows();

    /// <summary>
    /// The first entries are built from the root of the Windows folder's drive, not from a fixed
    /// letter.
    /// </summary>
    public IEnumerable<string> GetExcludes(ExcludeContext context)
    {
        //https://github.com/restic/restic/issues/2107#issuecomment-514139001

        var systemDrive = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
        // Path.GetPathRoot returns null or empty when the Windows folder path is unavailable, so
        // "C:\" is used instead.
        if (string.IsNullOrEmpty(systemDrive))
            systemDrive = "C:\\";
        var userWildcard = Path.Combine(systemDrive, "users", "**") + "/";

        // systemDrive always ends with a separator, so concatenation gives "C:\pagefile.sys".
        // %ProgramData% is set on every Windows install; ExpandEnvironmentVariables would leave an
        // unset variable unexpanded in the result.
        return [
            systemDrive + "$RECYCLE.BIN",
            systemDrive + "System Volume Information",
            systemDrive + "pagefile.sys",
            systemDrive + "swapfile.sys",
            systemDrive + "hiberfil.sys",

            Environment.GetFolderPath(Environment.SpecialFolder.Windows),
            Environment.GetFolderPath(Environment.SpecialFolder.System),
            Environment.GetFolderPath(Environment.SpecialFolder.SystemX86),
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),

            userWildcard + "AppData/Local/Temp/",
            userWildcard + "AppData/Local/Microsoft/Windows/INetCache/",
            userWildcard + "AppData/Local/Microsoft/Windows/Temporary Internet Files/",
            userWildcard + "AppData/Local/Microsoft/Windows/WebCache/",
            userWildcard + "AppData/LocalLow/Microsoft/CLR_v4.0_32/",
            userWildcard + "AppData/LocalLow/Microsoft/CLR_v4.0_64/",
            userWildcard + "AppData/LocalLow/Microsoft/CryptnetUrlCache/",
            userWildcard + "AppData/LocalLow/Microsoft/Internet Explorer/DOMStore/",
            userWildcard + "AppData/LocalLow/Microsoft/Internet Explorer/Security/",
            userWildcard + "AppData/LocalLow/Microsoft/Internet Explorer/IECompatCache/",
            userWildcard + "AppData/Roaming/Microsoft/Windows/Recent/",

            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Microsoft\Windows Defender"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Microsoft\Windows Defender Advanced Threat Protection"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Microsoft\Windows\WER"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Microsoft\Search\Data\Applications\Windows"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Microsoft\RAC"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Microsoft\Network\Downloader"),

            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Package Cache"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Packages"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\TEMP"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\dotnet\workloads"),
            Environment.ExpandEnvironmentVariables(@"%ProgramData%\Microsoft\VisualStudio\Packages")
        ];
    }
}
