/*
 * Separates idle from the starting and running phases of backup and restore.
 */
namespace GalvoTra.Client.BackupEngine.Models;

public enum ProfileStatus
{
    Idle,
    StartingBackup,
    RunningBackup,
    StartingRestore,
    RunningRestore
}
