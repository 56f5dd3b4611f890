/*
 * Registers the version, source, watch and self-update commands and returns the exit code of the
 * one the arguments select.
 */
using System.CommandLine;
using GalvoTra.Client.ConsoleApp.Commands;

var root = new RootCommand("GalvoTra backup client.")
{
    VersionCommand.Build(),
    SourceCommand.Build(),
    WatchCommand.Build(),
    SelfUpdateCommand.Build()
};
return await root.Parse(args).InvokeAsync();
