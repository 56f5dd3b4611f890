/*
 * Runs restic backup and restore for one loaded profile and publishes progress, status and run
 * info through Rx subjects. Load copies the config and, when progress reporting is on, builds a
 * private provider whose HTTP client authenticates with the credentials in the repository URL.
 * RunBackup and RunRestore move the status from Idle to a Starting state under a lock, reset
 * per-run state, then start ProcessBackup or ProcessRestore without awaiting them. Those loops
 * pass each restic message to OnMessage, switch to Running on the first one, and return to Idle on
 * end or failure before CleanUp. WaitOperationEndAsync exposes each run's outcome.
 */
using GalvoTra.Client.BackupEngine.Common.Models;
using GalvoTra.Client.BackupEngine.Models;
using GalvoTra.Client.BackupEngine.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http.Resilience;
using ResticCommon;
using ResticCommon.Commands;
using ResticCommon.Models;
using ResticRunner;
using System.Net.Http.Headers;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Text;

namespace GalvoTra.Client.BackupEngine
{
    public class ProfileRunner : IDisposable
    {
        private readonly ProfileStorageService _profileStorageService;
        private readonly IServiceProvider _serviceProvider;
        private readonly bool _enableProgressReporting;

        /// <summary>
        /// Not readonly because each run assigns a new subject. Progress returns whichever instance
        /// is current when it is read, so a subscription taken before a run keeps listening to the
        /// previous run's subject.
        /// </summary>
        private Subject<ProgressModel> _subjectProgress = new();
        private readonly Subject<ProfileStatus> _subjectStatus = new();
        /// <summary>
        /// Created once in the constructor and never replaced, unlike the progress subject, so
        /// RunInfo subscribers span all runs.
        /// </summary>
        private readonly Subject<ProfileRunInfo> _subjectRunInfo;

        public IObservable<ProgressModel> Progress => _subjectProgress;
        public IObservable<ProfileStatus> Status => _subjectStatus;
        /// <summary>
        /// Defer rebuilds the StartWith for each subscriber, so every new subscriber first gets a
        /// snapshot with the status current at subscription time, then live updates. The snapshot
        /// reads ProfileId, so Load must come first.
        /// </summary>
        public IObservable<ProfileRunInfo> RunInfo => Observable.Defer(() => _subjectRunInfo.StartWith(
            new ProfileRunInfo
            {
                ProfileId = ProfileId,
                Status = CurrentStatus,
            }));

        /// <summary>
        /// Guards every write of _status. In the failure paths it also guards the matching writes
        /// of _lastError and _dateEnd.
        /// </summary>
        private readonly object _lockStatus = new object();
        private ProfileConfig _config;
        private ProfileStatus _status;
        private Exception _lastError;

        /// <summary>
        /// Per-run state. The processing loops and CleanUp read and reset these fields, while
        /// Cancel and WaitOperationEndAsync only read them.
        /// </summary>
        private ResticProc _proc;
        private CancellationTokenSource _cts;
        /// <summary>
        /// Set only when RunBackup gets a positive timeout. It cancels _cts when it fires, and the
        /// catch blocks check it first to tell a timeout from a user cancel.
        /// </summary>
        private CancellationTokenSource _ctsTimeout;
        private TaskCompletionSource _tcs;
        private DateTime _dateStart;
        /// <summary>
        /// Only the failure paths set this. When it is null, SaveLastRun records the current time
        /// as the end.
        /// </summary>
        private DateTime? _dateEnd;
        private BackupSummaryModel _summary;

        /// <summary>
        /// The last message of each kind, used for the OnStatusChanged snapshots. OnMessage clears
        /// the other kind, so at most one is non-null.
        /// </summary>
        private BackupMessageModel _lastBackupMessage;
        private RestoreMessageModel _lastRestoreMessage;

        /// <summary>
        /// The -1 sentinel makes the first status message count as a change even when its
        /// TotalFiles is 0. That starts the stability clock.
        /// </summary>
        private long _lastTotalFiles = -1;
        private DateTime? _totalFilesStableSince;

        /// <summary>
        /// Stays null when progress reporting is disabled. The reporting methods then throw inside
        /// their own try blocks and fall back, so OnProgressStart returns null and the backup runs
        /// without server gating.
        /// </summary>
        private ServiceProvider _provider;
        /// <summary>
        /// Set by a successful OnProgressStart. Progress, completion and failure reports are
        /// skipped while it is null.
        /// </summary>
        private string _correlationId;

