/*
 * Each call resolves a profile by loading every stored profile and comparing ids as Guids. It then
 * either edits a ProfileConfig and saves it through ProfileStorageService, or hands the work to
 * the ProfileRunner that ProfilesManager holds for that profile. Results go back to the caller as
 * DTOs built by RpcMappers. The streaming calls turn callbacks and observables into async streams
 * through unbounded channels. Those streams end when the caller cancels; the known-sources stream
 * also ends when its search finishes.
 */
using System.Runtime.CompilerServices;
using System.Threading.Channels;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;
using ResticCommon.Models;

namespace GalvoTra.Client.BackupEngine.Services;

/// <summary>
/// The agent's API over the stored profiles and their runners. An id that is not a Guid gives
/// InvalidArgument, an unknown one NotFound.
/// </summary>
public class HostService(ProfileStorageService storage, ProfilesManager manager, IKnownSourceProvider knownSourceProvider)
{
    /// <summary>
    /// This reloads every profile from storage on each call; nothing is cached here.
    /// </summary>
    public List<ProfileDto> ListProfiles() => storage.LoadProfiles().Select(RpcMappers.Map).ToList();

    public ProfileDto GetProfile(string id) => RpcMappers.Map(FindProfile(id));

    public ProfileDto CreateProfile(CreateProfileRequest request)
    {
        // A blank or whitespace-only repository or password is rejected before anything is created
        // or saved.
        if (string.IsNullOrWhiteSpace(request.ResticRepository) || string.IsNullOrWhiteSpace(request.ResticPassword))
            throw new RpcException(StatusCode.InvalidArgument, "Repository e password sono obbligatori.");

        // The id is a fresh Guid string, so FindProfile's Guid comparison also finds new profiles.
        // The repository and password are stored only in their Protect form. Excludes and Schedule
        // keep whatever ProfileConfig starts them with.
        var profile = new ProfileConfig
        {
            Id = Guid.NewGuid().ToString(),
            ResticRepository = ProfileStorageService.Protect(request.ResticRepository),
            ResticPassword = ProfileStorageService.Protect(request.ResticPassword),
            ServerId = request.ServerId,
            Title = request.Title,
            Paths = request.Paths ?? []
        };
        storage.SaveProfile(profile);
        return RpcMappers.Map(profile);
    }

    public ProfileDto PatchProfile(string id, PatchProfileRequest request)
    {
        var profile = FindProfile(id);
        // Patch semantics: a null member leaves the stored value as it is. An empty list still
        // replaces the value and clears it, because only null is skipped.
        if (request.Title != null)
            profile.Title = request.Title;
        if (request.Paths != null)
            profile.Paths = request.Paths.ToArray();
        if (request.Excludes != null)
            profile.Excludes = request.Excludes.ToArray();
        // The whole schedule is replaced with the converted entries; it is not merged with the old
        // one.
        if (request.Schedule != null)
            profile.Schedule = request.Schedule.ConvertAll(RpcMappers.Map);
        storage.SaveProfile(profile);
        return RpcMappers.Map(profile);
    }

    public ProfileDto ReconnectProfile(string id, ReconnectProfileRequest request)
    {
        var profile = FindProfile(id);
        // The connection is replaced wholesale: repository, password and ServerId are all
        // overwritten, ServerId even with null. Title, paths, excludes and schedule stay as they
        // were.
        profile.ResticRepository = ProfileStorageService.Protect(request.ResticRepository);
        profile.ResticPassword = ProfileStorageService.Protect(request.ResticPassword);
        profile.ServerId = request.ServerId;
        storage.SaveProfile(profile);
        return RpcMappers.Map(profile);
    }

    /// <summary>
    /// The profile is looked up first, so an unknown id gives NotFound before storage is asked to
    /// remove anything.
    /// </summary>
    public void DeleteProfile(string id) => storage.RemoveProfile(FindProfile(id));

    /// <summary>
    /// Running and stopping need both a stored profile and a runner for it; a profile that the
    /// manager has no runner for also gives NotFound.
    /// </summary>
    public void RunProfile(string id) => FindRunner(id).RunBackup();

    public void StopProfile(string id) => FindRunner(id).Cancel();

    public void RestoreProfile(string id, RunRestoreRequest request)
    {
        var runner = FindRunner(id);
        // The runner is looked up before the target is checked. An unknown id therefore reports
        // NotFound even when the target is also blank.
        if (string.IsNullOrWhiteSpace(request.Target))
            throw new RpcException(StatusCode.InvalidArgument, "Cartella di destinazione obbligatoria.");
        // A null include list is passed on as an empty array.
        runner.RunRestore(request.Include?.ToArray() ?? [], request.Target);
    }

