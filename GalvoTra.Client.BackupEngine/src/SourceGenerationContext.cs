using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalvoTra.Client.BackupEngine
{
    [JsonSourceGenerationOptions(
        PropertyNameCaseInsensitive = true,
        PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
    [JsonSerializable(typeof(Common.HostConfig))]
    [JsonSerializable(typeof(Common.Models.AgentStartModel))]
    [JsonSerializable(typeof(Common.Models.AgentStartResultModel))]
    [JsonSerializable(typeof(Common.Models.AgentProgressModel))]
    [JsonSerializable(typeof(Common.Models.AgentProgressResultModel))]
    [JsonSerializable(typeof(Common.Models.AgentFailedModel))]
    [JsonSerializable(typeof(Services.ProfileConfig))]
    [JsonSerializable(typeof(List<Services.ProfileConfig>))]
    [JsonSerializable(typeof(Common.Models.AgentCommandsModel))]
    [JsonSerializable(typeof(Common.Models.AgentAckCommandsModel))]
    [JsonSerializable(typeof(Common.Models.StorageInfoModel))]
    public partial class SourceGenerationContext : JsonSerializerContext
    {
    }
}
