/*
 * Builds the "version" command, which prints ApplicationVersion.Current in green and escapes it so
 * that markup brackets show as plain text.
 */
namespace GalvoTra.Client.ConsoleApp.Commands;

using System.CommandLine;
using Spectre.Console;

internal static class VersionCommand
{
    public static Command Build()
    {
        var command = new Command("version", "Show the installed GalvoTra version.");
        command.SetAction(_ =>
        {
            AnsiConsole.MarkupLine($"GalvoTra [green]{Markup.Escape(ApplicationVersion.Current)}[/]");
        });
        return command;
    }
}
