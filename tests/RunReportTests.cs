/*
 * Drives ProfileRunner directly, with its own storage folder, and checks what it reports to the
 * fixture's FakeStorageManager. Dispose resets StartResult to the fixture's default after each
 * test, so a refusal set here does not reach other tests in the collection.
 */
using GalvoTra.Client.BackupEngine;
using GalvoTra.Client.BackupEngine.Common.Models;
using GalvoTra.Client.BackupEngine.Models;
using GalvoTra.Client.BackupEngine.Services;
using Microsoft.Extensions.DependencyInjection;
using ResticCommon.Models;
using Xunit;

namespace GalvoTra.Tests;

[Collection("agent")]
public class RunReportTests(AgentFixture agent) : IDisposable
{
    private ProfileRunner NewRunner(string source)
    {
        // The runner's storage is in a new temporary folder, apart from the agent's config folder.
        var storage = new ProfileStorageService(Directory.CreateTempSubdirectory("galvotra-runner-").FullName);
        var config = new ProfileConfig
        {
            Id = Guid.NewGuid().ToString(),
            ResticRepository = ProfileStorageService.Protect("local:" + AgentFixture.NewRepository()),
            ResticPassword = ProfileStorageService.Protect(AgentFixture.Password),
            Paths = [source]
        };
        storage.SaveProfile(config);
        // The runner is given an empty service provider.
        var runner = new ProfileRunner(storage, new ServiceCollection().BuildServiceProvider());
        runner.Load(config);
        return runner;
    }

    [Fact]
    public async Task A_backup_reports_its_start_and_completion()
    {
        using var runner = NewRunner(AgentFixture.NewSourceFolder("a.txt"));
        // Calls made by earlier runs against the shared fake are cleared, so only this run's calls
        // are counted.
        agent.StorageManager.Calls.Clear();

        runner.RunBackup();
        await runner.WaitOperationEndAsync();

        // Exactly start, then completed, in that order, and each call carries Basic authorization.
        Assert.Equal(["start", "completed"], agent.StorageManager.Calls.Select(x => x.Call));
        Assert.All(agent.StorageManager.Calls, x => Assert.StartsWith("Basic ", x.Authorization));
    }

    [Fact]
    public async Task A_backup_that_the_storage_manager_refuses_fails_and_the_next_one_reports_progress()
    {
        using var runner = NewRunner(AgentFixture.NewSourceFolder("a.txt"));
        // With CanRun false, the run must fail before any backup is made.
        agent.StorageManager.StartResult = new AgentStartResultModel { CanRun = false, CorrelationId = "refused" };

        runner.RunBackup();

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => runner.WaitOperationEndAsync());
        Assert.Equal("Backup non eseguibile: repository sospeso.", error.Message);
        // A refused run leaves no summary.
        Assert.Null(runner.GetLastSummary());

        agent.StorageManager.StartResult = new AgentStartResultModel { CanRun = true, CorrelationId = "next" };
        runner.RunBackup();
        var progress = new List<ProgressModel>();
        // The subscription is made before waiting, so every progress item of the run is collected,
        // including the final backup summary.
        using (runner.Progress.Subscribe(progress.Add, _ => { }))
            await runner.WaitOperationEndAsync();
        Assert.Contains(progress, x => x.Backup is BackupSummaryModel);
    }

    /// <summary>
    /// The default matches the one set in FakeStorageManager.
    /// </summary>
    public void Dispose() => agent.StorageManager.StartResult = new AgentStartResultModel { CanRun = true, CorrelationId = "correlation" };
}
