using System.Collections.Generic;
using System.Text.Json.Serialization;
using GalvoTra.Client.BackupEngine.Models;

namespace GalvoTra.Client.BackupEngine.Contracts;

// Source-generated serializer context: only the types listed below get generated metadata, so a
// DTO or request type added elsewhere must also be registered here or it cannot be serialized
// through this context. Camel-case naming and omitting nulls define the wire shape, so a property
// left null is absent from the JSON rather than written as null.
[JsonSourceGenerationOptions(
	PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase,
	DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
	WriteIndented = false)]

// Profile
[JsonSerializable(typeof(ProfileDto))]
[JsonSerializable(typeof(List<ProfileDto>))]
[JsonSerializable(typeof(ScheduleDto))]
[JsonSerializable(typeof(List<ScheduleDto>))]
[JsonSerializable(typeof(ProfileLastRunDto))]

// Backup
[JsonSerializable(typeof(BackupSummaryDto))]
[JsonSerializable(typeof(BackupStatusDto))]

// Restore
[JsonSerializable(typeof(RestoreSummaryDto))]
[JsonSerializable(typeof(RestoreStatusDto))]

// Node / provider
[JsonSerializable(typeof(NodeDto))]
[JsonSerializable(typeof(List<NodeDto>))]
[JsonSerializable(typeof(KnownSourceDto))]
[JsonSerializable(typeof(FindFileMatchDto))]
[JsonSerializable(typeof(SourceInfoDto))]
[JsonSerializable(typeof(List<SourceInfoDto>))]

// Notifications
[JsonSerializable(typeof(ProfileChangeNotification))]
[JsonSerializable(typeof(ProfileRunNotification))]

// Enums
[JsonSerializable(typeof(ProfileChangeType))]
[JsonSerializable(typeof(ProfileStatus))]

// ErrorResponse
[JsonSerializable(typeof(ErrorResponse))]

// Request records
[JsonSerializable(typeof(CreateProfileRequest))]
[JsonSerializable(typeof(ReconnectProfileRequest))]
[JsonSerializable(typeof(PatchProfileRequest))]
[JsonSerializable(typeof(RunRestoreRequest))]
[JsonSerializable(typeof(FindFilesRequest))]
[JsonSerializable(typeof(BrowseFilesRequest))]
[JsonSerializable(typeof(KnownSourcesRequest))]
public partial class BackupEngineJsonContext : JsonSerializerContext;
