/*
 * Overrides the storage manager URL from GALVOTRA_STORAGE_MANAGER_URL when that is not blank, then
 * runs the agent host until shutdown.
 */
using GalvoTra.Client.BackupEngine;

var storageManagerUrl = Environment.GetEnvironmentVariable("GALVOTRA_STORAGE_MANAGER_URL");
if (!string.IsNullOrWhiteSpace(storageManagerUrl))
    MyConstants.StorageManagerUrl = storageManagerUrl;

await using var host = new GalvoTraHost();
await host.StartAsync(args);
await host.WaitForShutdownAsync();
