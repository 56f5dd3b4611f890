/*
 * Reports suggestions one at a time through the observer callback, awaiting each before the next.
 * The order is fixed: existing user sources first, then home folders (only when no user sources
 * were given at all), then the system folders that exist.
 */
using GalvoTra.Client.BackupEngine.Models;

namespace GalvoTra.Client.BackupEngine.Services;

/// <summary>
/// Suggests what to back up on this machine: the user sources that exist, or else the home
/// folders, then the system folders worth a backup.
/// </summary>
public class KnownSourceProvider : IKnownSourceProvider
{
    public async Task FindKnownSourcesAsync(UserSourceInfo[] userSources, Func<KnownSourceModel, Task> observer, CancellationToken cancellationToken = default)
    {
        foreach (var source in userSources.Where(x => Path.Exists(x.Path)))
            await observer(new KnownSourceModel(source.Path, source.Name, KnownSourcePriority.High, KnownSourceRecommendationLevel.Recommended));

        // This tests how many sources were given, not how many exist. If every given user path is
        // missing, neither user sources nor home folders are suggested.
        if (userSources.Length == 0)
        {
            foreach (var home in GetHomeFolders())
                await observer(new KnownSourceModel(home, $"Cartella utente {Path.GetFileName(home)}", KnownSourcePriority.High, KnownSourceRecommendationLevel.Recommended));
        }

        foreach (var folder in GetSystemFolders().Where(Directory.Exists))
            await observer(new KnownSourceModel(folder, "Cartella di sistema", KnownSourcePriority.Low, KnownSourceRecommendationLevel.Undefined));
    }

    private static IEnumerable<string> GetHomeFolders()
    {
        if (OperatingSystem.IsWindows())
        {
            // This is the parent of the current user's profile folder, such as C:\Users for
            // C:\Users\name. Every subfolder in it counts as a home, with no filtering.
            var users = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            return users != null && Directory.Exists(users) ? Directory.GetDirectories(users) : [];
        }

        // On other systems each folder under /home counts as a home, plus /root when it exists; a
        // missing /home adds none.
        var homes = Directory.Exists("/home") ? Directory.GetDirectories("/home") : [];
        return Directory.Exists("/root") ? [.. homes, "/root"] : homes;
    }

    private static string[] GetSystemFolders() => OperatingSystem.IsWindows()
        ? [Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)]
        : ["/etc", "/srv", "/opt", "/var/www"];
}
