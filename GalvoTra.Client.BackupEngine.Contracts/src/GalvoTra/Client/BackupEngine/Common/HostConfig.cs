namespace GalvoTra.Client.BackupEngine.Common;

/// <summary>
/// cc.json: where the agent listens, its API token and the root CA that signed its certificate.
/// </summary>
public class HostConfig
{
    public string[] Urls { get; set; } = [];
    public string? ApiToken { get; set; }
    public byte[] RootCA { get; set; } = [];
}
