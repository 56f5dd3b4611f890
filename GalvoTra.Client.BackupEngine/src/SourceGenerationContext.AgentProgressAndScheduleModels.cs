/*
 * Supplies System.Text.Json metadata and direct JSON writers for three backup-agent models: a
 * progress report, the reply to that report, and a schedule. For the reply and schedule models, a
 * public JsonTypeInfo property caches what Options.GetTypeInfo returns, and the matching Create_
 * method builds that info from an object creator, a property-list initializer and a serialize
 * handler. The PropInit methods describe each property with typed getter and setter delegates,
 * which the library uses when reading. The SerializeHandler methods write each object straight to
 * a Utf8JsonWriter in a fixed property order, using PropName_ names and nested type infos held on
 * this context. Only CorrelationId is marked required and non-nullable; no other property shown
 * here carries those flags.
 */
#pragma warning disable CS8603, CS8618, CS8620, CS8714, CS8765, CS9264

namespace GalvoTra.Client.BackupEngine
{
    public partial class SourceGenerationContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the seven property entries used to read and write AgentProgressModel through
        /// metadata. Each entry pairs typed getter and setter delegates with the CLR property name.
        /// Because JsonPropertyName is null, the JSON name is that name after the options' naming
        /// policy. The slots run in this order: CorrelationId, PercentDone, the four counters, then
        /// CurrentFiles.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AgentProgressModelPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The size, 7, equals the number of slot assignments below (indices 0 through 6);
            // adding or removing a property means changing both.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[7];
            
            // The generic argument fixes the value type the getter returns and the setter accepts.
            // IsProperty, IsPublic and IsVirtual=false describe a public, non-virtual property
            // rather than a field.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).CorrelationId,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).CorrelationId = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "CorrelationId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel).GetProperty("CorrelationId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // CreatePropertyInfo binds this description to the given options. The
            // AttributeProviderFactory above looks up, by reflection, the public or non-public
            // instance property of exactly this type with no index parameters. Because it is a
            // delegate, that lookup is deferred until attribute data is requested.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // Marks CorrelationId required: deserializing an object that lacks this property
            // throws a JsonException instead of leaving it at its default. For example, JSON
            // carrying only the percent and counters is rejected.
            properties[0].IsRequired = true;
            // Both flags false declare the value non-nullable. When the options enable
            // RespectNullableAnnotations, writing a null CorrelationId or reading a JSON null into
            // it throws a JsonException. Without that option, these flags change nothing.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;
            
