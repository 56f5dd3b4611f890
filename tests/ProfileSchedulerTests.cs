/*
 * Checks ProfileScheduler.GetDueEntries, which takes profiles and a time window and returns each
 * profile and schedule entry that falls due inside it. The helper reduces the results to id and
 * hour pairs. The asserts show that the window's start is excluded and its end included: 09:00 to
 * 10:00 yields only 10:00, and 10:00 to 11:00 yields nothing.
 */
using GalvoTra.Client.BackupEngine.Models;
using GalvoTra.Client.BackupEngine.Services;
using Xunit;

namespace GalvoTra.Tests;

public class ProfileSchedulerTests
{
    /// <summary>
    /// Each hour becomes one schedule entry's time of day; the scheduler does not read the
    /// repository or password, so they are left empty.
    /// </summary>
    private static ProfileConfig Profile(string id, params int[] hours) => new()
    {
        Id = id, ResticRepository = "", ResticPassword = "",
        Schedule = hours.Select(h => new ScheduleInfo { TimeOfDay = TimeSpan.FromHours(h) }).ToList()
    };

    [Fact]
    public void Only_the_entries_whose_time_has_just_passed_are_due()
    {
        var profiles = new[] { Profile("a", 9, 10, 12), Profile("b", 23, 0) };
        var day = new DateTime(2026, 12, 14);

        // Profile "a" at 9, 10 and 12 over 09:00 to 10:00: 9 is at the excluded start, 10 is at
        // the included end, and 12 is outside.
        Assert.Equal([("a", 10.0)], Due(profiles, day.AddHours(9), day.AddHours(10)));
        Assert.Empty(Due(profiles, day.AddHours(10), day.AddHours(11)));
        // Across midnight: 23:00 of the day before and 00:00 of this one.
        Assert.Equal([("b", 23.0), ("b", 0.0)], Due(profiles, day.AddHours(-2), day.AddMinutes(1)));
    }

    /// <summary>
    /// TotalHours turns each entry back into its hour; for example, 23:00 becomes 23.0.
    /// </summary>
    private static List<(string, double)> Due(IEnumerable<ProfileConfig> profiles, DateTime since, DateTime until) =>
        ProfileScheduler.GetDueEntries(profiles, since, until).Select(x => (x.Profile.Id, x.Entry.TimeOfDay.TotalHours)).ToList();
}
