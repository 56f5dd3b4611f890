#nullable enable
#pragma warning disable CS8602
#pragma warning disable CS8604
#pragma warning disable CS8714
#pragma warning disable CS0162

namespace GalvoTra.Client.BackupEngine
{
    public partial class SourceGenerationContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds one JsonPropertyInfo per serialized member of ProfileConfig. Each slot index
        /// matches the order of the writer in ProfileConfigSerializeHandler, from Id at 0 to
        /// UseFsSnapshot at 13. The options argument is passed into every CreatePropertyInfo call,
        /// so naming policy, converters and number handling come from whichever options instance
        /// asks for this metadata.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ProfileConfigPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The length must equal the number of slots filled below. Fourteen members are filled,
            // indexes 0 through 13. A larger array would leave null entries, and a smaller one
            // would throw IndexOutOfRangeException on the last assignment.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[14];
            // The generic argument is the property's declared type. It decides which default
            // converter CreatePropertyInfo resolves, because Converter is left null here.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                // Every initializer in this method has the same shape. The Getter and Setter
                // lambdas cast the boxed instance back to ProfileConfig and touch the property
                // directly. PropertyName holds the member name, and JsonPropertyName stays null,
                // so the JSON key comes from the options' naming policy. AttributeProviderFactory
                // reflects the PropertyInfo only when attribute data is asked for.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Id,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Id = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // CreatePropertyInfo joins these values with the options, and the flags set on the
            // next lines are then layered on top of the result.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            // With IsRequired set, deserialization throws a JsonException when the incoming object
            // has no Id key at all. A key that is present with a null value is governed by the
            // nullability flags instead.
            properties[0].IsRequired = true;
            // Both flags are false, so when the options respect nullable annotations, a null Id is
            // rejected both on write and on read. When the options do not respect them, these
            // flags have no effect.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;
            // ResticRepository follows the same rules as Id: it is required and non-nullable, and
            // it is backed by constructor entry 1.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).ResticRepository,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).ResticRepository = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ResticRepository",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("ResticRepository", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Slot 1 is registered before the required flag is set, because the flag must go on
            // the JsonPropertyInfo instance that CreatePropertyInfo returns.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            // A missing ResticRepository key fails the whole read, so a profile can never be
            // materialized without it.
            properties[1].IsRequired = true;
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;
            // ResticPassword is the third required, non-nullable string and pairs with constructor
            // entry 2.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).ResticPassword,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).ResticPassword = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ResticPassword",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("ResticPassword", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
            // Together with the previous two required flags, this gives the three members that
            // ProfileConfigCtorParamInit lists as member initializers. The two lists must stay in
            // step.
            properties[2].IsRequired = true;
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;
            // Paths is typed as a nullable string array for reading, but the flags after creation
            // still forbid null.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string[]?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Paths,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Paths = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Paths",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("Paths", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Paths is not marked required, so an absent key leaves whatever value the instance
            // already holds after construction.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);
            // A key that is present with a JSON null is still rejected when nullable annotations
            // are respected, even though the key itself is optional.
            properties[3].IsGetNullable = false;
            properties[3].IsSetNullable = false;
            // Excludes mirrors Paths: it is optional and non-nullable.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string[]?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Excludes,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Excludes = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Excludes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("Excludes", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Its slot comes right after Paths, which matches the writer, where Excludes is also
            // written after Paths.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);
            properties[4].IsGetNullable = false;
            properties[4].IsSetNullable = false;
            // ServerId is the first of five nullable strings. Slots 5 through 9 set no nullability
            // flags after creation.
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).ServerId,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).ServerId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ServerId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("ServerId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Because neither nullability flag is cleared, a null ServerId is accepted on read and
            // written out as JSON null.
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);
            // Title has the same optional, nullable treatment as ServerId.
            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Title,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Title = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Title",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("Title", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // The slot order keeps following the writer: Title is written right after ServerId.
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info6);
            // RestUsername is an optional, nullable string, like the entries before it.
            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).RestUsername,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).RestUsername = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RestUsername",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("RestUsername", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info7);
            // RestServer is an optional, nullable string.
            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).RestServer,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).RestServer = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RestServer",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("RestServer", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info8);
            // ResticHostName is the last of the nullable strings.
            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).ResticHostName,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).ResticHostName = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ResticHostName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("ResticHostName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Slot 9 closes the run of plain string members. The remaining slots hold a list, two
            // nested objects and a boolean.
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info9);
            // The schedule is a list of ScheduleInfo. Its element metadata is resolved through the
            // options when CreatePropertyInfo runs.
            var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::GalvoTra.Client.BackupEngine.Models.ScheduleInfo>?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Schedule,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).Schedule = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Schedule",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("Schedule", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<global::GalvoTra.Client.BackupEngine.Models.ScheduleInfo>), global::System.Array.Empty<global::System.Type>(), null)
            };
            // Schedule is optional, but the next two flags forbid a null list when nullable
            // annotations are respected.
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info10);
            properties[10].IsGetNullable = false;
            properties[10].IsSetNullable = false;
            // LastRun holds a ProfileLastRunInfo object and is left nullable, so a missing or null
            // run record is allowed.
            var info11 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::GalvoTra.Client.BackupEngine.Services.ProfileLastRunInfo?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).LastRun,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).LastRun = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LastRun",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("LastRun", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileLastRunInfo), global::System.Array.Empty<global::System.Type>(), null)
            };
            // No nullability flags follow, so a null LastRun passes both directions without error.
            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info11);
            // LastSuccessfulRun uses the same type and rules as LastRun, stored in its own slot.
            var info12 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::GalvoTra.Client.BackupEngine.Services.ProfileLastRunInfo?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).LastSuccessfulRun,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).LastSuccessfulRun = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LastSuccessfulRun",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("LastSuccessfulRun", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileLastRunInfo), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info12);
            // UseFsSnapshot is a bool. As a value type it can never hold null, so no nullability
            // flags are set for it.
            var info13 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).UseFsSnapshot,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Services.ProfileConfig)obj).UseFsSnapshot = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UseFsSnapshot",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileConfig).GetProperty("UseFsSnapshot", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };
            // An absent UseFsSnapshot key leaves the property at whatever value the instance
            // already had.
            properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info13);
            // The caller receives the array in slot order. Nothing in this method caches it, so
            // each call builds fresh metadata for the given options.
            return properties;
        }

        /// <summary>
        /// Writes a ProfileConfig as one JSON object, in the same member order as the metadata
        /// table. Scalar members are written inline. Nested values are written by calling another
        /// handler right after writing their key.
        /// </summary>
        private void ProfileConfigSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::GalvoTra.Client.BackupEngine.Services.ProfileConfig? value)
        {
            // A null profile becomes the JSON literal null rather than an empty object, and
            // nothing else is written.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The object is opened before any property and closed once at the end. Returning early
            // between these two calls would leave the writer in an unbalanced state.
            writer.WriteStartObject();
            // The key comes from the precomputed PropName_id field. Utf8JsonWriter.WriteString
            // writes JSON null when the string is null.
            writer.WriteString(PropName_id, value.Id);
            writer.WriteString(PropName_resticRepository, value.ResticRepository);
            // The password is written as an ordinary string value, alongside the other members.
            writer.WriteString(PropName_resticPassword, value.ResticPassword);
            // WritePropertyName writes only the key. The next call must write exactly one value,
            // or the writer's structure becomes invalid.
            writer.WritePropertyName(PropName_paths);
            // The string array handler writes the whole Paths value at the current position, right
            // after its key.
            StringArraySerializeHandler(writer, value.Paths);
            writer.WritePropertyName(PropName_excludes);
            // Excludes uses the same two-step pattern: write the key, then let the array handler
            // write the value.
            StringArraySerializeHandler(writer, value.Excludes);
            // ServerId, Title, RestUsername, RestServer and ResticHostName are written inline. Any
            // that are null come out as JSON null, which matches their nullable metadata.
            writer.WriteString(PropName_serverId, value.ServerId);
            writer.WriteString(PropName_title, value.Title);
            writer.WriteString(PropName_restUsername, value.RestUsername);
            writer.WriteString(PropName_restServer, value.RestServer);
            writer.WriteString(PropName_resticHostName, value.ResticHostName);
            // The schedule key is written here, and the list handler then writes the array of
            // ScheduleInfo entries.
            writer.WritePropertyName(PropName_schedule);
            ListScheduleInfoSerializeHandler(writer, value.Schedule);
            // LastRun and LastSuccessfulRun both go through ProfileLastRunInfoSerializeHandler,
            // each right after its own key.
            writer.WritePropertyName(PropName_lastRun);
            ProfileLastRunInfoSerializeHandler(writer, value.LastRun);
            writer.WritePropertyName(PropName_lastSuccessfulRun);
            ProfileLastRunInfoSerializeHandler(writer, value.LastSuccessfulRun);
            // The boolean is written as a JSON true or false literal under its precomputed key.
            writer.WriteBoolean(PropName_useFsSnapshot, value.UseFsSnapshot);
            // This closes the object opened at the start. There are fourteen properties in total.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Lists the members that the deserializer must collect before it can create a
        /// ProfileConfig. Position gives each entry's index in the array of gathered values.
        /// IsMemberInitializer marks each one as a property set through an object initializer
        /// rather than a true constructor argument.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] ProfileConfigCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 0 is Id. It is a non-nullable string, matching the required Id metadata
                // in slot 0.
                Name = "Id",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 1 is ResticRepository. Like the other two entries, it is non-nullable
                // and a member initializer.
                Name = "ResticRepository",
                ParameterType = typeof(string),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 2 is ResticPassword. This is the last entry, so exactly three values
                // are gathered before the instance is created.
                Name = "ResticPassword",
                ParameterType = typeof(string),
                Position = 2,
                IsNullable = false,
                IsMemberInitializer = true,
            }};

        /// <summary>
        /// Returns the type metadata for ProfileLastRunInfo and caches it in _ProfileLastRunInfo on
        /// first access. Later calls return the cached instance without asking Options again. The
        /// cast assumes that Options.GetTypeInfo returns the generic JsonTypeInfo for this type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Services.ProfileLastRunInfo> ProfileLastRunInfo
            => _ProfileLastRunInfo ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Services.ProfileLastRunInfo>)Options.GetTypeInfo(typeof(global::GalvoTra.Client.BackupEngine.Services.ProfileLastRunInfo));
    }
}