            // PercentDone is double?, so a JSON null reads as null. NumberHandling null leaves it
            // to the options whether quoted numbers are accepted.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<double>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).PercentDone,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).PercentDone = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "PercentDone",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel).GetProperty("PercentDone", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Nullable<double>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Unlike slot 0, no required or nullability flags are set here. A missing PercentDone
            // is skipped on read, and the object keeps whatever value its construction gave it.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<double>>(options, info1);

            
            // The four long? counters in slots 2 to 5 share this shape; only the getter, setter,
            // name and reflection lookup differ. The info variable numbers differ from the slot
            // numbers, so match entries by the index in properties[...].
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<long>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).TotalFiles,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).TotalFiles = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "TotalFiles",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel).GetProperty("TotalFiles", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Nullable<long>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // TotalFiles fills slot 2, after PercentDone and ahead of FilesDone, TotalBytes and
            // BytesDone.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<long>>(options, info4);
            
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<long>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).FilesDone,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).FilesDone = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "FilesDone",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel).GetProperty("FilesDone", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Nullable<long>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<long>>(options, info5);
            
            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<long>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).TotalBytes,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).TotalBytes = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "TotalBytes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel).GetProperty("TotalBytes", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Nullable<long>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<long>>(options, info6);
            
            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<long>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).BytesDone,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).BytesDone = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "BytesDone",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel).GetProperty("BytesDone", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Nullable<long>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<long>>(options, info7);
            
            // CurrentFiles is a string array with no nullability flags, so a JSON null reads as a
            // null reference. Array elements are read through the string[] type info that the
            // options resolve.
            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).CurrentFiles,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel)obj).CurrentFiles = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "CurrentFiles",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel).GetProperty("CurrentFiles", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // This is the last slot, index 6, so every entry of the array is now filled.
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string[]>(options, info8);

            return properties;
        }
        
        /// <summary>
        /// Writes an AgentProgressModel straight to the writer, without walking the property
        /// metadata. It writes all seven properties in a fixed order, so any change to the model's
        /// properties must be mirrored here, in the PropInit slots and in the PropName_ fields.
        /// </summary>
        private void AgentProgressModelSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel value)
        {
            // A null model becomes the JSON literal null rather than an empty object. This keeps a
            // null reference distinct from a model whose fields are all unset.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            
            // Between this call and WriteEndObject, each property name is written immediately
            // before its value; the writer needs that pairing to produce a valid object.
            writer.WriteStartObject();
            
            // WriteString writes the name and value in one call. Given a null string, this writer
            // overload emits the JSON literal null, so this handler does not itself apply the
            // required, non-null rule set in PropInit.
            writer.WriteString(PropName_correlationId, value.CorrelationId);
            writer.WritePropertyName(PropName_percentDone);
            // Nullable numbers go through JsonSerializer with the NullableDouble type info. A
            // value of 42.5 is written as 42.5 and an unset one as null, and the property name is
            // written in both cases.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.PercentDone, NullableDouble);
            writer.WritePropertyName(PropName_totalFiles);
            // The four long? counters follow the same pattern through NullableInt64. For example,
            // TotalFiles 1200 and FilesDone 300 are written as the numbers 1200 and 300, and any
            // unset counter as null.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.TotalFiles, NullableInt64);
            writer.WritePropertyName(PropName_filesDone);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.FilesDone, NullableInt64);
            writer.WritePropertyName(PropName_totalBytes);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.TotalBytes, NullableInt64);
            writer.WritePropertyName(PropName_bytesDone);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.BytesDone, NullableInt64);
            writer.WritePropertyName(PropName_currentFiles);
            // The array goes to StringArraySerializeHandler on this context rather than to
            // JsonSerializer, so it stays on the direct-writing path.
            this.StringArraySerializeHandler(writer, value.CurrentFiles);
            
            // Closes the object opened above; every non-null path reaches this call, returning the
            // writer to the depth it started at.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes one constructor parameter for AgentProgressModel: CorrelationId at position 0,
        /// typed string and non-nullable. IsMemberInitializer=true marks it as a member set during
        /// construction, such as a required or init-only property, rather than a true constructor
        /// argument.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] AgentProgressModelCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Parameters and properties are matched by name, so this name must stay in step
                // with slot 0 of AgentProgressModelPropInit.
                Name = "CorrelationId",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true
            },
        };

        /// <summary>
        /// Public, cached type info for AgentProgressResultModel, for callers to pass to
        /// JsonSerializer.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel> AgentProgressResultModel
        {
            // The first read resolves through Options.GetTypeInfo, letting the options' resolver
            // chain supply the info, and stores it in _AgentProgressResultModel. The ??= is not
            // atomic, so concurrent first reads may each resolve before one result is kept. The
            // cast expects info for exactly this type.
            get => _AgentProgressResultModel ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel>)Options.GetTypeInfo(typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel));
        }
        
        /// <summary>
        /// Builds the type info for AgentProgressResultModel under the given options, as an object
        /// contract with a parameterless constructor and one property.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel> Create_AgentProgressResultModel(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this check returns true, the jsonTypeInfo it outputs is used as is and no
            // object description is built here; only the false branch describes the object.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel> jsonTypeInfo))
            {
                // The parameterized-constructor members are null because the model is made with
                // new() and its properties are set afterwards. The property initializer ignores
                // its argument and closes over options, so the property list is built from these
                // same options.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel>
                {
                    // The static creator runs once per deserialized object, giving a fresh
                    // instance before any property is applied.
                    ObjectCreator = static () => new global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AgentProgressResultModelPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = AgentProgressResultModelSerializeHandler
                };
                
                // CreateObjectInfo combines the description with the options. The SerializeHandler
                // gives the library a direct writer it can use instead of the metadata path.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel>(options, objectInfo);
                // A null NumberHandling gives the type no override of its own, so the options'
                // number handling applies to its members.
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            // Set on both branches, so info from either route reports this context as the resolver
            // that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        
        /// <summary>
        /// Single-entry property list for AgentProgressResultModel; the array length and the number
        /// of filled slots must stay equal.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AgentProgressResultModelPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];
            
            // StopNow is DateTimeOffset? and not required, so a JSON null reads as null and an
            // absent property is simply skipped.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::System.DateTimeOffset>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel)obj).StopNow,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel)obj).StopNow = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "StopNow",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel).GetProperty("StopNow", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Nullable<global::System.DateTimeOffset>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<global::System.DateTimeOffset>>(options, info0);

            return properties;
        }
        
        /// <summary>
        /// Writes AgentProgressResultModel directly: a null model becomes the JSON literal null,
        /// anything else a one-property object.
        /// </summary>
        private void AgentProgressResultModelSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressResultModel value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            
            writer.WriteStartObject();
            
            // The StopNow name is always written, so an unset StopNow appears as null rather than
            // being left out.
            writer.WritePropertyName(PropName_stopNow);
            // With the built-in converter, a set value is written as an ISO 8601 string that
            // includes its UTC offset.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.StopNow, NullableDateTimeOffset);
            
            writer.WriteEndObject();
        }
        /// <summary>
        /// Cached type info for AgentScheduleModel, resolved lazily through Options with the same
        /// ??= pattern as AgentProgressResultModel.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel> AgentScheduleModel
        {
            get => _AgentScheduleModel ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel>)Options.GetTypeInfo(typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel));
        }
        
        /// <summary>
        /// Same shape as Create_AgentProgressResultModel. If the converter check yields info, it is
        /// used directly; otherwise a parameterless-constructed object with two properties and a
        /// direct serialize handler is described.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel> Create_AgentScheduleModel(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel>
                {
                    // Deserialization starts from a new AgentScheduleModel, so any property
                    // missing from the JSON keeps the value that constructor gives it.
                    ObjectCreator = static () => new global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AgentScheduleModelPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = AgentScheduleModelSerializeHandler
                };
                
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            // As with the result model, the resolver is recorded whichever branch produced
            // jsonTypeInfo.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        
        /// <summary>
        /// Two properties: TimeOfDay in slot 0 and TimeoutHours in slot 1.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AgentScheduleModelPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];
            
            // TimeOfDay is a non-nullable TimeSpan, so reading a JSON null into it throws a
            // JsonException. With the built-in converter, its text uses the constant "c" format;
            // for example, two and a half hours is "02:30:00".
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.TimeSpan>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel)obj).TimeOfDay,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel)obj).TimeOfDay = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "TimeOfDay",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel).GetProperty("TimeOfDay", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.TimeSpan), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.TimeSpan>(options, info0);
            
            // TimeoutHours is double?, so null is allowed. A value such as 1.5 round-trips as the
            // number 1.5.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<double>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel),
                Converter = null,
                Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel)obj).TimeoutHours,
                Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel)obj).TimeoutHours = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "TimeoutHours",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel).GetProperty("TimeoutHours", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Nullable<double>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Filling slot 1 completes the two-entry array returned below.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<double>>(options, info1);

            return properties;
        }
        
        /// <summary>
        /// Writes AgentScheduleModel directly, TimeOfDay first and then TimeoutHours; a null model
        /// becomes the JSON literal null.
        /// </summary>
        private void AgentScheduleModelSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::GalvoTra.Client.BackupEngine.Common.Models.AgentScheduleModel value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            
            writer.WriteStartObject();
            
            writer.WritePropertyName(PropName_timeOfDay);
            // TimeOfDay goes through this context's TimeSpan type info. Since the value can never
            // be null, a value is always written here, never the null literal.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.TimeOfDay, TimeSpan);
            writer.WritePropertyName(PropName_timeoutHours);
            // TimeoutHours uses the same NullableDouble info as PercentDone, so an unset timeout
            // is written as null and a set one as a plain number.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.TimeoutHours, NullableDouble);
            
            // Ends the object; both properties are always present in the output, whether or not
            // they hold values.
            writer.WriteEndObject();
        }
    }
}
#pragma warning restore CS8603, CS8618, CS8620, CS8714, CS8765, CS9264