    /// <summary>
    /// FindRunner runs when this method is called, so a bad id throws before any stream is
    /// returned.
    /// </summary>
    public IAsyncEnumerable<FindFileMatchDto> FindFiles(string id, FindFilesRequest request, CancellationToken cancellationToken) =>
        FindRunner(id).FindFileAsync(request.Term, request.Snapshots?.ToArray(), cancellationToken)
            .Select(RpcMappers.Map);

    /// <summary>
    /// OfType keeps only NodeModel entries; any other kind of entry that BrowseFilesAsync yields is
    /// dropped.
    /// </summary>
    public IAsyncEnumerable<NodeDto> BrowseFiles(string id, BrowseFilesRequest request, CancellationToken cancellationToken) =>
        FindRunner(id).BrowseFilesAsync(request.Path, request.Snapshot, cancellationToken)
            .OfType<NodeModel>()
            .Select(RpcMappers.Map);

    public async IAsyncEnumerable<KnownSourceDto> StreamKnownSources(KnownSourcesRequest request,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        // A missing UserPaths list means no user sources, and with none the provider suggests the
        // home folders instead.
        var userSources = (request.UserPaths ?? []).Select(RpcMappers.Map).ToArray();
        // The provider pushes results through a callback while this method has to yield them, so a
        // channel sits between the two. Because the channel is unbounded, the provider's writes
        // never wait for the reader.
        var channel = Channel.CreateUnbounded<KnownSourceModel>();
        // The search is started without being awaited. Its continuation completes the writer with
        // the search's exception, which is null on success, so the read loop below either ends or
        // surfaces that exception. A cancelled search has no Exception, so the stream then simply
        // ends.
        _ = knownSourceProvider
            .FindKnownSourcesAsync(userSources, x => channel.Writer.WriteAsync(x, cancellationToken).AsTask(), cancellationToken)
            .ContinueWith(t => channel.Writer.Complete(t.Exception), TaskScheduler.Default);
        await foreach (var source in channel.Reader.ReadAllAsync(cancellationToken))
            yield return RpcMappers.Map(source);
    }

    public IAsyncEnumerable<ProfileChangeNotification> WatchProfilesChanges(CancellationToken cancellationToken) =>
        Watch(storage.Changed, RpcMappers.Map, cancellationToken);

    public IAsyncEnumerable<ProfileRunNotification> WatchProfilesRuns(CancellationToken cancellationToken) =>
        Watch(manager.RunInfo, RpcMappers.Map, cancellationToken);

    /// <summary>
    /// Streams what the observable raises until the client goes away.
    /// </summary>
    private static async IAsyncEnumerable<TResult> Watch<T, TResult>(IObservable<T> source, Func<T, TResult> map,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        var channel = Channel.CreateUnbounded<TResult>();
        // TryWrite succeeds on an open unbounded channel, so every item raised after Subscribe is
        // queued in order. The using disposes the subscription, detaching from the observable,
        // when the enumeration ends by cancellation or when the caller stops enumerating.
        using var subscription = source.Subscribe(x => channel.Writer.TryWrite(map(x)));
        // The channel is never completed, so this stream ends only when the token is cancelled
        // (throwing OperationCanceledException) or when the caller disposes the enumerator.
        await foreach (var item in channel.Reader.ReadAllAsync(cancellationToken))
            yield return item;
    }

    private ProfileConfig FindProfile(string id)
    {
        var guid = RpcUtils.ParseGuid(id);
        // Ids are compared as parsed Guids, not as text. An id in upper case, or wrapped in
        // braces, therefore matches the stored lower-case form, and stored ids that do not parse
        // never match.
        return storage.LoadProfiles().FirstOrDefault(x => Guid.TryParse(x.Id, out var g) && g == guid)
               ?? throw new RpcException(StatusCode.NotFound, "Profilo non trovato.");
    }

    /// <summary>
    /// The runner is looked up by the stored profile's own Id string rather than the caller's text,
    /// so a request id written in another Guid format still finds it.
    /// </summary>
    private ProfileRunner FindRunner(string id) =>
        manager.FindRunner(FindProfile(id).Id) ?? throw new RpcException(StatusCode.NotFound, "Profilo non trovato.");
}
