/*
 * Immutable request records for finding files, browsing a path and listing known sources; every
 * optional parameter defaults to null.
 */
using System.Collections.Generic;

namespace GalvoTra.Client.BackupEngine.Contracts;

// File Contracts

public record FindFilesRequest(string Term, List<string>? Snapshots = null);

public record BrowseFilesRequest(string Path, string? Snapshot = null);

public record KnownSourcesRequest(List<SourceInfoDto>? UserPaths = null);
