/*
 * Drives the running agent's HTTPS API end to end through the shared AgentFixture. The tests cover
 * the files written at startup and the /ready probe, the profile lifecycle, refusals for bad ids,
 * missing fields and missing tokens, the stream of profile changes, and known-source discovery.
 * Every test shares one agent and one config folder, so profiles left by one test stay visible to
 * the others. Assertions therefore look for each test's own ids rather than exact list contents.
 */
using System.Net;
using System.Net.Http.Json;
using GalvoTra.Client.BackupEngine.Common;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;
using Xunit;

namespace GalvoTra.Tests;

/// <summary>
/// The collection ties this class to the single AgentFixture that the other "agent" classes share,
/// instead of starting a new agent.
/// </summary>
[Collection("agent")]
public class AgentApiTests(AgentFixture agent)
{
    [Fact]
    public async Task Start_writes_the_config_folder_and_answers_ready_over_https()
    {
        // The agent's start must leave these four files in the folder given by
        // GALVOTRA_CONFIG_DIR; the file name is the assertion message, so a failure names the
        // missing one.
        foreach (var file in new[] { "agent-token.txt", "rca.pfx", "host.pfx", "cc.json" })
            Assert.True(File.Exists(Path.Combine(agent.ConfigDir, file)), file);
        Assert.NotEmpty(agent.Config.Urls);
        Assert.NotEmpty(agent.Config.RootCA);
        // The token in cc.json must equal the token file after trimming, since the file may end
        // with a line break.
        Assert.Equal(File.ReadAllText(Path.Combine(agent.ConfigDir, "agent-token.txt")).Trim(), agent.Config.ApiToken);

        // The handler comes from the config, so the HTTPS call is checked against the config's
        // root CA; /ready is called with no token.
        using var http = new HttpClient(AgentHttpClient.CreateHandler(agent.Config));
        var response = await http.GetAsync(agent.Config.Urls[0] + "/ready");
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
    }

    [Fact]
    public async Task Profiles_are_created_listed_patched_reconnected_and_deleted()
    {
        // NewRepository runs restic init in a fresh folder, so the repository opens with
        // AgentFixture.Password, which both profiles use.
        var repository = AgentFixture.NewRepository();
        var first = (await agent.CreateProfileAsync(repository, "/srv/a"))!;
        var second = (await agent.CreateProfileAsync(repository, "/srv/b"))!;

        // Contains rather than Equal, because other tests in the collection may have left their
        // own profiles.
        var ids = (await agent.Client.ListProfilesAsync())!.Select(x => x.Id).ToList();
        Assert.Contains(first.Id, ids);
        Assert.Contains(second.Id, ids);
        Assert.Equal(["/srv/b"], (await agent.Client.GetProfileAsync(second.Id))!.Paths);

        // Paths is not sent in the patch, and the later check that it is still "/srv/a" shows that
        // omitted fields keep their stored values.
        var patched = (await agent.Client.PatchProfileAsync(first.Id, new PatchProfileRequest(
            Title: "patched", Excludes: ["*.tmp"],
            Schedule: [new ScheduleDto(TimeSpan.FromHours(2), TimeSpan.FromMinutes(90))])))!;
        Assert.Equal("patched", patched.Title);
        Assert.Equal(["/srv/a"], patched.Paths);
        Assert.Equal(["*.tmp"], patched.Excludes);
        Assert.Equal(new ScheduleDto(TimeSpan.FromHours(2), TimeSpan.FromMinutes(90)), patched.Schedule.Single());

        // Reconnect points the profile at another new repository and sets a server id; only the
        // server id is checked.
        var reconnected = (await agent.Client.ReconnectProfileAsync(first.Id,
            new ReconnectProfileRequest(AgentFixture.NewRepository(), AgentFixture.Password, "server-1")))!;
        Assert.Equal("server-1", reconnected.ServerId);

        await agent.Client.DeleteProfileAsync(second.Id);
        ids = (await agent.Client.ListProfilesAsync())!.Select(x => x.Id).ToList();
        Assert.Contains(first.Id, ids);
        Assert.DoesNotContain(second.Id, ids);

        // A profiles file that can't be read is left as it is, not replaced by the new profile.
        var path = Path.Combine(agent.ConfigDir, "profiles.json");
        var stored = File.ReadAllText(path);
        // The trailing comma makes profiles.json invalid JSON without changing any of its earlier
        // bytes.
        File.WriteAllText(path, stored + ",");
        // Creating a profile now fails with 500, and the file is compared with the corrupted text
        // to show it was not rewritten.
        var refused = await Assert.ThrowsAsync<HttpRequestException>(() => agent.CreateProfileAsync(repository, "/srv/c"));
        Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
        Assert.Equal(stored + ",", File.ReadAllText(path));
        // Putting the original text back keeps the shared agent's store readable for the tests
        // that follow.
        File.WriteAllText(path, stored);
    }

