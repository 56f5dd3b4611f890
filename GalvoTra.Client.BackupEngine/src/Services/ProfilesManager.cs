/*
 * Keeps one ProfileRunner per stored profile and keeps that set in step with
 * ProfileStorageService. At construction it creates runners for the profiles on disk, then follows
 * the storage service's change stream to add, reload or drop runners. A single lock guards the
 * runner list, and RunInfo merges every runner's run information into one stream.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using GalvoTra.Client.BackupEngine.Models;

namespace GalvoTra.Client.BackupEngine.Services;

public class ProfilesManager
{
    private readonly ProfileStorageService _profileStorageService;
    private readonly object _lockRunners = new();
    private List<ProfileRunner> _runners;
    private readonly Subject<ProfileRunner> _runnerAdded = new();

    public ProfilesManager(ProfileStorageService profileStorageService, IServiceProvider serviceProvider)
    {
        _runners = [];
        _profileStorageService = profileStorageService;
        // Loads without throwIfUnreadable, so an unreadable profiles file starts the manager with
        // no runners.
        foreach (var profile in _profileStorageService.LoadProfiles())
        {
            AddRunner(profile, serviceProvider);
        }

        _profileStorageService.Changed.Subscribe(change =>
        {
            lock (_lockRunners)
            {
                if (change.Type == ProfileChangeType.Deleted)
                {
                    // Only an Idle runner is removed and disposed; a runner for a deleted profile
                    // that is not Idle stays in the list.
                    var runner = _runners.FirstOrDefault(x =>
                        x.ProfileId == change.Profile.Id && x.CurrentStatus == ProfileStatus.Idle);
                    if (runner != null)
                    {
                        _runners.Remove(runner);
                        runner.Dispose();
                    }
                }
                else if (change.Type == ProfileChangeType.Updated || change.Type == ProfileChangeType.Added)
                {
                    // An existing runner is reloaded in place with the new configuration rather
                    // than replaced.
                    var runner = _runners.FirstOrDefault(x => x.ProfileId == change.Profile.Id);
                    if (runner == null)
                    {
                        AddRunner(change.Profile, serviceProvider);
                    }
                    else
                    {
                        runner.Load(change.Profile);
                    }
                }
            }
        });
    }

    /// <summary>
    /// A subscription gets the runners present when it subscribes and every runner added after.
    /// </summary>
    public IObservable<ProfileRunInfo> RunInfo => Observable.Create<ProfileRunInfo>(observer =>
    {
        // Taking the snapshot and subscribing to _runnerAdded under the same lock that guards
        // AddRunner in the change handler means no runner added later is missed or delivered
        // twice.
        lock (_lockRunners)
        {
            return _runnerAdded
                .StartWith(_runners.ToArray())
                .SelectMany(x => x.RunInfo)
                .Subscribe(observer);
        }
    });

    /// <summary>
    /// The runner is loaded and put in the list before OnStatusChanged runs and before it is
    /// announced on _runnerAdded.
    /// </summary>
    private ProfileRunner AddRunner(ProfileConfig profile, IServiceProvider serviceProvider)
    {
        var profileRunner = new ProfileRunner(_profileStorageService, serviceProvider,
            true);
        profileRunner.Load(profile);
        _runners.Add(profileRunner);
        profileRunner.OnStatusChanged();
        _runnerAdded.OnNext(profileRunner);
        return profileRunner;
    }

    public ProfileRunner? FindRunner(string id)
    {
        lock (_lockRunners)
        {
            return _runners.FirstOrDefault(x => x.ProfileId == id);
        }
    }

    /// <summary>
    /// Builds a snapshot under the lock, so callers get a fixed array rather than a view of the
    /// live list.
    /// </summary>
    internal ProfileRunInfo[] GetInfos()
    {
        lock (_lockRunners)
        {
            return _runners.Select(x => new ProfileRunInfo
            {
                ProfileId = x.ProfileId,
                Status = x.CurrentStatus,
                LastErrorMessage = x.LastError?.Message
            }).ToArray();
        }
    }
}
