/*
 * Holds process-wide settings for shadow-copy use and the storage manager address.
 */
namespace GalvoTra.Client.BackupEngine;

internal static class MyConstants
{
    /// <summary>
    /// Evaluated on each read, true only when running on Windows.
    /// </summary>
    public static bool AllowUseVss => OperatingSystem.IsWindows();
    public static string StorageManagerUrl = "https://api-v2.storage-manager.example";
}
