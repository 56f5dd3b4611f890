// Example: drives the agent through AgentHttpClient, reading cc.json as galvotra does.
// Run, with the agent started and a repository made by `restic init`:
//   RESTIC_PASSWORD=secret dotnet run examples/AgentClientExample.cs -- <folder> <repository> <restore target>
#:project ../GalvoTra.Client.BackupEngine/GalvoTra.Client.BackupEngine.csproj
#:property PublishAot=false
using System.Text.Json;
using GalvoTra.Client.BackupEngine;
using GalvoTra.Client.BackupEngine.Common;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;

// Folder and target are made absolute, so the profile and the restore name the same paths wherever
// this is run from. Three arguments are required.
var (folder, repository, target) = (Path.GetFullPath(args[0]), args[1], Path.GetFullPath(args[2]));
var ccJson = Path.Combine(new GalvoTraHost().GetConfigDir(), "cc.json");
var config = JsonSerializer.Deserialize(File.ReadAllText(ccJson), SourceGenerationContext.Default.HostConfig)!;
using var client = AgentHttpClient.FromConfig(config);

// An unset RESTIC_PASSWORD becomes an empty string, which CreateProfile rejects as blank.
var profile = (await client.CreateProfileAsync(new CreateProfileRequest
{
    Title = "Example", Paths = [folder], ResticRepository = repository,
    ResticPassword = Environment.GetEnvironmentVariable("RESTIC_PASSWORD") ?? ""
}))!;
Console.WriteLine($"Created profile {profile.Id} for {folder}");

// Starts an operation and waits until the profile is idle again.
async Task RunAndWaitAsync(string name, Func<Task> start)
{
    using var cts = new CancellationTokenSource();
    // busy records that a non-idle status was seen, so an Idle report from before the operation
    // started does not end the wait.
    var busy = false;
    var watch = Task.Run(async () =>
    {
        await foreach (var run in client.WatchProfilesRunsAsync(cts.Token))
        {
            if (run.ProfileId != profile.Id) continue;
            Console.WriteLine($"  {name}: {run.Status} {run.Message ?? run.LastErrorMessage}");
            if (run.Status != ProfileStatus.Idle) busy = true;
            else if (busy) return;
        }
    });
    // The pause gives the watch time to subscribe before the operation starts; status changes
    // raised before subscribing would not reach it.
    await Task.Delay(500);
    await start();
    // The token is never cancelled, so this returns only after the profile goes busy and then idle
    // again. A run that never reports a non-idle status leaves it waiting.
    await watch;
}

await RunAndWaitAsync("backup", () => client.RunProfileAsync(profile.Id));

// A null LastRun prints as failed, because only an IsSuccess of true prints ok.
foreach (var p in (await client.ListProfilesAsync())!)
    Console.WriteLine($"Profile {p.Id} {p.Title}: last run {(p.LastRun?.IsSuccess == true ? "ok" : "failed")} " +
                      $"{p.LastRun?.DateEnd:u} snapshot {p.LastRun?.Summary?.SnapshotId} {p.LastRun?.ErrorMessage}");

// First throws if the folder holds no files; the search term is that file's bare name.
var file = Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).First();
await foreach (var match in client.FindFilesAsync(profile.Id, new FindFilesRequest(Path.GetFileName(file))))
    Console.WriteLine($"Found {match.Path} ({match.Size} bytes) in snapshot {match.ShortSnapshotId} of {match.SnapshotDate:u}");

await foreach (var node in client.BrowseFilesAsync(profile.Id, new BrowseFilesRequest(folder)))
    Console.WriteLine($"Browse {node.Permissions} {node.Size,10} {node.Path}");

await RunAndWaitAsync("restore", () => client.RestoreProfileAsync(profile.Id, new RunRestoreRequest(target)));
foreach (var restored in Directory.EnumerateFiles(target, "*", SearchOption.AllDirectories))
    Console.WriteLine($"Restored {restored}");
