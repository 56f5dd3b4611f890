using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GalvoTra.Client.BackupEngine.Contracts;

// AOT-friendly: specify all DTOs that will be serialized.
[JsonSourceGenerationOptions(
    WriteIndented = false,
    PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(ProfileDto))]
[JsonSerializable(typeof(List<ProfileDto>))]
[JsonSerializable(typeof(GalvoTra.Client.BackupEngine.Contracts.ScheduleDto))]
[JsonSerializable(typeof(List<GalvoTra.Client.BackupEngine.Contracts.ScheduleDto>))]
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
public partial class BackupEngineJsonContext : JsonSerializerContext;
