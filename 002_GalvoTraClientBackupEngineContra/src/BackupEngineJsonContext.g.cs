namespace GalvoTra.Client.BackupEngine.Contracts
{
    using global::System.Text.Json.Serialization;

    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(PropertyNamingPolicy = global::System.Text.Json.Serialization.JsonKnownNamingPolicy.CamelCase, DefaultIgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull, WriteIndented = false)]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ProfileDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::GalvoTra.Client.BackupEngine.Contracts.ProfileDto>))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ScheduleDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::GalvoTra.Client.BackupEngine.Contracts.ScheduleDto>))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ProfileLastRunDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.BackupSummaryDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.BackupStatusDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.RestoreSummaryDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.RestoreStatusDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.NodeDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::GalvoTra.Client.BackupEngine.Contracts.NodeDto>))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.KnownSourceDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.FindFileMatchDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.SourceInfoDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::GalvoTra.Client.BackupEngine.Contracts.SourceInfoDto>))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ProfileChangeNotification))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ProfileRunNotification))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ProfileChangeType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ProfileStatus))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ErrorResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.CreateProfileRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.ReconnectProfileRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.PatchProfileRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.RunRestoreRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.FindFilesRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.BrowseFilesRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalvoTra.Client.BackupEngine.Contracts.KnownSourcesRequest))]
    public partial class BackupEngineJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
