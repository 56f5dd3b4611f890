using GalvoTra.Client.BackupEngine.Common;
using GalvoTra.Client.BackupEngine.Common.Models;
using GalvoTra.Client.BackupEngine.Models;
using GalvoTra.Client.BackupEngine.Services;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GalvoTra.Client.BackupEngine;

[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase
)]
[JsonSerializable(typeof(HostConfig))]
[JsonSerializable(typeof(AgentStartModel))]
[JsonSerializable(typeof(AgentStartResultModel))]
[JsonSerializable(typeof(AgentProgressModel))]
[JsonSerializable(typeof(AgentProgressResultModel))]
[JsonSerializable(typeof(AgentFailedModel))]
[JsonSerializable(typeof(ProfileConfig))]
[JsonSerializable(typeof(List<ProfileConfig>))]
[JsonSerializable(typeof(AgentCommandsModel))]
[JsonSerializable(typeof(AgentAckCommandsModel))]
[JsonSerializable(typeof(StorageInfoModel))]
public partial class SourceGenerationContext : JsonSerializerContext
{

}
