/*
 * Builds the self-update command, whose action resolves a target version and channel, fetches a
 * release manifest through SelfUpdateService, and decides whether to install. Without a requested
 * version, it installs only when IsNewerVersion ranks the manifest version above the current one.
 * With a requested version, it skips only when both versions are equal after NormalizeVersion. The
 * --check option stops after the selected version is printed; otherwise RootGuard.Require must
 * pass before UpdateAsync runs.
 */
using GalvoTra.Client.ConsoleApp.Updates;
using Spectre.Console;
using System.CommandLine;

namespace GalvoTra.Client.ConsoleApp.Commands;

internal static class SelfUpdateCommand
{
    public static Command Build()
    {
        var versionOption = new Option<string>("--version") { Description = "Release version to install." };
        var channelOption = new Option<string>("--channel") { DefaultValueFactory = _ => "stable", Description = "Release channel used when no version is specified." };
        var checkOption = new Option<bool>("--check") { Description = "Only check whether an update is available." };
        var noRestartOption = new Option<bool>("--no-restart") { Description = "Do not restart the systemd agent after updating." };
        var versionArgument = new Argument<string?>("version") { Arity = ArgumentArity.ZeroOrOne, Description = "Release version to install." };

        var command = new Command("self-update", "Check for or install a GalvoTra release.");
        command.Add(versionArgument);
        command.Add(versionOption);
        command.Add(channelOption);
        command.Add(checkOption);
        command.Add(noRestartOption);

        command.SetAction(async parseResult =>
        {
            if (!OperatingSystem.IsLinux())
                throw new PlatformNotSupportedException("self-update is currently supported only on Linux.");

            // The positional argument wins through the null-coalescing operator, so --version is
            // read only when no argument was given.
            var requestedVersion = parseResult.GetValue(versionArgument) ?? parseResult.GetValue(versionOption);
            var channel = parseResult.GetValue(channelOption) ?? "stable";
            var checkOnly = parseResult.GetValue(checkOption);
            var noRestart = parseResult.GetValue(noRestartOption);

            if (!string.IsNullOrWhiteSpace(requestedVersion)
                && parseResult.GetValue(versionArgument) != null
                && parseResult.GetValue(versionOption) != null)
            {
                throw new ArgumentException("Specify the release version either as an argument or with --version, not both.");
            }

            // One client serves both the manifest request and the update; its ten-minute timeout
            // applies to each request, and it is disposed when the action ends.
            using var httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };
            var service = new SelfUpdateService(httpClient);

            var manifest = await service.GetManifestAsync(requestedVersion, channel, CancellationToken.None);
            var currentVersion = service.GetCurrentVersion();

            // Example: current "1.2.0-beta" and manifest "1.2.0" share a core, but the current one
            // is a prerelease, so the update proceeds.
            if (string.IsNullOrWhiteSpace(requestedVersion)
                && !IsNewerVersion(currentVersion, manifest.Version))
            {
                AnsiConsole.MarkupLine($"[green]GalvoTra {Markup.Escape(currentVersion)} is already at or newer than {Markup.Escape(manifest.Version)}.[/]");
                return;
            }

            // An explicit version is checked only for equality, not ordering, so older releases
            // can be installed; "1.2.0+a" and "1.2.0+b" count as already installed.
            if (!string.IsNullOrWhiteSpace(requestedVersion)
                && string.Equals(NormalizeVersion(currentVersion), NormalizeVersion(manifest.Version),
                    StringComparison.OrdinalIgnoreCase))
            {
                AnsiConsole.MarkupLine("[green]GalvoTra " + Markup.Escape(manifest.Version) + " is already installed.[/]");
                return;
            }

            AnsiConsole.MarkupLine("[green]Selected GalvoTra version:[/] " + Markup.Escape(manifest.Version));
            if (checkOnly)
                return;

            // Root is required only after the --check return, so checking needs no elevated
            // rights.
            RootGuard.Require("galvotra self-update");
            await service.UpdateAsync(manifest, noRestart, CancellationToken.None);
            AnsiConsole.MarkupLine("[green]GalvoTra updated successfully.[/]");
        });

        return command;
    }

    private static bool IsNewerVersion(string current, string candidate)
    {
        var currentNormalized = NormalizeVersion(current);
        var candidateNormalized = NormalizeVersion(candidate);

        try
        {
            var currentCore = ParseCore(currentNormalized);
            var candidateCore = ParseCore(candidateNormalized);
            var comparison = candidateCore.CompareTo(currentCore);
            if (comparison != 0)
                return comparison > 0;

            // Equal cores count as newer only when going from a prerelease to a release; for
            // example, "1.2.0-rc1" and "1.2.0-rc2" give false.
            return currentNormalized.Contains('-') && !candidateNormalized.Contains('-');
        }
        catch (Exception e) when (e is FormatException or ArgumentException or OverflowException)
        {
            // A core that Version.Parse rejects, such as a bare "2", makes any case-insensitive
            // difference count as newer.
            return !string.Equals(current, candidate, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Drops build metadata after the first '+', e.g. "1.2.0+sha" becomes "1.2.0".
    /// </summary>
    private static string NormalizeVersion(string version) => version.Split('+')[0];

    /// <summary>
    /// Keeps the text before the first '-', so "1.2.0-rc1" parses as 1.2.0.
    /// </summary>
    private static Version ParseCore(string value) => Version.Parse(value.Split('-')[0]);
}
