using System;

namespace GalvoTra.Client.BackupEngine.Models;

public class ProfileChangedModel
{
    /// <summary>
    /// Must be a shared copy between servers
    /// </summary>
    public required ProfileModel Profile { get; set; }

    /// <summary>
    /// Required even for Deleted, so a full Profile must always accompany the change.
    /// </summary>
    public required ProfileChangeType Type { get; set; }
}

public enum ProfileChangeType
{
    Added,
    Updated,
    Deleted
}
