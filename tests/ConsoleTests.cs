/*
 * Runs the console app's commands inside the test process against the shared agent and captures
 * their output. InvokeAsync sends both Console.Out and Spectre's AnsiConsole to one StringWriter,
 * with ANSI and interaction off, so the output is plain text. It then puts the original
 * Console.Out back. The watch test runs the command in the background, starts a backup, and stops
 * the command with SIGINT sent to the test process itself.
 */
using System.CommandLine;
using System.Diagnostics;
using GalvoTra.Client.ConsoleApp;
using GalvoTra.Client.ConsoleApp.Commands;
using Spectre.Console;
using Xunit;

namespace GalvoTra.Tests;

/// <summary>
/// Runs galvotra's commands in-process, as its Program.cs joins them, against the test agent.
/// </summary>
[Collection("agent")]
public class ConsoleTests(AgentFixture agent)
{
    /// <summary>
    /// The collection initializer adds each command as a subcommand of the root.
    /// </summary>
    private static RootCommand Galvotra() =>
        [VersionCommand.Build(), SourceCommand.Build(), WatchCommand.Build(), SelfUpdateCommand.Build()];

    public static async Task<(int ExitCode, string Output)> InvokeAsync(params string[] args)
    {
        var output = new StringWriter();
        // The original writer is kept so the finally block can restore it, even when the command
        // throws.
        var console = Console.Out;
        Console.SetOut(output);
        AnsiConsole.Console = AnsiConsole.Create(new AnsiConsoleSettings
        {
            Out = new AnsiConsoleOutput(output), Ansi = AnsiSupport.No, Interactive = InteractionSupport.No
        });
        // Tall enough for the watch table to show every profile that the tests made.
        AnsiConsole.Console.Profile.Height = 1000;
        try
        {
            // Output and error share the writer, so parse errors also appear in the returned text.
            var exitCode = await Galvotra().Parse(args).InvokeAsync(new InvocationConfiguration { Output = output, Error = output });
            return (exitCode, output.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public async Task Version_prints_the_version()
    {
        var (exitCode, output) = await InvokeAsync("version");

        Assert.Equal(0, exitCode);
        Assert.Contains($"GalvoTra {ApplicationVersion.Current}", output);
    }

    [Fact]
    public async Task Source_discover_marks_the_suggested_sources()
    {
        var (exitCode, output) = await InvokeAsync("source", "discover");

        Assert.Equal(0, exitCode);
        var lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // Suggested sources start with "* ", and the rest start with two spaces, as the /etc line
        // shows.
        Assert.Contains(lines, x => x.StartsWith("* /"));
        Assert.Contains("  /etc | Cartella di sistema", lines);
    }

    [Fact]
    public async Task Watch_shows_each_profile_until_interrupted()
    {
        var profile = (await agent.CreateProfileAsync(AgentFixture.NewRepository(), AgentFixture.NewSourceFolder("a.txt")))!;

        var watch = InvokeAsync("watch");
        // The pause lets the watch command draw its table before the run starts.
        await Task.Delay(3000);
        await agent.RunAsync(profile.Id, () => agent.Client.RunProfileAsync(profile.Id));
        await Task.Delay(1000);
        // Ctrl+C
        Process.Start("kill", ["-INT", Environment.ProcessId.ToString()]).WaitForExit();
        var (exitCode, output) = await watch.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.Equal(0, exitCode);
        // A profile's row starts with the first 9 characters of its id between table borders.
        var row = $"│ {profile.Id[..9]} │ ";
        Assert.Contains(row + "Running", output);
        // The text after the last occurrence of the row must start with Idle, so the final redraw
        // came after the run ended, while an earlier one showed Running.
        Assert.StartsWith("Idle", output[(output.LastIndexOf(row) + row.Length)..]);
    }
}
