/*
 * Orders sources from Highest, value zero, to Lowest, value four.
 */
namespace GalvoTra.Client.BackupEngine.Models;

public enum KnownSourcePriority
{
    Highest,
    High,
    Medium,
    Low,
    Lowest,
}
