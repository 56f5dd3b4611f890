using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GalvoTra.Client.BackupEngine.Contracts;

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, WriteIndented = false)]
[JsonSerializable(typeof(ProfileDto))]
[JsonSerializable(typeof(List<ProfileDto>))]
[JsonSerializable(typeof(ScheduleDto))]
[JsonSerializable(typeof(List<ScheduleDto>))]
[JsonSerializable(typeof(ProfileLastRunDto))]
[JsonSerializable(typeof(BackupSummaryDto))]
[JsonSerializable(typeof(BackupStatusDto))]
[JsonSerializable(typeof(RestoreSummaryDto))]
[JsonSerializable(typeof(RestoreStatusDto))]
[JsonSerializable(typeof(NodeDto))]
[JsonSerializable(typeof(List<NodeDto>))]
[JsonSerializable(typeof(KnownSourceDto))]
[JsonSerializable(typeof(FindFileMatchDto))]
[JsonSerializable(typeof(SourceInfoDto))]
[JsonSerializable(typeof(List<SourceInfoDto>))]
[JsonSerializable(typeof(ProfileChangeNotification))]
[JsonSerializable(typeof(ProfileRunNotification))]
[JsonSerializable(typeof(ProfileChangeType))]
[JsonSerializable(typeof(ProfileStatus))]
[JsonSerializable(typeof(ErrorResponse))]
[JsonSerializable(typeof(CreateProfileRequest))]
[JsonSerializable(typeof(ReconnectProfileRequest))]
[JsonSerializable(typeof(PatchProfileRequest))]
[JsonSerializable(typeof(RunRestoreRequest))]
[JsonSerializable(typeof(FindFilesRequest))]
[JsonSerializable(typeof(BrowseFilesRequest))]
[JsonSerializable(typeof(KnownSourcesRequest))]
public partial class BackupEngineJsonContext : JsonSerializerContext
{
}
