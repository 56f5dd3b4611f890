/*
 * Starts one agent for the whole "agent" collection and gives tests helpers around it.
 * InitializeAsync has to run in order. The fake storage manager starts first so that its URL can
 * go into MyConstants. The config folder and a free port then go into environment variables before
 * the host starts. Only after that is cc.json, written by the host, read to build the client.
 * Restic, NewRepository and NewSourceFolder call the restic executable and make folders, and
 * RunAsync polls a profile until a new run is recorded.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using GalvoTra.Client.BackupEngine;
using GalvoTra.Client.BackupEngine.Common;
using GalvoTra.Client.BackupEngine.Common.Models;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalvoTra.Tests;

/// <summary>
/// Classes marked with Collection("agent") share one AgentFixture, built once before their first
/// test and disposed after their last.
/// </summary>
[CollectionDefinition("agent")]
public class AgentCollection : ICollectionFixture<AgentFixture>;

/// <summary>
/// One agent for the tests, started as its Program.cs starts it, with the storage manager
/// answered by <see cref="StorageManager"/>.
/// </summary>
public sealed class AgentFixture : IAsyncLifetime
{
    /// <summary>
    /// NewRepository initialises repositories with this password and CreateProfileAsync gives it to
    /// each profile, so the two match.
    /// </summary>
    public const string Password = "test-password";

    /// <summary>
    /// Each fixture gets a new temporary folder, so the agent starts with no earlier config.
    /// </summary>
    public string ConfigDir { get; } = Directory.CreateTempSubdirectory("galvotra-config-").FullName;
    public GalvoTraHost Host { get; } = new();
    public FakeStorageManager StorageManager { get; } = new();
    public HostConfig Config { get; private set; } = null!;
    public AgentHttpClient Client { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        await StorageManager.StartAsync();
        // This is set before the host starts, so that the runs the agent starts report to the fake
        // storage manager.
        MyConstants.StorageManagerUrl = StorageManager.Url;
        Environment.SetEnvironmentVariable("GALVOTRA_CONFIG_DIR", ConfigDir);
        // FreePort picks a loopback port that is free at this moment, and the agent reads it from
        // the environment when it starts.
        Environment.SetEnvironmentVariable("GALVOTRA_HOST_PORT", FreePort().ToString());
        await Host.StartAsync([]);
        // cc.json is read only after StartAsync returns, because the host writes it during start.
        Config = JsonSerializer.Deserialize(File.ReadAllText(Path.Combine(ConfigDir, "cc.json")),
            SourceGenerationContext.Default.HostConfig)!;
        Client = AgentHttpClient.FromConfig(Config);
    }

    public async Task DisposeAsync()
    {
        // Disposal runs in the reverse order of start: client, then host, then storage manager.
        Client.Dispose();
        await Host.DisposeAsync();
        await StorageManager.DisposeAsync();
        if (Directory.Exists(SourcesRoot))
            Directory.Delete(SourcesRoot, recursive: true);
    }

    public static int FreePort()
    {
        // Port 0 lets the operating system choose the port; the listener is disposed on return,
        // which frees the port for the agent.
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    /// <summary>
    /// Source folders live under the home folder rather than the temp folder; the summary of
    /// NewSourceFolder gives the reason.
    /// </summary>
    private static string SourcesRoot =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".galvotra-tests");

    public static string NewRepository()
    {
        var repository = Directory.CreateTempSubdirectory("galvotra-repo-").FullName;
        Restic(repository, "init");
        return repository;
    }

    /// <summary>
    /// A folder with the given files, under the home folder: the Linux system excludes leave
    /// /tmp out of every backup.
    /// </summary>
    public static string NewSourceFolder(params string[] files)
    {
        // The "N" format gives 32 hex digits without hyphens, so each call gets its own folder
        // under SourcesRoot.
        var folder = Path.Combine(SourcesRoot, Guid.NewGuid().ToString("N"));
        foreach (var file in files)
        {
            var path = Path.Combine(folder, file);
            // Parent folders are created first, so names with subfolders such as "sub/deep.txt"
            // work.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            // Each file holds its own relative name as text; for example, "keep.txt" holds 8
            // characters, which the browse test checks as the file's size.
            File.WriteAllText(path, file);
        }
        return folder;
    }

    public static string Restic(string repository, params string[] args)
    {
        // The spread puts "-r" and the repository before the caller's arguments; only standard
        // output is redirected.
        var info = new ProcessStartInfo("restic", ["-r", repository, .. args]) { RedirectStandardOutput = true };
        info.Environment["RESTIC_PASSWORD"] = Password;
        using var process = Process.Start(info)!;
        // Reading the output to the end before WaitForExit keeps a full pipe from blocking the
        // child process.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // A nonzero exit code fails the test that called this.
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    public Task<ProfileDto?> CreateProfileAsync(string repository, params string[] paths) =>
        Client.CreateProfileAsync(new CreateProfileRequest
        {
            Title = "test", Paths = paths, ResticRepository = repository, ResticPassword = Password
        });

    /// <summary>
    /// Waits for the profile's next recorded run after <paramref name="start"/> has started it.
    /// </summary>
    public async Task<ProfileLastRunDto> RunAsync(string id, Func<Task> start)
    {
        // before is null if the profile never ran, and then any recorded run counts as new.
        var before = (await Client.GetProfileAsync(id))!.LastRun?.DateStart;
        await start();
        // 600 tries, 100 ms apart, give a run about 60 seconds.
        for (var i = 0; i < 600; i++)
        {
            var lastRun = (await Client.GetProfileAsync(id))!.LastRun;
            // A run counts as new only by its start date, so it must differ from the date read
            // before start was called.
            if (lastRun != null && lastRun.DateStart != before)
                return lastRun;
            await Task.Delay(100);
        }
        throw new TimeoutException("The run did not end.");
    }
}

/// <summary>
/// Answers the storage manager's calls the way <see cref="StartResult"/> says and records them.
/// </summary>
public sealed class FakeStorageManager : IAsyncDisposable
{
    private readonly WebApplication _app;

    public FakeStorageManager()
    {
        var builder = WebApplication.CreateSlimBuilder();
        // The fake listens on plain HTTP on a free loopback port.
        builder.WebHost.UseUrls($"http://127.0.0.1:{AgentFixture.FreePort()}");
        _app = builder.Build();
        _app.MapPost("/client/progress/{call}", (string call, HttpRequest request) =>
        {
            // Each call's name and raw Authorization header are kept in order of arrival; tests
            // clear the list when they need only their own calls.
            Calls.Add((call, request.Headers.Authorization.ToString()));
            // StartResult is read on each call, so a test can change it between runs; every call
            // other than start gets an empty progress result.
            return call == "start"
                ? Results.Json(StartResult, SourceGenerationContext.Default.AgentStartResultModel)
                : Results.Json(new AgentProgressResultModel(), SourceGenerationContext.Default.AgentProgressResultModel);
        });
    }

    public AgentStartResultModel StartResult { get; set; } = new() { CanRun = true, CorrelationId = "correlation" };
    public List<(string Call, string Authorization)> Calls { get; } = [];
    /// <summary>
    /// The trailing slash lets relative paths be appended to the URL.
    /// </summary>
    public string Url => _app.Urls.First() + "/";

    public Task StartAsync() => _app.StartAsync();

    public ValueTask DisposeAsync() => _app.DisposeAsync();
}