        /// <summary>
        /// enableProgressReporting only affects Load, which decides whether the reporting HTTP
        /// client is built.
        /// </summary>
        public ProfileRunner(ProfileStorageService profileStorageService, IServiceProvider serviceProvider, bool enableProgressReporting = true)
        {
            _profileStorageService = profileStorageService;
            _serviceProvider = serviceProvider;
            _enableProgressReporting = enableProgressReporting;

            _subjectRunInfo = new Subject<ProfileRunInfo>();
        }

        /// <summary>
        /// Reads the loaded config, so it throws before Load has been called.
        /// </summary>
        public string ProfileId => _config.Id;
        public ProfileStatus CurrentStatus => _status;
        public Exception LastError => _lastError;

        /// <summary>
        /// The last BackupSummaryModel that OnMessage received. RunBackup resets it to null, so it
        /// stays null until restic sends its summary. RunRestore does not reset it.
        /// </summary>
        public BackupSummaryModel GetLastSummary()
        {
            return _summary;
        }

        public void Load(ProfileConfig config)
        {
            // Keeps its own Clone of the config. The backup, restore, find and browse calls all
            // read this stored copy.
            _config = config.Clone();

            if (_enableProgressReporting)
            {
                var services = new ServiceCollection();

                // The configuration delegate runs each time a client is created, not here, so it
                // reads _config as it is at that moment.
                services.AddHttpClient("client-run")
                    .ConfigureHttpClient((HttpClient c) =>
                    {
                        string value = ProfileStorageService.Unprotect(_config.ResticRepository);

                        if (value.StartsWith("rest:"))
                        {
                            value = value.Substring(5);
                        }

                        UriBuilder uriBuilder = new UriBuilder(value);
                        c.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(uriBuilder.UserName + ":" + uriBuilder.Password)));
                        uriBuilder.UserName = null;
                        uriBuilder.Password = null;
                        // The base address is MyConstants.StorageManagerUrl, not the repository
                        // host. Only the credentials are shared with the repository.
                        c.BaseAddress = new Uri(MyConstants.StorageManagerUrl);
                    })
                    .AddStandardResilienceHandler();

                // The typed RunClient registers under the same name, so it receives the auth
                // header and base address configured above.
                services.AddHttpClient<RunClient>("client-run");

