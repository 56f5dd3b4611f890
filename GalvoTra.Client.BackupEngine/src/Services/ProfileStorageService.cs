/*
 * Stores backup profiles as a JSON list in profiles.json under a configuration directory and
 * announces each add, update and delete through an observable stream. SaveProfile, RemoveProfile
 * and SaveLastRun each hold one lock while they read the whole list, change it and write it back.
 * SaveProfiles writes to a temporary file first and then moves it over the old one. ProfileConfig
 * and ProfileLastRunInfo are the stored shapes. The static Protect and Unprotect turn a string
 * into a storable text form and back, using Windows DPAPI only when running on Windows.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Text.Json;
using GalvoTra.Client.BackupEngine.Models;

namespace GalvoTra.Client.BackupEngine.Services;

public class ProfileChange
{
    public required ProfileConfig Profile { get; set; }
    public required ProfileChangeType Type { get; set; }
}

public class ProfileStorageService
{
    private readonly string _configDir;
    /// <summary>
    /// Serializes every load-change-save cycle on profiles.json within this instance; it does
    /// nothing to coordinate with other processes or other instances.
    /// </summary>
    private readonly System.Threading.Lock _lockSave = new();
    private readonly Subject<ProfileChange> _subjectChanges;

    public ProfileStorageService(string configDir)
    {
        _configDir = configDir;
        _subjectChanges = new Subject<ProfileChange>();

        Directory.CreateDirectory(_configDir);
    }

    /// <summary>
    /// Concat with Never means a completion of the subject is never passed on, so subscribers keep
    /// receiving changes and see no OnCompleted; errors still pass through.
    /// </summary>
    public IObservable<ProfileChange> Changed =>
        Observable.Concat(_subjectChanges, Observable.Never<ProfileChange>());

    private string GetProfilesPath()
    {
        return Path.Combine(_configDir, "profiles.json");
    }

    /// <summary>
    /// With throwIfUnreadable false, any IOException or JsonException yields an empty list; with
    /// true, the exception reaches the caller, but a missing file still returns an empty list.
    /// </summary>
    public List<ProfileConfig> LoadProfiles(bool throwIfUnreadable = false)
    {
        var path = GetProfilesPath();
        if (!File.Exists(path))
        {
            return [];
        }

        // A missing, unreadable or malformed file all read as an empty list. A save or a removal
        // asks for the error instead, so neither overwrites profiles that it could not read.
        try
        {
            using var fileStream = File.OpenRead(path);
            return JsonSerializer.Deserialize(fileStream,
                SourceGenerationContext.Default.ListProfileConfig) ?? [];
        }
        catch (IOException) when (!throwIfUnreadable)
        {
            return [];
        }
        catch (JsonException) when (!throwIfUnreadable)
        {
            return [];
        }
    }

    private void SaveProfiles(List<ProfileConfig> profiles)
    {
        var path = GetProfilesPath();
        // The JSON goes to a sibling ".tmp" file first, so a failure while serializing leaves the
        // existing profiles.json untouched.
        var pathTemp = path + ".tmp";
        using (var fileStream = File.Create(pathTemp))
        {
            JsonSerializer.Serialize(fileStream, profiles,
                SourceGenerationContext.Default.ListProfileConfig);
        }

        // Overwrite is true so the move replaces the previous profiles.json instead of throwing
        // because it exists.
        File.Move(pathTemp, path, true);
    }

    /// <summary>
    /// Matches by Id only; if no stored profile has that Id, nothing is written and no event is
    /// raised.
    /// </summary>
    public void RemoveProfile(ProfileConfig profile)
    {
        var idx = -1;
        lock (_lockSave)
        {
            var profiles = LoadProfiles(throwIfUnreadable: true);
            idx = profiles.FindIndex(x => x.Id == profile.Id);
            if (idx >= 0)
            {
                profiles.RemoveAt(idx);
                SaveProfiles(profiles);
            }
        }

        // Raised after the lock is released, so subscribers that take their own locks do not run
        // inside this one.
        if (idx >= 0)
        {
            _subjectChanges.OnNext(new ProfileChange
            {
                Profile = profile, Type = ProfileChangeType.Deleted
            });
        }
    }

    /// <summary>
    /// Upserts by Id: an existing entry is replaced by this instance as a whole, otherwise it is
    /// appended, and the event type (Updated or Added) follows which branch ran.
    /// </summary>
    public void SaveProfile(ProfileConfig profile)
    {
        var idx = -1;
        lock (_lockSave)
        {
            var profiles = LoadProfiles(throwIfUnreadable: true);
            idx = profiles.FindIndex(x => x.Id == profile.Id);
            if (idx >= 0)
            {
                profiles[idx] = profile;
            }
            else
            {
                profiles.Add(profile);
            }

            SaveProfiles(profiles);
        }

        if (idx >= 0)
        {
            _subjectChanges.OnNext(new ProfileChange
            {
                Profile = profile, Type = ProfileChangeType.Updated
            });
        }
        else
        {
            _subjectChanges.OnNext(new ProfileChange
            {
                Profile = profile, Type = ProfileChangeType.Added
            });
        }
    }

    [return: NotNullIfNotNull(nameof(data))]
    public static string Protect(string? data)
    {
        data ??= string.Empty;

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // Fresh random entropy for each call means the same input gives a different output
            // each time; the entropy is stored alongside so Unprotect can supply it.
            var entropy = System.Security.Cryptography.RandomNumberGenerator.GetBytes(32);
            var cipherBytes = System.Security.Cryptography.ProtectedData.Protect(
                System.Text.Encoding.UTF8.GetBytes(data), entropy,
                System.Security.Cryptography.DataProtectionScope.LocalMachine);
            // Base64 never contains ':', so this separator splits the value into exactly two parts
            // again in Unprotect.
            return Convert.ToBase64String(entropy) + ":" + Convert.ToBase64String(cipherBytes);
        }

        // Off Windows the value is only Base64-encoded UTF-8, with no encryption.
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data));
    }

    [return: NotNullIfNotNull(nameof(cypher))]
    public static string? Unprotect(string? cypher)
    {
        // Null, empty or whitespace input returns null instead of throwing.
        if (string.IsNullOrWhiteSpace(cypher))
        {
            return null;
        }

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // A value produced by the non-Windows branch of Protect has no ':', so reading it here
            // on Windows throws.
            var cipherParts = cypher.Split(':');
            if (cipherParts.Length != 2)
            {
                throw new InvalidOperationException("Cypher must have exactly two parts.");
            }

            var entropy = Convert.FromBase64String(cipherParts[0]);
            var cipherBytes = System.Security.Cryptography.ProtectedData.Unprotect(
                Convert.FromBase64String(cipherParts[1]), entropy,
                System.Security.Cryptography.DataProtectionScope.LocalMachine);
            return System.Text.Encoding.UTF8.GetString(cipherBytes);
        }

        return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(cypher));
    }

    /// <summary>
    /// Records the outcome of one run on the stored profile; an unknown profileId is ignored
    /// silently.
    /// </summary>
    internal void SaveLastRun(string profileId, bool success,
        ResticCommon.Models.BackupSummaryModel? summary, Exception? exception,
        DateTime dateStart, DateTime dateEnd)
    {
        lock (_lockSave)
        {
            // Reads without throwIfUnreadable, so an unreadable file yields no profile and the
            // method returns without writing.
            var profiles = LoadProfiles();
            var profile = profiles.FirstOrDefault(x => x.Id == profileId);
            if (profile == null)
            {
                return;
            }

            // Canceled is derived from the exception type, so a run can be both not successful and
            // canceled.
            profile.LastRun = new ProfileLastRunInfo
            {
                IsSuccess = success,
                IsCanceled = exception is OperationCanceledException,
                Summary = summary,
                ErrorMessage = exception?.Message,
                ErrorDetails = exception?.ToString(),
                DateStart = dateStart,
                DateEnd = dateEnd
            };

            if (profile.LastRun.IsSuccess)
            {
                // LastSuccessfulRun is only overwritten on success, so after a failure it still
                // holds the previous good run.
                profile.LastSuccessfulRun = profile.LastRun;
            }

            // Calls SaveProfile while still holding _lockSave, so the same thread enters the lock
            // again and the Updated event is raised inside the outer hold.
            SaveProfile(profile);
        }
    }
}

public class ProfileConfig
{
    public required string Id { get; set; }
    public required string ResticRepository { get; set; }
    public required string ResticPassword { get; set; }
    public string[] Paths { get; set; } = [];
    public string[] Excludes { get; set; } = [];
    public string? ServerId { get; set; }
    public string? Title { get; set; }
    public string? RestUsername { get; set; }
    public string? RestServer { get; set; }
    public string? ResticHostName { get; set; }

    public List<ScheduleInfo> Schedule { get; set; } = [];
    public ProfileLastRunInfo? LastRun { get; set; }
    public ProfileLastRunInfo? LastSuccessfulRun { get; set; }

    public bool UseFsSnapshot { get; set; } = true;

    /// <summary>
    /// Arrays are copied with ToArray and each schedule entry through its own Clone, so changing a
    /// clone's collections leaves the original's unchanged.
    /// </summary>
    public ProfileConfig Clone()
    {
        return new ProfileConfig
        {
            Id = Id,
            ResticRepository = ResticRepository,
            ResticPassword = ResticPassword,
            Paths = Paths.ToArray(),
            Excludes = Excludes.ToArray(),
            ServerId = ServerId,
            Title = Title,
            RestUsername = RestUsername,
            RestServer = RestServer,
            ResticHostName = ResticHostName,
            Schedule = Schedule.ConvertAll(x => x.Clone()),
            LastRun = LastRun?.Clone(),
            LastSuccessfulRun = LastSuccessfulRun?.Clone(),
            UseFsSnapshot = UseFsSnapshot
        };
    }
}

public class ProfileLastRunInfo
{
    public ResticCommon.Models.BackupSummaryModel? Summary { get; set; }
    public DateTime DateStart { get; set; }
    public DateTime DateEnd { get; set; }
    public bool IsSuccess { get; set; }
    public string? ErrorMessage { get; set; }
    public string? ErrorDetails { get; set; }
    public bool IsCanceled { get; set; }

    internal ProfileLastRunInfo Clone()
    {
        return new ProfileLastRunInfo
        {
            Summary = Summary,
            DateStart = DateStart,
            DateEnd = DateEnd,
            IsSuccess = IsSuccess,
            ErrorMessage = ErrorMessage,
            ErrorDetails = ErrorDetails,
            IsCanceled = IsCanceled
        };
    }
}
