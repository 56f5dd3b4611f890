/*
 * Builds the "watch" command, a live terminal table of backup and restore progress. RunAsync
 * subscribes to the agent's run notifications and keeps only the latest one for each profile.
 * After each notification it rebuilds the whole table with RefreshTable and redraws it. Ctrl+C
 * cancels the stream and ends the display without ending the process.
 */
namespace GalvoTra.Client.ConsoleApp.Commands;

using System.CommandLine;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.BackupEngine.Models;
using GalvoTra.Client.ConsoleApp.Services;
using Spectre.Console;

internal static class WatchCommand
{
    public static Command Build()
    {
        var command = new Command("watch", "Monitor running backups and restores in real time.");
        command.SetAction(async _ => await RunAsync());
        return command;
    }

    private static async Task RunAsync()
    {
        using var svc = new ConsoleAppService();

        AnsiConsole.MarkupLine("[grey]Connecting to agent… Press Ctrl+C to exit.[/]");
        AnsiConsole.WriteLine();

        var cts = new CancellationTokenSource();
        // Setting e.Cancel keeps the process alive, so Ctrl+C only cancels the token and the
        // stream ends through the catch below.
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; cts.Cancel(); };

        // Each newer notification for a profile ID replaces the earlier one, so each profile gets
        // exactly one row.
        var states = new Dictionary<string, ProfileRunNotification>();

        var table = new Table();
        table.AddColumn("Profile", c => c.Width(24));
        table.AddColumn("Status", c => c.Width(16));
        table.AddColumn("%", c => c.Width(8).RightAligned());
        table.AddColumn("Files", c => c.Width(12).RightAligned());
        table.AddColumn("Bytes", c => c.Width(14).RightAligned());
        table.AddColumn("ETA", c => c.Width(10));
        table.AddColumn("Current file", c => c.Width(30));

        await AnsiConsole.Live(table)
            .AutoClear(false)
            .StartAsync(async ctx =>
            {
                try
                {
                    // The cancellation raised when Ctrl+C stops the stream is swallowed, so the
                    // command returns normally and leaves the last table on screen.
                    await foreach (var notification in svc.WatchRuns(cts.Token))
                    {
                        states[notification.ProfileId] = notification;
                        RefreshTable(table, states);
                        ctx.Refresh();
                    }
                }
                catch (OperationCanceledException) { }
            });
    }

    private static void RefreshTable(Table table,
        Dictionary<string, ProfileRunNotification> states)
    {
        // Every row is rebuilt from the stored states on each call rather than updated in place.
        table.Rows.Clear();

        // Ordering by profile ID keeps rows in a stable position between redraws.
        foreach (var (profileId, n) in states.OrderBy(kv => kv.Key))
        {
            var statusLabel = n.Status switch
            {
                ProfileStatus.Idle      => "[grey]Idle[/]",
                ProfileStatus.StartingBackup  => "[yellow]Starting…[/]",
                ProfileStatus.RunningBackup   => "[green]Running[/]",
                ProfileStatus.StartingRestore => "[yellow]Restoring…[/]",
                ProfileStatus.RunningRestore  => "[green]Restoring[/]",
                _                       => n.Status.ToString()
            };

            var pct    = "-";
            var files  = "-";
            var bytes  = "-";
            var eta    = "-";
            var path   = n.Message ?? "";

            // Backup progress takes precedence. Restore figures are shown only when there is no
            // backup status, and the restore branch leaves the path as the notification message.
            if (n.BackupStatus is { } b)
            {
                pct   = b.PercentDone is { } pd ? $"{pd:P1}" : "-";
                files = $"{b.FilesDone:N0} / {b.TotalFiles:N0}";
                bytes = $"{FormatBytes(b.BytesDone)} / {FormatBytes(b.TotalBytes)}";
                eta   = b.Remaining is { } r ? FormatDuration(r) : "-";
                path  = b.CurrentFiles.Count > 0 ? b.CurrentFiles[0] : path;
            }
            else if (n.RestoreStatus is { } r)
            {
                pct   = $"{r.PercentDone:P1}";
                files = $"{r.FilesRestored:N0} / {r.TotalFiles:N0}";
                bytes = $"{FormatBytes(r.BytesRestored)} / {FormatBytes(r.TotalBytes)}";
                eta   = FormatDuration(r.Remaining);
            }

            // The profile ID and path are escaped because they may contain markup brackets. The
            // status label is passed through unescaped so its colour tags render.
            table.AddRow(
                Markup.Escape(profileId),
                statusLabel,
                pct,
                files,
                bytes,
                eta,
                Markup.Escape(path)
            );
        }

        if (states.Count == 0)
        {
            table.AddRow("[grey]—[/]", "[grey]Idle[/]", "-", "-", "-", "-", "[grey]Waiting for activity…[/]");
        }
    }

    /// <summary>
    /// Uses binary units: 1536 bytes gives 1.50 KB, and anything under 1024 is shown as whole
    /// bytes.
    /// </summary>
    private static string FormatBytes(long b) => b switch
    {
        >= 1L << 40 => $"{b / (double)(1L << 40):F2} TB",
        >= 1L << 30 => $"{b / (double)(1L << 30):F2} GB",
        >= 1L << 20 => $"{b / (double)(1L << 20):F2} MB",
        >= 1L << 10 => $"{b / (double)(1L << 10):F2} KB",
        _           => $"{b} B"
    };

    /// <summary>
    /// Picks the largest unit that reaches 1: 90 minutes gives "1.5h", 100 seconds gives "2m"
    /// because the minutes are rounded, and 45 seconds gives "45s".
    /// </summary>
    private static string FormatDuration(TimeSpan? d)
    {
        if (d is null) return "-";
        return d.Value.TotalHours >= 1 ? $"{d.Value.TotalHours:F1}h"
             : d.Value.TotalMinutes >= 1 ? $"{d.Value.TotalMinutes:F0}m"
             : $"{d.Value.TotalSeconds:F0}s";
    }
}
