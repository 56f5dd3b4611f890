// Stand-in for the restic library's runner: each call starts the restic program with --json and
// streams what it prints as models.
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using ResticCommon;
using ResticCommon.Commands;
using ResticCommon.Models;

namespace ResticRunner;

/// <param name="json">Adds --json, so restic prints what the models read.</param>
/// <param name="progress">False adds --quiet, so restic prints no progress.</param>
public class ResticProc(bool json, bool progress)
{
    public IAsyncEnumerable<BackupMessageModel> Backup(ResticConfiguration config, ResticBackup backup, CancellationToken cancellationToken = default)
    {
        List<string> args = ["backup"];
        AddOption(args, "--host", backup.Host);
        AddOption(args, "--iexclude-file", backup.IExcludeFile);
        if (backup.UseFsSnapshot)
            args.Add("--use-fs-snapshot");
        args.AddRange(backup.Paths);
        return Run(config, args, Lines(ResticJsonContext.Default.BackupMessageModel), cancellationToken)
            .Where(x => x is BackupStatusModel or BackupSummaryModel);
    }

    /// <summary>
    /// Restores the latest snapshot; restic 0.14 prints no JSON while restoring, so then nothing
    /// is streamed.
    /// </summary>
    public IAsyncEnumerable<RestoreMessageModel> Restore(ResticConfiguration config, ResticRestore restore, CancellationToken cancellationToken = default)
    {
        List<string> args = ["restore", "latest"];
        AddOption(args, "--target", restore.Target);
        foreach (var include in restore.IInclude ?? [])
            AddOption(args, "--iinclude", include);
        return Run(config, args, Lines(ResticJsonContext.Default.RestoreMessageModel), cancellationToken)
            .Where(x => x is RestoreStatusModel or RestoreSummaryModel);
    }

    /// <summary>
    /// restic find names only the snapshot's id, so the snapshots' dates are read first.
    /// </summary>
    public async IAsyncEnumerable<FindFileModel> Find(ResticConfiguration config, ResticFind find, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        var dates = new Dictionary<string, DateTimeOffset>();
        await foreach (var snapshot in Run(config, ["snapshots"], Array(ResticJsonContext.Default.SnapshotInfo), cancellationToken))
            dates[snapshot.Id] = snapshot.Time;

        List<string> args = ["find"];
        if (find.IgnoreCase)
            args.Add("--ignore-case");
        foreach (var snapshot in find.Snapshots ?? [])
            AddOption(args, "--snapshot", snapshot);
        args.AddRange(find.Pattern);
        await foreach (var result in Run(config, args, Array(ResticJsonContext.Default.FindResult), cancellationToken))
        {
            foreach (var match in result.Matches)
            {
                yield return new FindFileModel
                {
                    Path = match.Path,
                    LastModifiedTime = match.Mtime,
                    Size = match.Size ?? 0,
                    ShortSnapshotId = result.Snapshot[..Math.Min(8, result.Snapshot.Length)],
                    SnapshotDate = dates.GetValueOrDefault(result.Snapshot)
                };
            }
        }
    }

    /// <summary>
    /// Lists the entries of one folder, not recursively; restic also prints the snapshot itself,
    /// which comes as a plain StructModel.
    /// </summary>
    public IAsyncEnumerable<StructModel> Ls(ResticConfiguration config, ResticLs ls, CancellationToken cancellationToken = default)
    {
        List<string> args = ["ls", ls.Snapshot ?? "latest"];
        if (ls.Path != null)
            args.Add(ls.Path);
        return Run(config, args, Lines(ResticJsonContext.Default.StructModel), cancellationToken);
    }

    private static void AddOption(List<string> args, string name, string? value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            args.Add(name);
            args.Add(value);
        }
    }

    private async IAsyncEnumerable<T> Run<T>(ResticConfiguration config, List<string> args,
        Func<StreamReader, CancellationToken, IAsyncEnumerable<T>> read,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        var info = new ProcessStartInfo("restic")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        if (json)
            info.ArgumentList.Add("--json");
        if (!progress)
            info.ArgumentList.Add("--quiet");
        foreach (var arg in args)
            info.ArgumentList.Add(arg);
        info.Environment["RESTIC_REPOSITORY"] = config.Repository;
        info.Environment["RESTIC_PASSWORD"] = config.Password;
        foreach (var (key, value) in config.Environment ?? [])
            info.Environment[key] = value;

        using var process = Process.Start(info)!;
        var stderr = process.StandardError.ReadToEndAsync(CancellationToken.None);
        try
        {
            await foreach (var item in read(process.StandardOutput, cancellationToken))
                yield return item;
            await process.WaitForExitAsync(cancellationToken);
        }
        finally
        {
            // A cancelled or abandoned enumeration ends restic too.
            if (!process.HasExited)
                process.Kill(true);
        }

        if (process.ExitCode != 0)
        {
            var error = (await stderr).Trim();
            throw new InvalidOperationException(error.Length > 0 ? error : $"restic exit code {process.ExitCode}");
        }
    }

    private static Func<StreamReader, CancellationToken, IAsyncEnumerable<T>> Lines<T>(JsonTypeInfo<T> typeInfo) =>
        (reader, cancellationToken) => ReadLines(reader, typeInfo, cancellationToken);

    private static async IAsyncEnumerable<T> ReadLines<T>(StreamReader reader, JsonTypeInfo<T> typeInfo,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        while (await reader.ReadLineAsync(cancellationToken) is { } line)
        {
            // Plain text, such as restore's first line, is not a message.
            if (line.StartsWith('{'))
                yield return JsonSerializer.Deserialize(line, typeInfo)!;
        }
    }

    private static Func<StreamReader, CancellationToken, IAsyncEnumerable<T>> Array<T>(JsonTypeInfo<T> typeInfo) =>
        (reader, cancellationToken) => JsonSerializer.DeserializeAsyncEnumerable(reader.BaseStream, typeInfo, cancellationToken)!;
}

internal record SnapshotInfo(string Id, DateTimeOffset Time);

internal record FindMatch(string Path, DateTimeOffset Mtime, long? Size);

internal record FindResult(List<FindMatch> Matches, string Snapshot);

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower, AllowOutOfOrderMetadataProperties = true)]
[JsonSerializable(typeof(BackupMessageModel))]
[JsonSerializable(typeof(RestoreMessageModel))]
[JsonSerializable(typeof(StructModel))]
[JsonSerializable(typeof(SnapshotInfo))]
[JsonSerializable(typeof(FindResult))]
internal partial class ResticJsonContext : JsonSerializerContext;
