/*
 * Supplies a fixed list of Linux paths to leave out of backups: kernel pseudo-filesystems,
 * temporary and cache folders, logs, mount points and swap files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;

namespace GalvoTra.Client.BackupEngine.Services.Excludes;

[SupportedOSPlatform("linux")]
public class LinuxSystemExcludes : IExcludeProvider
{
    public string Code => "linux-system";

    public string Name => "File di sistema Linux";

    /// <summary>
    /// Depends only on the running OS; the context is not read.
    /// </summary>
    public bool IsApplicable(ExcludeContext context) => OperatingSystem.IsLinux();

    /// <summary>
    /// The asterisk in the /home entries stands for any single user directory name.
    /// </summary>
    public IEnumerable<string> GetExcludes(ExcludeContext context) => [
        "/proc",
        "/sys",
        "/dev",
        "/run",
        "/tmp",
        "/var/tmp",

        "/home/*/.cache",
        "/home/*/.*cache*",
        "/home/*/.local/share/Trash",
        "/home/*/.thumbnails",

        "/root/.cache",

        "/var/cache",
        "/var/log",
        "/var/lib/apt/lists",

        "/mnt",
        "/media",

        "/swapfile",
        "/swap.img"
    ];
}
