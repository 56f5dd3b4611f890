/*
 * Immutable description of a suggested backup path, with its priority and recommendation level
 * fixed by the constructor and exposed only through get-only properties.
 */
namespace GalvoTra.Client.BackupEngine.Models;

public class KnownSourceModel
{
    public KnownSourceModel(string path, string description, KnownSourcePriority priority, KnownSourceRecommendationLevel recommendationLevel)
    {
        Path = path;
        Description = description;
        Priority = priority;
        RecommendationLevel = recommendationLevel;
    }

    public string Description { get; }

    public KnownSourcePriority Priority { get; }

    public KnownSourceRecommendationLevel RecommendationLevel { get; }

    public string Path { get; }
}
