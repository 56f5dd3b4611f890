namespace GalvoTra.Client.BackupEngine.Models;

/// <summary>
/// Faked as if it were a mapped user, may not really be if it is serversided or running as a service.
/// </summary>
/// <param name="Path"></param>
/// <param name="UserName"></param>
public record class UserSourceInfo(string Name, string Path, string UserName)
{
}
