/*
 * Runs real restic backups through the agent and checks the repository and the API results.
 * BackedUpAsync is the shared setup: a source with three files, a new repository, a profile that
 * excludes *.log, and one run awaited through RunAsync. The tests then check the result with
 * restic ls, restore, find and browse, the runs stream, and how failed and stopped runs are
 * recorded.
 */
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;
using Xunit;

namespace GalvoTra.Tests;

[Collection("agent")]
public class ResticTests(AgentFixture agent)
{
    /// <summary>
    /// The returned run is the record that RunAsync found with a new start date.
    /// </summary>
    private async Task<(ProfileDto Profile, string Source, ProfileLastRunDto Run, string Repository)> BackedUpAsync()
    {
        var source = AgentFixture.NewSourceFolder("keep.txt", "skip.log", "sub/deep.txt");
        var repository = AgentFixture.NewRepository();
        var profile = (await agent.CreateProfileAsync(repository, source))!;
        await agent.Client.PatchProfileAsync(profile.Id, new PatchProfileRequest(Excludes: ["*.log"]));
        var run = await agent.RunAsync(profile.Id, () => agent.Client.RunProfileAsync(profile.Id));
        return (profile, source, run, repository);
    }

    [Fact]
    public async Task Backup_stores_the_paths_without_the_excludes()
    {
        var (_, source, run, repository) = await BackedUpAsync();

        Assert.True(run.IsSuccess, run.ErrorMessage);
        // Two new files are expected, keep.txt and sub/deep.txt, because skip.log matches the
        // exclude.
        Assert.Equal(2, run.Summary!.FilesNew);
        // restic ls reads the repository directly, not through the agent.
        var listing = AgentFixture.Restic(repository, "ls", "latest");
        Assert.Contains(Path.Combine(source, "keep.txt"), listing);
        Assert.DoesNotContain("skip.log", listing);
    }

    [Fact]
    public async Task Restore_writes_the_included_files_into_the_target()
    {
        var (profile, source, _, _) = await BackedUpAsync();
        var target = Directory.CreateTempSubdirectory("galvotra-restore-").FullName;

        await agent.Client.RestoreProfileAsync(profile.Id, new RunRestoreRequest(target, ["keep.txt"]));

        // The restore puts the source's absolute path under the target. The leading slash is
        // trimmed because Path.Combine drops the earlier parts when a later part is rooted.
        var restored = Path.Combine(target, source.TrimStart('/'), "keep.txt");
        // The restore call returns before the file is written, so the test polls up to 100 times,
        // 100 ms apart.
        for (var i = 0; i < 100 && !File.Exists(restored); i++)
            await Task.Delay(100);
        Assert.Equal("keep.txt", File.ReadAllText(restored));
        // Only the requested keep.txt is restored, not the file in the subfolder.
        Assert.False(File.Exists(Path.Combine(target, source.TrimStart('/'), "sub", "deep.txt")));
    }

    [Fact]
    public async Task Find_returns_the_matches_with_their_snapshot()
    {
        var (profile, source, run, _) = await BackedUpAsync();

        // An upper-case query finds the lower-case file, so the match ignores case.
        var match = Assert.Single(await agent.Client.FindFilesAsync(profile.Id, new FindFilesRequest("DEEP.TXT")).ToListAsync());

        Assert.Equal(Path.Combine(source, "sub", "deep.txt"), match.Path);
        // The match's snapshot is the one that the run made, and its date falls inside the run.
        Assert.Equal(run.Summary!.SnapshotId, match.ShortSnapshotId);
        Assert.InRange(match.SnapshotDate, run.DateStart, run.DateEnd);
    }

    [Fact]
    public async Task Browse_lists_the_entries_of_a_folder()
    {
        var (profile, source, _, _) = await BackedUpAsync();

        var nodes = await agent.Client.BrowseFilesAsync(profile.Id, new BrowseFilesRequest(source)).ToListAsync();

        // The size is 8, the length of the name that NewSourceFolder wrote into the file.
        Assert.Contains(nodes, x => x.Name == "keep.txt" && x.Type == "file" && x.Size == "keep.txt".Length);
        Assert.Contains(nodes, x => x.Name == "sub" && x.Type == "dir");
        // Browse lists only the folder's own entries and does not descend into sub.
        Assert.DoesNotContain(nodes, x => x.Name == "deep.txt");
    }

    [Fact]
    public async Task The_runs_stream_shows_a_profile_created_after_it_opened()
    {
        // The 60-second limit ends the stream if cancellation is never reached.
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        var runs = new List<ProfileRunNotification>();
        var watch = Task.Run(async () =>
        {
            await foreach (var run in agent.Client.WatchProfilesRunsAsync(cts.Token))
                runs.Add(run);
        });
        await Task.Delay(1000);

        var (profile, _, run, _) = await BackedUpAsync();
        // The pause lets the last notifications arrive before the stream is cancelled.
        await Task.Delay(500);
        await cts.CancelAsync();
        // Cancelling the token ends the stream with an OperationCanceledException, which the watch
        // task passes on.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => watch);

        Assert.True(run.IsSuccess, run.ErrorMessage);
        var statuses = runs.Where(x => x.ProfileId == profile.Id).Select(x => x.Status).ToList();
        Assert.Contains(ProfileStatus.StartingBackup, statuses);
        Assert.Contains(runs, x => x.ProfileId == profile.Id && x.Status == ProfileStatus.RunningBackup && x.BackupStatus != null);
        // The last status seen for this profile must be Idle, after the start and running states.
        Assert.Equal(ProfileStatus.Idle, statuses.Last());
    }

    [Fact]
    public async Task Failed_and_stopped_backups_are_recorded_and_the_next_one_runs()
    {
        var repository = AgentFixture.NewRepository();
        // The wrong password makes the first run fail on the repository that restic init opened
        // with Password.
        var profile = (await agent.Client.CreateProfileAsync(new()
        {
            Paths = [AgentFixture.NewSourceFolder("a.txt")], ResticRepository = repository, ResticPassword = "wrong"
        }))!;

        var failed = await agent.RunAsync(profile.Id, () => agent.Client.RunProfileAsync(profile.Id));
        // The run must be neither a success nor a cancellation, so it is a plain failure.
        Assert.False(failed.IsSuccess || failed.IsCanceled);
        Assert.Contains("wrong password", failed.ErrorMessage);

        // Reconnect keeps the same repository and sets the right password.
        await agent.Client.ReconnectProfileAsync(profile.Id, new ReconnectProfileRequest(repository, AgentFixture.Password));
        var stopped = await agent.RunAsync(profile.Id, async () =>
        {
            // Stop is sent right after the run starts, so the recorded run must be the cancelled
            // one.
            await agent.Client.RunProfileAsync(profile.Id);
            await agent.Client.StopProfileAsync(profile.Id);
        });
        Assert.True(stopped.IsCanceled);
        Assert.Equal("Interrotto dall'utente.", stopped.ErrorMessage);

        // A successful run after the stop shows that the profile returned to a state that can run
        // again.
        var next = await agent.RunAsync(profile.Id, () => agent.Client.RunProfileAsync(profile.Id));
        Assert.True(next.IsSuccess, next.ErrorMessage);
    }
}
