/*
 * Builds the "source discover" command, which streams the known backup sources from the agent
 * service and prints one line per source.
 */
namespace GalvoTra.Client.ConsoleApp.Commands;

using System.CommandLine;
using GalvoTra.Client.BackupEngine.Contracts;
using GalvoTra.Client.ConsoleApp.Services;

internal static class SourceCommand
{
    public static Command Build()
    {
        var source = new Command("source", "Discover known backup sources on this machine.");

        var discover = new Command("discover", "List source paths detected by the agent.");
        discover.SetAction(async _ =>
        {
            using var svc = new ConsoleAppService();
            // A null filter is passed to the request, and each entry is printed as soon as the
            // stream yields it.
            await foreach (var entry in svc.StreamKnownSourcesAsync(new KnownSourcesRequest(null)))
            {
                // Suggested sources get a leading asterisk and the rest a space, so the paths stay
                // aligned.
                var marker = entry.Suggested ? "*" : " ";
                Console.WriteLine($"{marker} {entry.Path} | {entry.Description}");
            }
        });

        source.Add(discover);
        return source;
    }
}
