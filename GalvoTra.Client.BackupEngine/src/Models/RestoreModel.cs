namespace GalvoTra.Client.BackupEngine.Models;

public class RestoreModel
{
    /// <summary>
    /// Target and Include both default to null.
    /// </summary>
    public string Target { get; set; }

    /// <summary>
    /// Wilcards can be used
    /// </summary>
    public string[] Include { get; set; }
}
