/*
 * Supplies System.Text.Json metadata for AgentInfoModel and AgentProgressModel inside the partial
 * SourceGenerationContext, so these models can be written and read without reflection-based member
 * discovery. For AgentInfoModel, AgentInfoModelPropInit builds one descriptor per property (name,
 * type, getter, setter, attribute lookup), and AgentInfoModelSerializeHandler writes an instance
 * straight to a Utf8JsonWriter in a fixed order. For AgentProgressModel, the lazily cached
 * AgentProgressModel property asks Options for the type info. Create_AgentProgressModel then
 * builds that info from AgentProgressModelPropInit, AgentProgressModelCtorParamInit and
 * AgentProgressModelSerializeHandler, and marks this context as its originating resolver. All
 * descriptors are bound to the JsonSerializerOptions passed in, so one options instance governs
 * converters, naming and number handling.
 */
namespace GalvoTra.Client.BackupEngine
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    using GalvoTra.Client.BackupEngine;
    using GalvoTra.Client.BackupEngine.Common;
    using GalvoTra.Client.BackupEngine.Common.Models;
    using ResticCommon;

    public partial class SourceGenerationContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the eleven AgentInfoModel property descriptors, indices 0 to 10, against the
        /// given options. Every Getter and Setter is a static lambda that captures nothing and
        /// casts the untyped object to AgentInfoModel, so passing any other type throws
        /// InvalidCastException. Index 0 to 9 are string properties and index 10 is the long?
        /// WorkingSet. The array order here matches the write order hard-coded in
        /// AgentInfoModelSerializeHandler, and the two should be kept in step.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AgentInfoModelPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The length 11 must equal the number of assigned slots. Adding a property without
            // enlarging the array throws IndexOutOfRangeException at index 11, and enlarging it
            // without filling the new slot leaves a null entry in the returned array.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[11];

            // AppName descriptor. Converter is null, so the string converter is taken from the
            // options. JsonPropertyName is null, meaning no attribute override, so the JSON name
            // comes from PropertyName after any naming policy on the options. The null-forgiving
            // value! in the Setter only silences nullability warnings: a JSON null is still
            // assigned as null.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    // These flags describe a public, non-virtual property. IgnoreCondition and
                    // NumberHandling left at default defer to the options-level settings.
                    // HasJsonInclude false and IsExtensionData false mean no special inclusion or
                    // overflow handling. The AttributeProviderFactory is only invoked when
                    // attributes are requested. It looks the property up by name among instance
                    // members, public or not, requiring return type string and no index
                    // parameters; renaming or retyping the property makes that lookup return null.
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).AppName,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).AppName = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "AppName",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("AppName", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // AppVersion descriptor, identical in shape to index 0. Only the getter, setter,
            // PropertyName and attribute-lookup name differ, and all four must be changed together
            // if the property is renamed.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).AppVersion,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).AppVersion = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "AppVersion",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("AppVersion", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // OSPlatform descriptor, same string pattern as index 0.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).OSPlatform,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).OSPlatform = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "OSPlatform",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("OSPlatform", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // OSVersion descriptor, same string pattern as index 0.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).OSVersion,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).OSVersion = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "OSVersion",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("OSVersion", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // OSArchitecture descriptor, same string pattern as index 0. It is stored as a string
            // here, so the model exposes it as text, not as an enum.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).OSArchitecture,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).OSArchitecture = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "OSArchitecture",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("OSArchitecture", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // OSDescription descriptor, same string pattern as index 0.
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).OSDescription,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).OSDescription = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "OSDescription",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("OSDescription", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // ProcessArchitecture descriptor, same string pattern as index 0 and kept separate
            // from OSArchitecture at index 4.
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).ProcessArchitecture,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).ProcessArchitecture = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "ProcessArchitecture",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("ProcessArchitecture", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // RuntimeIdentifier descriptor, same string pattern as index 0.
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).RuntimeIdentifier,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).RuntimeIdentifier = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "RuntimeIdentifier",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("RuntimeIdentifier", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // MachineName descriptor, same string pattern as index 0.
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).MachineName,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).MachineName = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "MachineName",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("MachineName", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // UserName descriptor, same string pattern as index 0.
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).UserName,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).UserName = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "UserName",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("UserName", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
                });

            // WorkingSet is the only non-string member and is typed long?, so a JSON null reads
            // back as null rather than failing. The value! on a nullable value type has no runtime
            // effect. Because NumberHandling is default, whether a quoted number such as "1024" is
            // accepted depends on the options' NumberHandling.
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<long?>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<long?>
                {
                    // The attribute lookup passes typeof(long?) as the return type. If the
                    // property were changed to plain long, this lookup would find nothing even
                    // though the name still matches.
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel),
                    Converter = null,
                    Getter = static obj => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).WorkingSet,
                    Setter = static (obj, value) => ((global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel)obj).WorkingSet = value!,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "WorkingSet",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel).GetProperty("WorkingSet", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
                });

            // Returned in index order; this order, not the serialize handler's, is what
            // metadata-driven reading and writing follow.
            return properties;
        }

        /// <summary>
        /// Fast writer for AgentInfoModel that emits every property directly instead of iterating
        /// the descriptors from AgentInfoModelPropInit. Each property is always written, with no
        /// per-property ignore check, and names come from the PropName_ fields rather than from
        /// PropertyName. Adding a property to the model requires a line here as well as a
        /// descriptor above.
        /// </summary>
        private void AgentInfoModelSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::GalvoTra.Client.BackupEngine.Common.Models.AgentInfoModel? value)
        {
            // A null model is written as the JSON literal null, not as an empty object, and
            // nothing else is emitted.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the object. It must stay paired with WriteEndObject below, or the writer
            // raises an invalid-JSON error on the next write.
            writer.WriteStartObject();
            // Utf8JsonWriter.WriteString writes the JSON null literal when the string is null. For
            // example, AppName = null yields the AppName key with value null, and the key is never
            // dropped.
            writer.WriteString(PropName_appName, value.AppName);
            writer.WriteString(PropName_appVersion, value.AppVersion);
            writer.WriteString(PropName_osPlatform, value.OSPlatform);
            writer.WriteString(PropName_osVersion, value.OSVersion);
            writer.WriteString(PropName_osArchitecture, value.OSArchitecture);
            writer.WriteString(PropName_osDescription, value.OSDescription);
            // ProcessArchitecture and OSArchitecture are written as separate keys, in the same
            // relative order as their descriptors at indices 4 and 6.
            writer.WriteString(PropName_processArchitecture, value.ProcessArchitecture);
            writer.WriteString(PropName_runtimeIdentifier, value.RuntimeIdentifier);
            writer.WriteString(PropName_machineName, value.MachineName);
            writer.WriteString(PropName_userName, value.UserName);
            // WorkingSet cannot go through WriteString or a plain WriteNumber because it may be
            // null. The name is written first and the value is delegated to the serializer.
            writer.WritePropertyName(PropName_workingSet);
            // Serializing with the NullableInt64 type info writes a bare number or null. For
            // example, 52428800 produces 52428800 and null produces null. Any converter or number
            // handling attached to that type info applies here.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.WorkingSet, NullableInt64);
            // Closes the object opened at the start; after this the writer is back at the
            // enclosing depth.
            writer.WriteEndObject();
        }

        /// <summary>
        /// The associated <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo"/> for <see cref="global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel> AgentProgressModel
        {
            // The ??= caches the result in _AgentProgressModel on first access, so later reads
            // skip Options.GetTypeInfo. The check and the store are not synchronized: concurrent
            // first reads may each resolve, and the last store wins. The cast throws
            // InvalidCastException if the options return info for a different type.
            get => _AgentProgressModel ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel>)Options.GetTypeInfo(typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel));
        }

        /// <summary>
        /// Builds AgentProgressModel metadata for the given options. It either keeps info produced
        /// by TryGetTypeInfoForRuntimeCustomConverter or assembles object metadata from the
        /// property initializer, constructor-parameter initializer and serialize handler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel> Create_AgentProgressModel(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the helper returns true, the block below is skipped entirely and its
            // jsonTypeInfo is used as is. Only OriginatingResolver is set on it afterwards.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel> jsonTypeInfo))
            {
                // ObjectCreator is null, so deserialization goes through
                // ObjectWithParameterizedConstructorCreator. The deserializer collects values into
                // args and then builds the object with CorrelationId taken from args[0]. Slot 0
                // must match the first parameter described by AgentProgressModelCtorParamInit; a
                // null there casts to a null string without error. The PropertyMetadataInitializer
                // lambda ignores its argument and uses the captured options, so the property
                // descriptors share this method's options. ConstructorAttributeProviderFactory
                // looks up a parameterless instance constructor, public or not.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel { CorrelationId = (string)args[0] },
                    PropertyMetadataInitializer = _ => AgentProgressModelPropInit(options),
                    ConstructorParameterMetadataInitializer = AgentProgressModelCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::GalvoTra.Client.BackupEngine.Common.Models.AgentProgressModel).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AgentProgressModelSerializeHandler
                };

                // Combines objectInfo with the options into a JsonTypeInfo bound to those options.
                // Property and constructor initializers are supplied as delegates, so their work
                // is deferred rather than done here.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // Default sets no type-level number handling, so the options' NumberHandling
                // decides how numbers inside AgentProgressModel are read and written.
                jsonTypeInfo.NumberHandling = default;
            }

            // Set after the if so it applies in both branches. Info supplied by the helper is also
            // recorded as coming from this context, which the resolver chain on the options uses
            // to tell which resolver produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
