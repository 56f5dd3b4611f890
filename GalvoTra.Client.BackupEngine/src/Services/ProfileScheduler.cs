using GalvoTra.Client.BackupEngine.Models;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GalvoTra.Client.BackupEngine.Services;

/// <summary>
/// Starts each profile's backup when the local clock passes one of its schedule entries, once a
/// day for each entry.
/// </summary>
public class ProfileScheduler(ProfileStorageService storage, ProfilesManager manager, ILogger<ProfileScheduler> logger) : BackgroundService
{
    private static readonly TimeSpan Interval = TimeSpan.FromSeconds(10);

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var last = DateTime.Now;
        using var timer = new PeriodicTimer(Interval);
        while (await timer.WaitForNextTickAsync(stoppingToken))
        {
            var now = DateTime.Now;
            foreach (var (profile, entry) in GetDueEntries(storage.LoadProfiles(), last, now))
            {
                try
                {
                    // A runner that is already backing up ignores the call.
                    manager.FindRunner(profile.Id)?.RunBackup(RpcMappers.Map(entry).TimeoutHours);
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "Backup pianificato del profilo {ProfileId} non avviato", profile.Id);
                }
            }
            last = now;
        }
    }

    /// <summary>
    /// The entries whose time of day falls after <paramref name="since"/> and no later than
    /// <paramref name="until"/>.
    /// </summary>
    internal static IEnumerable<(ProfileConfig Profile, ScheduleInfo Entry)> GetDueEntries(
        IEnumerable<ProfileConfig> profiles, DateTime since, DateTime until) =>
        from profile in profiles
        from entry in profile.Schedule
        let at = until.Date + entry.TimeOfDay
        where (at <= until ? at : at.AddDays(-1)) > since
        select (profile, entry);
}
