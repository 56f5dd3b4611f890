/*
 * Marks a known source as undefined (default), recommended or selected.
 */
namespace GalvoTra.Client.BackupEngine.Models;

public enum KnownSourceRecommendationLevel
{
    Undefined,
    Recommended,
    Selected
}
