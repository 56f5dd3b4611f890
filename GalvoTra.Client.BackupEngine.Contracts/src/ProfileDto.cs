/*
 * A backup profile as the agent's API returns it: what it backs up and excludes, when it runs, and
 * its last and last successful runs.
 */
using System.Collections.Generic;

namespace GalvoTra.Client.BackupEngine.Contracts;

public record ProfileDto(
    string Id,
    string? ServerId,
    string? Title,
    string? RestUsername,
    string? RestServer,
    List<string> Paths,
    List<string> Excludes,
    List<ScheduleDto> Schedule,
    ProfileLastRunDto? LastRun,
    ProfileLastRunDto? LastSuccessfulRun,
    bool UseFsSnapshot,
    string ResticHostName);