    [Fact]
    public async Task Bad_ids_missing_fields_and_missing_tokens_are_refused()
    {
        // This client has the TLS handler but no token header, so every call through it is
        // anonymous.
        using var anonymous = new HttpClient(AgentHttpClient.CreateHandler(agent.Config))
        {
            BaseAddress = new Uri(agent.Config.Urls[0] + "/")
        };

        // Single-profile GETs are answered here without a token: a malformed id gets 400 with
        // "Invalid id", and an unknown id gets 404.
        var malformed = await anonymous.GetAsync("api/profiles/not-a-guid");
        Assert.Equal(HttpStatusCode.BadRequest, malformed.StatusCode);
        Assert.Equal("Invalid id", (await malformed.Content.ReadFromJsonAsync(BackupEngineJsonContext.Default.ErrorResponse))!.Error);

        var unknown = await anonymous.GetAsync($"api/profiles/{Guid.NewGuid()}");
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
        Assert.NotNull((await unknown.Content.ReadFromJsonAsync(BackupEngineJsonContext.Default.ErrorResponse))!.Error);

        // An empty ResticPassword is the only missing field. Without a token the POST gets 401,
        // and with a token it gets 400, so the token is checked before the body.
        var request = new CreateProfileRequest { ResticRepository = "/srv/repo", ResticPassword = "" };
        var noToken = await anonymous.PostAsJsonAsync("api/profiles", request, BackupEngineJsonContext.Default.CreateProfileRequest);
        Assert.Equal(HttpStatusCode.Unauthorized, noToken.StatusCode);

        var noPassword = await Assert.ThrowsAsync<HttpRequestException>(() => agent.Client.CreateProfileAsync(request));
        Assert.Equal(HttpStatusCode.BadRequest, noPassword.StatusCode);

        var profile = (await agent.CreateProfileAsync("/srv/repo", "/srv/a"))!;
        // A restore request with no target is refused with 400.
        var noTarget = await Assert.ThrowsAsync<HttpRequestException>(() => agent.Client.RestoreProfileAsync(profile.Id, new RunRestoreRequest()));
        Assert.Equal(HttpStatusCode.BadRequest, noTarget.StatusCode);
    }

    [Fact]
    public async Task Profile_changes_are_streamed_as_they_happen()
    {
        // The 30-second limit ends the watch if the Deleted notification never comes, so the test
        // cannot hang.
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        var changes = new List<ProfileChangeNotification>();
        // The list is filled only by this task and is read only after the task is awaited.
        var watch = Task.Run(async () =>
        {
            await foreach (var change in agent.Client.WatchProfilesChangesAsync(cts.Token))
            {
                changes.Add(change);
                if (change.Type == ProfileChangeType.Deleted)
                    break;
            }
        });
        // The pause lets the stream open before the profile is created, so the Added notification
        // is not missed.
        await Task.Delay(1000);

        var profile = (await agent.CreateProfileAsync("/srv/repo", "/srv/a"))!;
        await agent.Client.PatchProfileAsync(profile.Id, new PatchProfileRequest(Title: "changed"));
        await agent.Client.DeleteProfileAsync(profile.Id);
        await watch;

        // Changes made by other tests may be interleaved, so only this profile's notifications are
        // compared, in order.
        var mine = changes.Where(x => x.Profile.Id == profile.Id).ToList();
        Assert.Equal([ProfileChangeType.Added, ProfileChangeType.Updated, ProfileChangeType.Deleted], mine.Select(x => x.Type));
        Assert.Equal("changed", mine[1].Profile.Title);
    }

    [Fact]
    public async Task Known_sources_list_the_user_sources_that_exist_and_the_system_folders()
    {
        // The folder exists under the home folder; the second source adds "-missing" to a path
        // that is never created.
        var existing = AgentFixture.NewSourceFolder("a.txt");
        var sources = await agent.Client.StreamKnownSourcesAsync(new KnownSourcesRequest(
        [
            new SourceInfoDto("Documenti", "root", existing),
            new SourceInfoDto("Sparita", "root", existing + "-missing")
        ])).ToListAsync();

        // Only the existing user source comes back as suggested, and the missing one is dropped;
        // system folders such as /etc are listed as not suggested.
        var user = Assert.Single(sources, x => x.Suggested);
        Assert.Equal(existing, user.Path);
        Assert.Equal("Documenti", user.Description);
        Assert.Contains(sources, x => x.Path == "/etc" && !x.Suggested);
        // Every returned path must exist on disk.
        Assert.All(sources, x => Assert.True(Path.Exists(x.Path), x.Path));
    }
}
