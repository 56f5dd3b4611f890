/*
 * Record pairing a ProfileChangeType with a ProfileDto; records compare these by value.
 */
using GalvoTra.Client.BackupEngine.Models;

namespace GalvoTra.Client.BackupEngine.Contracts;

public record ProfileChangeNotification(ProfileChangeType Type, ProfileDto Profile);
