/*
 * Finds suggested backup sources for the given user sources and hands each one to an async
 * observer callback.
 */
using GalvoTra.Client.BackupEngine.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalvoTra.Client.BackupEngine.Services;

public interface IKnownSourceProvider
{
    Task FindKnownSourcesAsync(UserSourceInfo[] userSources, Func<KnownSourceModel, Task> observer, CancellationToken cancellationToken = default);
}
