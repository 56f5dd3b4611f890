/*
 * Builds Windows backup excludes from the paths the system lists under the FilesNotToBackup
 * registry key, and applies only on Windows. GetExcludes is an iterator, so the registry is read
 * lazily as the caller enumerates, and the key stays open until enumeration ends or the enumerator
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace GalvoTra.Client.BackupEngine.Services.Excludes;

[SupportedOSPlatform("windows")]
internal class WindowsVSSExcludes : IExcludeProvider
{
    public string Code => "windows-vss";

    public string Name => "Volume Shadow Services Known Excludes";

    public bool IsApplicable(ExcludeContext context) => OperatingSystem.IsWindows();

    //https://learn.microsoft.com/it-it/windows/win32/backup/registry-keys-for-backup-and-restore
    //https://restic.readthedocs.io/en/latest/040_backup.html#windows-backups
    //https://github.com/restic/restic/issues/2107#issuecomment-514139001
    //https://github.com/restic/restic/issues/2489#issuecomment-634232516
    //https://github.com/restic/restic/issues/2489#issuecomment-672400724
    //https://github.com/restic/restic/issues/2489#issuecomment-691336446
    //https://github.com/restic/restic/issues/2489#issuecomment-695007078

    public IEnumerable<string> GetExcludes(ExcludeContext context)
    {
        // A missing key yields no excludes instead of throwing.
        using var backupKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\BackupRestore\FilesNotToBackup");
        if (backupKey is not null)
        {
            foreach (var keyName in backupKey.GetValueNames())
            {
                var value = backupKey.GetValue(keyName);
                if (value is null)
                    continue;
                Console.WriteLine($"{keyName}:");
                // Each value is either a single string or a multi-string array whose entries are
                // yielded one by one; any other registry type throws, after earlier entries have
                // already been yielded.
                switch (value)
                {
                    case string strValue: yield return strValue; break;
                    case string[] arrStrValue: foreach (var v in arrStrValue) yield return v; break;
                    default: throw new InvalidOperationException("Unexpected type: " + value.GetType());
                }

            }
        }
    }
}