                // A provider owned by this runner, separate from the injected one, and disposed in
                // Dispose.
                _provider = services.BuildServiceProvider();
            }
        }

        public void Cancel()
        {
            // Copies the field to a local first, because CleanUp can null it between the check and
            // the Cancel call. With no run in progress this does nothing.
            var cts = _cts;
            if (cts != null && !cts.IsCancellationRequested)
            {
                cts.Cancel();
            }
        }

        /// <summary>
        /// Returns a completed task if no run has started yet. Otherwise it returns the latest
        /// run's task, which faults or cancels as the run did. The token only abandons the wait and
        /// leaves the run going.
        /// </summary>
        public Task WaitOperationEndAsync(CancellationToken cancellationToken = default)
        {
            var tcs = _tcs;
            if (tcs == null)
            {
                return Task.CompletedTask;
            }

            return tcs.Task.WaitAsync(cancellationToken);
        }

        /// <summary>
        /// Returns as soon as the work is started, and the backup goes on in the background. A
        /// repeated call while a backup is starting or running is ignored, and a call during a
        /// restore throws. A null or non-positive timeout means no limit.
        /// </summary>
        public void RunBackup(TimeSpan? timeout = null)
        {
            lock (_lockStatus)
            {
                if (_status == ProfileStatus.StartingBackup || _status == ProfileStatus.RunningBackup)
                {
                    return;
                }
                if (_status != ProfileStatus.Idle)
                {
                    throw new InvalidOperationException("Operazione non valida.");
                }

                _status = ProfileStatus.StartingBackup;
            }

            // Clears the previous run's results before the first notification, so StartingBackup
            // is not published with a stale error or message.
            _lastError = null;
            _summary = null;
            // A failed run ends its progress with OnError, so each run gets a subject of its own.
            _subjectProgress = new();
            _lastBackupMessage = null;
            _lastRestoreMessage = null;
            _lastTotalFiles = -1;
            _totalFilesStableSince = null;

            OnStatusChanged();

            // The random part keeps concurrent runs and profiles from sharing one exclude file.
            // The file is deleted once the run ends or setup fails.
            string excludeFilePath = Path.Combine(Path.GetTempPath(), "GalvoTra-excludes-" + ProfileId + Path.GetRandomFileName() + ".txt");

            var cfg = _config;
            var all = new List<string>();
            if (cfg == null) throw new InvalidOperationException();

            // On Windows, profile excludes are expanded for drive-relative and %UserProfile%
            // forms. Elsewhere they are written as given.
            if (cfg.Excludes != null && cfg.Excludes.Length > 0)
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    all.AddRange(ExpandExcludesForWindows(cfg.Excludes));
                }
                else
                {
                    all.AddRange(cfg.Excludes);
                }
            }

            // Every registered IExcludeProvider is asked with a fresh ExcludeContext, and only the
            // applicable ones add entries.
            var providers = _serviceProvider.GetServices<IExcludeProvider>();
            var ctx = new ExcludeContext();
            foreach (var p in providers)
            {
                if (p.IsApplicable(ctx))
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        all.AddRange(ExpandExcludesForWindows(p.GetExcludes(ctx)));
                    }
                    else
                    {
                        all.AddRange(p.GetExcludes(ctx));
                    }
                }
            }
            // Distinct uses the default case-sensitive comparer while the sort ignores case. So
            // "C:\Temp" and "c:\temp" both stay, next to each other.
            File.WriteAllLines(excludeFilePath,
                              all.Distinct()
                                 .OrderBy(_ => _, StringComparer.OrdinalIgnoreCase));

            try
            {
                _proc = new ResticProc(true, true);

                _cts = new CancellationTokenSource();
                // The timeout source cancels _cts when it fires, so a timeout and a user Cancel
                // reach restic through one token. For example, a two-hour timeout cancels the run
                // at two hours just as Cancel would.
                if (timeout != null && timeout.Value.TotalSeconds > 0)
                {
                    _ctsTimeout = new CancellationTokenSource(timeout.Value);
                    _ctsTimeout.Token.Register(_cts.Cancel);
                }

                // A new completion source for each run. WaitOperationEndAsync hands out its task,
                // and the processing loop completes it.
                _tcs = new TaskCompletionSource();
                _dateStart = DateTime.UtcNow;
                _dateEnd = null;

                ResticBackup rb = new ResticBackup
                {
                    Paths = cfg.Paths,
                    Host = GetResticHostName(cfg),
                    UseFsSnapshot = cfg.UseFsSnapshot && MyConstants.AllowUseVss,
                    IExcludeFile = excludeFilePath
                };

                // Not awaited. As an async method, ProcessBackup reports its own exceptions
                // through its task and handles them in its own catch, not the catch below. The
                // continuation removes the exclude file whatever the outcome.
                ProcessBackup(cfg, rb, _cts.Token)
                    .ContinueWith(_ =>
                    {
                        try
                        {
                            File.Delete(excludeFilePath);
                        }
                        catch
                        {
                            // ignore
                        }
                    });
            }
            catch (Exception ex)
            {
                // Reached only when setup throws before ProcessBackup starts, so the continuation
                // that deletes the exclude file was never attached.
                try
                {
                    File.Delete(excludeFilePath);
                }
                catch
                {
                    // ignore
                }

                lock (_lockStatus)
                {
                    // The status goes back to Idle before CleanUp, because CleanUp only disposes
                    // the sources when the status is Idle.
                    _status = ProfileStatus.Idle;
                    _lastError = ex;
                    _dateEnd = DateTime.UtcNow;
                }

                SaveLastRun(false);

                _subjectProgress.OnError(ex);
                OnStatusChanged();
                CleanUp();

                // Null-conditional because setup can fail before a completion source has ever been
                // created.
                _tcs?.SetException(ex);
            }
        }

        private ResticConfiguration CreateResticConfig(ProfileConfig config)
        {
            string repo = ProfileStorageService.Unprotect(config.ResticRepository);
            if (repo.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || repo.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                repo = "rest:" + repo;
            }

            return new ResticConfiguration
            {
                Repository = repo,
                Password = ProfileStorageService.Unprotect(config.ResticPassword),
                Environment = new Dictionary<string, string>
                {
                    ["RESTIC_PASSWORD"] = ProfileStorageService.Unprotect(config.ResticPassword),
                    ["RESTIC_PROGRESS_FPS"] = "4",
                    ["GOGC"] = "20"
                }
            };
        }

        private string? GetUsersDir()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                string drive = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
                if (string.IsNullOrWhiteSpace(drive))
                {
                    return null;
                }
                string usersDir = Path.Combine(drive, "users");
                if (!Directory.Exists(usersDir))
                {
                    return null;
                }

                return usersDir;
            }
            else
            {
                return "/home";
            }
        }

        private string[] GetAllUsersHomeDirs()
        {
            string usersDir = GetUsersDir();

            if (string.IsNullOrWhiteSpace(usersDir))
            {
                return [];
            }

            // Returns every immediate subdirectory, not only those belonging to an account.
            return Directory.GetDirectories(usersDir);
        }

        /// <summary>
        /// A lazy iterator that reads the drive list once, when enumeration starts, and drops blank
        /// entries. A leading backslash means every drive: "\Temp" with drives C:\ and D:\ yields
        /// "C:\Temp" and "D:\Temp". A %UserProfile% prefix, matched ignoring case, expands once per
        /// home folder.
        /// </summary>
        private IEnumerable<string> ExpandExcludesForWindows(IEnumerable<string> excludes)
        {
            var drives = DriveInfo.GetDrives().Select(x => x.Name).ToArray();

            foreach (var exclude in excludes)
            {
                if (!string.IsNullOrWhiteSpace(exclude))
                {
                    if (exclude.StartsWith("\\"))
                    {
                        foreach (var drive in drives)
                        {
                            yield return Path.Combine(drive, exclude.TrimStart('\\'));
                        }
                    }
                    else if (exclude.StartsWith("%UserProfile%", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var userDir in GetAllUsersHomeDirs())
                        {
                            // 13 is the length of "%UserProfile%", so "%UserProfile%\\AppData"
                            // becomes "<userDir>\\AppData" for each profile.
                            yield return Path.Combine(userDir, exclude.Substring(13).TrimStart('\\'));
                        }
                    }
                    else
                    {
                        yield return exclude;
                    }
                }
            }
        }

        /// <summary>
        /// Publishes the status and a full RunInfo snapshot. While Idle, the last messages and the
        /// reliability flag are left out, so the final snapshot shows no leftover progress.
        /// Subscriber exceptions are swallowed.
        /// </summary>
        internal void OnStatusChanged()
        {
            try
            {
                _subjectStatus.OnNext(_status);

                _subjectRunInfo?.OnNext(new ProfileRunInfo
                {
                    ProfileId = ProfileId,
                    Status = _status,
                    LastErrorMessage = _lastError?.Message,
                    BackupMessage = _status != ProfileStatus.Idle ? _lastBackupMessage : null,
                    RestoreMessage = _status != ProfileStatus.Idle ? _lastRestoreMessage : null,
                    IsBackupPercentReliable = _status != ProfileStatus.Idle && IsBackupPercentReliableNow()
                });
            }
            catch
            {
                // L'ambiente di UI/Task potrebbe essere stato chiuso
            }
        }

        /// <summary>
        /// Restarts the stability clock whenever restic's file total changes. A growing total means
        /// the percentage is measured against a moving denominator. For example, a total of 100 at
        /// t0 and 150 at t1 makes the total stable since t1, and the clock keeps running while it
        /// stays 150.
        /// </summary>
        private void UpdateBackupStability(BackupStatusModel status, DateTime now)
        {
            if (status.TotalFiles != _lastTotalFiles)
            {
                _lastTotalFiles = status.TotalFiles;
                _totalFilesStableSince = now;
            }
            else
            {
                if (_totalFilesStableSince == null)
                {
                    _totalFilesStableSince = now;
                }
            }
        }

        /// <summary>
        /// True only when the last message is a status, its total matches the tracked one, and that
        /// total has held for five seconds. A total that settled at t is reported as reliable from
        /// t+5s.
        /// </summary>
        private bool IsBackupPercentReliableNow()
        {
            if (_lastBackupMessage is not BackupStatusModel bs)
                return false;

            if (_totalFilesStableSince == null)
                return false;

            if (bs.TotalFiles != _lastTotalFiles)
                return false;

            return (DateTime.UtcNow - _totalFilesStableSince.Value) >= TimeSpan.FromSeconds(5);
        }

        /// <summary>
        /// Announces the run with agent, host and schedule details and keeps the returned
        /// correlation id. Any failure returns null, which ProcessBackup treats as permission to
        /// run.
        /// </summary>
        private async Task<Common.Models.AgentStartResultModel> OnProgressStart(ProfileConfig config, string host)
        {
            try
            {
                var runClient = _provider.GetRequiredService<RunClient>();
                var result = await runClient.ProgressStartAsync(new Common.Models.AgentStartModel
                {
                    AppInfo = new Common.Models.AgentInfoModel
                    {
                        AppName = "WinDesktopService",
                        AppVersion = GetType().Assembly.GetName().Version?.ToString(),
                        OSPlatform = Environment.OSVersion.Platform.ToString(),
                        OSVersion = Environment.OSVersion.VersionString,
                        OSArchitecture = RuntimeInformation.OSArchitecture.ToString(),
                        OSDescription = RuntimeInformation.OSDescription,
                        ProcessArchitecture = RuntimeInformation.ProcessArchitecture.ToString(),
                        RuntimeIdentifier = RuntimeInformation.RuntimeIdentifier,
                        MachineName = Environment.MachineName,
                        UserName = Environment.UserName,
                        WorkingSet = Environment.WorkingSet
                    },
                    Host = host,
                    Schedules = config.Schedule?.Select(x => new Common.Models.AgentScheduleModel
                    {
                        TimeOfDay = x.TimeOfDay,
                        TimeoutHours = x.TimeoutHours
                    }).ToArray()
                });

                _correlationId = result.CorrelationId;

                return result;
            }
            catch
            {
            }

            return null;
        }
        
        /// <summary>
        /// Sends a sampled status with the percentage only when it is reliable, and null otherwise.
        /// </summary>
        private async Task OnProgressProgress(ProgressModel model)
        {
            try
            {
                if (model.Backup is not BackupStatusModel bs)
                {
                    return;
                }

                if (_correlationId == null)
                {
                    return;
                }

                var runClient = _provider.GetRequiredService<RunClient>();
                var result = await runClient.ProgressUpdateAsync(new Common.Models.AgentProgressModel
                {
                    CorrelationId = _correlationId,
                    PercentDone = IsBackupPercentReliableNow() ? bs.PercentDone : null,
                    TotalFiles = bs.TotalFiles,
                    FilesDone = bs.FilesDone,
                    TotalBytes = bs.TotalBytes,
                    BytesDone = bs.BytesDone,
                    CurrentFiles = bs.CurrentFiles
                });

                // A StopNow less than 300 seconds away, or already past, cancels the run through
                // _cts. A stop 4 minutes ahead (240 s) cancels, and one 10 minutes ahead does not.
                // The run then ends labelled as a user cancel.
                if (result.StopNow.HasValue && (result.StopNow.Value - DateTimeOffset.UtcNow).TotalSeconds < 300)
                {
                    Cancel();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports the summary totals as both the totals and the done counts. Nothing is sent when
        /// no summary arrived, because a null Backup does not match BackupSummaryModel.
        /// </summary>
        private async Task OnProgressCompleted(ProgressModel model)
        {
            try
            {
                if (model.Backup is not BackupSummaryModel bs)
                {
                    return;
                }

                if (_correlationId == null)
                {
                    return;
                }

                var runClient = _provider.GetRequiredService<RunClient>();
                await runClient.ProgressCompletedAsync(new Common.Models.AgentProgressModel
                {
                    CorrelationId = _correlationId,
                    PercentDone = null,
                    TotalFiles = bs.TotalFilesProcessed,
                    FilesDone = bs.TotalFilesProcessed,
                    TotalBytes = bs.TotalBytesProcessed,
                    BytesDone = bs.TotalBytesProcessed,
                    CurrentFiles = []
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the exception's message, full type name and full ToString text. ProcessBackup
        /// calls it without awaiting, and its own catch swallows errors.
        /// </summary>
        private async Task OnProgressFailed(Exception ex)
        {
            try
            {
                if (_correlationId == null)
                {
                    return;
                }

                var runClient = _provider.GetRequiredService<RunClient>();
                await runClient.ProgressFailedAsync(new Common.Models.AgentFailedModel
                {
                    CorrelationId = _correlationId,
                    Error = ex.Message,
                    ErrorType = ex.GetType().FullName,
                    Details = ex.ToString()
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gates the start with the run service, streams restic output, reports sampled progress,
        /// then settles the status, the last-run record and the completion source on every exit
        /// path.
        /// </summary>
        private async Task ProcessBackup(ProfileConfig config, ResticBackup rb, CancellationToken cancellationToken)
        {
            bool isFirstMessage = true;

            var resticConfig = CreateResticConfig(config);

            var startResult = await OnProgressStart(config, GetResticHostName(config));

            // Sample forwards the latest progress once per interval, picked once per run between
            // 15000 and 19999 ms, and drops the messages in between. Concat sends these reports
            // one at a time and in order. The subscription is to the subject RunBackup just
            // created.
            using var subs = _subjectProgress
                .Sample(TimeSpan.FromMilliseconds(new Random().Next(15000, 20000)))
                .Select(x => Observable.FromAsync(() => OnProgressProgress(x)))
                .Concat()
                .Subscribe();

            try
            {
                // A null result passes this check. A refusal without RetryLater throws right away.
                if (startResult?.CanRun == false)
                {
                    int delaySeconds = 30;
                    if (startResult.RetryLater == true)
                    {
                        OnMessage(null, string.IsNullOrWhiteSpace(startResult.CurrentHostName)
                            ? "Attesa precedenza..."
                            : $"Attesa del completamento del backup su {startResult.CurrentHostName}...");

                        while (cancellationToken.IsCancellationRequested == false)
                        {
                            // The delays grow by half each time and start at 30 s: draws from
                            // [30,45), then [45,67), [67,100), [100,150), [150,225), [225,337),
                            // and from then on [240,360) once capped. A cancel during the delay
                            // throws and goes to the catch.
                            await Task.Delay(TimeSpan.FromSeconds(new Random().Next(delaySeconds, (int)(delaySeconds * 1.5))), cancellationToken);

                            startResult = await OnProgressStart(config, GetResticHostName(config));
                            if (startResult?.CanRun == true)
                            {
                                break;
                            }

                            delaySeconds = Math.Min(240, (int)(delaySeconds * 1.5));
                        }
                    }

                    if (startResult?.CanRun != true)
                    {
                        throw new InvalidOperationException("Backup non eseguibile: repository sospeso.");
                    }
                }

                // The token reaches both the process call and the enumeration, so either one can
                // stop the stream.
                var run = _proc.Backup(resticConfig, rb, cancellationToken);
                await foreach (var msg in run.WithCancellation(cancellationToken))
                {
                    // Only the first message switches to RunningBackup. The whole wait for the
                    // gate and for restic's start-up is shown as StartingBackup.
                    if (isFirstMessage)
                    {
                        isFirstMessage = false;

                        lock (_lockStatus)
                        {
                            _status = ProfileStatus.RunningBackup;
                        }
                        OnStatusChanged();
                    }

                    OnMessage(msg, null);
                }

                // Stops further sampled updates before the completion report. The summary comes
                // from _summary, which OnMessage set.
                subs?.Dispose();
                await OnProgressCompleted(new ProgressModel { Backup = _summary });

                lock (_lockStatus)
                {
                    _status = ProfileStatus.Idle;
                }

                // _dateEnd is still null on this path, so the record's end time is the current
                // time.
                SaveLastRun(true);

                OnStatusChanged();
                // Completed after the status is Idle and published, so a waiter resumes with the
                // runner already Idle.
                _tcs?.SetResult();
            }
            catch (Exception ex)
            {
                subs?.Dispose();

                lock (_lockStatus)
                {
                    _status = ProfileStatus.Idle;
                    _lastError = ex;
                    _dateEnd = DateTime.UtcNow;

                    // A timeout also cancels _cts, so the timeout source is checked first to get
                    // the right label. The relabelled error is recorded, while the original
                    // exception still goes to the subject, the completion source and the failure
                    // report.
                    if (_ctsTimeout?.IsCancellationRequested == true)
                    {
                        _lastError = new OperationCanceledException("Raggiunto limite di tempo massimo.");
                    }
                    else if (_cts?.IsCancellationRequested == true)
                    {
                        _lastError = new OperationCanceledException("Interrotto dall'utente.");
                    }
                }

                SaveLastRun(false);

                _subjectProgress.OnError(ex);
                OnStatusChanged();

                // Any failure seen after a cancel request, including a timeout, completes the task
                // as canceled rather than faulted.
                if (cancellationToken.IsCancellationRequested)
                {
                    _tcs?.SetCanceled();
                }
                else
                {
                    _tcs?.SetException(ex);
                }

                _ = OnProgressFailed(ex);
            }
            finally
            {
                // CleanUp runs after the status is back to Idle, so the sources are disposed
                // unless a new run has already begun.
                subs?.Dispose();
                CleanUp();
            }
        }

        /// <summary>
        /// A configured host name is trimmed, so " pc1 " becomes "pc1". A blank one falls back to
        /// the machine name. The same value goes to restic and to the run service.
        /// </summary>
        private static string GetResticHostName(ProfileConfig config)
        {
            if (!string.IsNullOrWhiteSpace(config.ResticHostName))
            {
                return config.ResticHostName.Trim();
            }

            return Environment.MachineName;
        }

        /// <summary>
        /// Follows RunBackup without a timeout, exclude file or server reporting. A repeated call
        /// during a restore is ignored, and a call during a backup throws.
        /// </summary>
        public void RunRestore(string[] include, string targetFolder)
        {
            lock (_lockStatus)
            {
                if (_status == ProfileStatus.StartingRestore || _status == ProfileStatus.RunningRestore)
                {
                    return;
                }
                if (_status != ProfileStatus.Idle)
                {
                    throw new InvalidOperationException("Operazione non valida.");
                }

                _status = ProfileStatus.StartingRestore;
            }

            _lastError = null;
            _subjectProgress = new();
            _lastBackupMessage = null;
            _lastRestoreMessage = null;

            _lastTotalFiles = -1;
            _totalFilesStableSince = null;

            OnStatusChanged();

            try
            {
                var cfg = _config;
                if (cfg == null) throw new InvalidOperationException();

                _proc = new ResticProc(true, true);

                _cts = new CancellationTokenSource();

                _tcs = new TaskCompletionSource();
                _dateStart = DateTime.UtcNow;
                _dateEnd = null;

                ResticRestore rs = new ResticRestore
                {
                    IInclude = include,
                    Target = targetFolder
                };

                var run = _proc.Restore(CreateResticConfig(cfg), rs, _cts.Token);

                // Not awaited. Exceptions during enumeration are handled inside ProcessRestore,
                // and the catch below only covers setup.
                ProcessRestore(run, _cts.Token);
            }
            catch (Exception ex)
            {
                // Unlike a backup, a failed restore is not written through SaveLastRun.
                lock (_lockStatus)
                {
                    _status = ProfileStatus.Idle;
                    _lastError = ex;
                    _dateEnd = DateTime.UtcNow;
                }

                _subjectProgress.OnError(ex);
                OnStatusChanged();
                CleanUp();

                _tcs?.SetException(ex);
            }
        }

        /// <summary>
        /// The same first-message and settle pattern as ProcessBackup, with no gating, no sampling
        /// and no run-service calls.
        /// </summary>
        private async Task ProcessRestore(IAsyncEnumerable<RestoreMessageModel> en, CancellationToken cancellationToken)
        {
            try
            {
                bool isFirstMessage = true;

                await foreach (var msg in en.WithCancellation(cancellationToken))
                {
                    if (isFirstMessage)
                    {
                        isFirstMessage = false;

                        lock (_lockStatus)
                        {
                            _status = ProfileStatus.RunningRestore;
                        }
                        OnStatusChanged();
                    }

                    OnMessage(msg);
                }

                lock (_lockStatus)
                {
                    _status = ProfileStatus.Idle;
                }
                OnStatusChanged();
                _tcs?.SetResult();
            }
            catch (Exception ex)
            {
                lock (_lockStatus)
                {
                    _status = ProfileStatus.Idle;
                    _lastError = ex;
                    _dateEnd = DateTime.UtcNow;

                    if (_ctsTimeout?.IsCancellationRequested == true)
                    {
                        _lastError = new OperationCanceledException("Raggiunto limite di tempo massimo.");
                    }
                    else if (_cts?.IsCancellationRequested == true)
                    {
                        _lastError = new OperationCanceledException("Interrotto dall'utente.");
                    }
                }

                _subjectProgress.OnError(ex);
                OnStatusChanged();

                if (cancellationToken.IsCancellationRequested)
                {
                    _tcs?.SetCanceled();
                }
                else
                {
                    _tcs?.SetException(ex);
                }
            }
            finally
            {
                CleanUp();
            }
        }

        /// <summary>
        /// The fields are cleared before the sources are disposed, so that a concurrent Cancel sees
        /// null instead of a source that has already been disposed. A run cleans up after its status
        /// went back to Idle, so the next run may have started: then the sources are its own and stay.
        /// </summary>
        private void CleanUp()
        {
            lock (_lockStatus)
            {
                if (_status != ProfileStatus.Idle)
                    return;

                var cts = _cts;
                var ctsTimeout = _ctsTimeout;

                _cts = null;
                _ctsTimeout = null;

                ctsTimeout?.Dispose();
                cts?.Dispose();
            }
        }

        private void SaveLastRun(bool success)
        {
            // The error is stored only for a failed run. The end time falls back to the current
            // time when _dateEnd is unset.
            _profileStorageService.SaveLastRun(ProfileId, success, _summary, success ? null : _lastError, _dateStart, _dateEnd ?? DateTime.UtcNow);
        }

        /// <summary>
        /// Passing only text (message null) updates RunInfo, for example with a waiting notice,
        /// without touching progress or the last message. The summary is captured before the try,
        /// so a throwing subscriber cannot lose it.
        /// </summary>
        private void OnMessage(BackupMessageModel message, string msg)
        {
            if (message is BackupSummaryModel sm)
            {
                _summary = sm;
            }

            try
            {
                if (message != null)
                {
                    _subjectProgress.OnNext(new ProgressModel
                    {
                        Backup = message
                    });

                    _lastBackupMessage = message;
                    _lastRestoreMessage = null;

                    if (message is BackupStatusModel bs)
                    {
                        // Stability is updated before the RunInfo below, so its reliability flag
                        // already accounts for this message.
                        UpdateBackupStability(bs, DateTime.UtcNow);
                    }
                }

                // Emetti RunInfo anche con messaggio testuale (es. "Attesa precedenza")
                _subjectRunInfo?.OnNext(new ProfileRunInfo
                {
                    ProfileId = ProfileId,
                    Status = _status,
                    LastErrorMessage = _lastError?.Message,
                    BackupMessage = message,
                    Message = msg,
                    IsBackupPercentReliable = message is BackupStatusModel && IsBackupPercentReliableNow()
                });
            }
            catch
            {
                // L'ambiente di UI/Task potrebbe essere stato chiuso
            }
        }

        /// <summary>
        /// Restore messages carry no reliability flag. The last backup message is cleared, so
        /// snapshots show only restore progress.
        /// </summary>
        private void OnMessage(RestoreMessageModel message)
        {
            try
            {
                _subjectProgress.OnNext(new ProgressModel
                {
                    Restore = message
                });

                _lastRestoreMessage = message;
                _lastBackupMessage = null;

                _subjectRunInfo?.OnNext(new ProfileRunInfo
                {
                    ProfileId = ProfileId,
                    Status = _status,
                    LastErrorMessage = _lastError?.Message,
                    RestoreMessage = message
                });
            }
            catch
            {
                // L'ambiente di UI/Task potrebbe essere stato chiuso
            }
        }

        /// <summary>
        /// Completes the status subject and the current progress subject, then disposes the private
        /// provider.
        /// </summary>
        public void Dispose()
        {
            _subjectStatus?.OnCompleted();
            _subjectProgress?.OnCompleted();

            _provider?.Dispose();
        }

        /// <summary>
        /// Uses its own ResticProc and the stored config, and never touches the run state or the
        /// lock. The search is case-insensitive on one pattern, and null snapshots are passed
        /// through as given.
        /// </summary>
        public IAsyncEnumerable<FindFileModel> FindFileAsync(string pattern, string[] snapshots = null, CancellationToken cancellationToken = default)
        {
            ResticProc proc = new ResticProc(true, false);
            var resticConfig = CreateResticConfig(_config);
            var find = new ResticFind
            {
                Pattern = [pattern],
                IgnoreCase = true,
                Snapshots = snapshots
            };

            return proc.Find(resticConfig, find, cancellationToken);
        }

        /// <summary>
        /// The snapshot defaults to restic's "latest" keyword. Entries are streamed lazily through
        /// the returned enumerable.
        /// </summary>
        public IAsyncEnumerable<StructModel> BrowseFilesAsync(string path, string snapshot = null, CancellationToken cancellationToken = default)
        {
            ResticProc proc = new ResticProc(true, false);
            var resticConfig = CreateResticConfig(_config);
            var ls = new ResticLs
            {
                Path = path,
                Snapshot = snapshot ?? "latest"
            };

            return proc.Ls(resticConfig, ls, cancellationToken);
        }
    }
}
