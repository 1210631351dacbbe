/*
 * Converts experiment records to and from JSON with Json.NET and defines the concrete classes that
 * carry them. Concrete types are written as flat objects with fixed property names and read back
 * by name through their full constructors. Values typed as the ExperimentBriefData or
 * ExperimentData interfaces are instead wrapped under their full class name. On reading, that name
 * is resolved through a static registry of factories, which each Struct class fills by reflection
 * when it is first used. The To/Load methods copy only the fields an interface declares, and they
 * pass the Tags list on by reference rather than copying it.
 */
namespace Net.Sylerex.Octopus.Analytics {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Net.Sylerex.Octopus.Auth;
    using Net.Sylerex.Octopus.Common;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;

    /// <summary>
    /// Writes an Experiment as one flat object with ten properties. ReadJson looks each property up
    /// by name, so input order does not matter. Every property is read unconditionally, though, so
    /// the input must supply each key.
    /// </summary>
    public class Experiment_JsonNetConverter : JsonNetConverter<Experiment> {
        public Experiment_JsonNetConverter() : base() { }
        public override void WriteJson(JsonWriter writer, Experiment v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("fingerprintID");
            writer.WriteValue(v.FingerprintID.ToString());
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WritePropertyName("updatedAt");
            // A Kind of Utc selects TsuDefault, and any other Kind (Local or Unspecified) selects
            // TszDefault. The choice is made per value, so one object can carry timestamps in both
            // formats.
            writer.WriteValue(v.UpdatedAt.ToString(v.UpdatedAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("endsAt");
            writer.WriteValue(v.EndsAt.ToString(v.EndsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("startsAt");
            writer.WriteValue(v.StartsAt.ToString(v.StartsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("closed");
            writer.WriteValue(v.Closed);
            writer.WritePropertyName("tags");
            writer.WriteStartArray();
            // Each tag goes through the serializer rather than WriteValue, so Tag's own converter
            // or contract decides its shape. A null Tags list throws NullReferenceException at
            // this loop.
            foreach (var i in v.Tags) {
                serializer.Serialize(writer, i);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("id");
            // Ids are written with ToString and read back with ExperimentID.From and UserID.From,
            // so the two must round-trip for a value to survive.
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("content");
            writer.WriteValue(v.Content);
            writer.WritePropertyName("createdBy");
            writer.WriteValue(v.CreatedBy.ToString());
            writer.WriteEndObject();
        }
        public override Experiment ReadJson(JsonReader reader, Type objectType, Experiment existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // JObject.Load buffers the whole object so that properties can be picked out by name.
            var jObject = JObject.Load(reader);
            var tags = new List<Tag>();
            // The cast requires "tags" to be a JSON array; any other token type throws
            // InvalidCastException.
            foreach (var jTag in (JArray) jObject["tags"]) {
                var tag = serializer.Deserialize<Tag>(jTag.CreateReader());
                tags.Add(tag);
            }
            // Arguments are positional and must follow the Experiment constructor's parameter
            // order, which differs from the order the properties are written in.
            return new Experiment(
                new Guid(jObject["fingerprintID"].Value<string>()),
                jObject["name"].Value<string>(),
                DateTime.ParseExact(jObject["updatedAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                DateTime.ParseExact(jObject["endsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                DateTime.ParseExact(jObject["startsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                jObject["closed"].Value<bool>(),
                tags,
                ExperimentID.From(jObject["id"].Value<string>()),
                jObject["content"].Value<string>(),
                UserID.From(jObject["createdBy"].Value<string>()));
        }
    }




    /// <summary>
    /// Holds nine fields, of which only Name, EndsAt, StartsAt, Tags and CreatedBy belong to
    /// ExperimentBriefData and move through the To/Load methods. The attribute routes Json.NET to
    /// ExperimentBrief_JsonNetConverter for this type.
    /// </summary>
    [JsonConverter(typeof(ExperimentBrief_JsonNetConverter))]
    public class ExperimentBrief : ExperimentBriefData, IRT.IRTTI {
        /// <summary>
        /// Starting with an empty Tags list keeps the converter's tag loop from hitting null. This
        /// is also the constructor the registry's Activator.CreateInstance calls.
        /// </summary>
        public ExperimentBrief() {
            this.Tags = new List<Tag>();
        }
        
        /// <summary>
        /// The tags list is stored as given, not copied, so the caller and the instance share it.
        /// </summary>
        public ExperimentBrief(Guid fingerprintID, String name, DateTime updatedAt, DateTime endsAt, DateTime startsAt, bool closed, List<Tag> tags, ExperimentID id, UserID createdBy) {
            this.FingerprintID = fingerprintID;
            this.Name = name;
            this.UpdatedAt = updatedAt;
            this.EndsAt = endsAt;
            this.StartsAt = startsAt;
            this.Closed = closed;
            this.Tags = tags;
            this.Id = id;
            this.CreatedBy = createdBy;
        }
        public static readonly String RTTI_PACKAGE = "net.sylerex.octopus.analytics";
        public static readonly String RTTI_CLASSNAME = "ExperimentBrief";
        /// <summary>
        /// The Struct registries find this class by reading the RTTI_FULLCLASSNAME field through
        /// reflection. Renaming or removing the field therefore drops the class from them, and its
        /// value is the key an interface wrapper must carry.
        /// </summary>
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentBrief";
        public String GetPackageName() { return RTTI_PACKAGE; }
        public String GetClassName() { return RTTI_CLASSNAME; }
        public String GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public Guid FingerprintID {
            get; set;
        }
        
        public String Name {
            get; set;
        }
        
        public DateTime UpdatedAt {
            get; set;
        }
        
        public DateTime EndsAt {
            get; set;
        }
        
        public DateTime StartsAt {
            get; set;
        }
        
        public bool Closed {
            get; set;
        }
        
        public List<Tag> Tags {
            get; set;
        }
        
        public ExperimentID Id {
            get; set;
        }
        
        public UserID CreatedBy {
            get; set;
        }
        
        /// <summary>
        /// Builds an ExperimentBriefDataStruct from the five interface fields only, so
        /// FingerprintID, UpdatedAt, Closed and Id are lost. The new object shares this instance's
        /// Tags list.
        /// </summary>
        public ExperimentBriefData ToExperimentBriefData() {
            return new ExperimentBriefDataStruct{
                Name = Name,
                EndsAt = EndsAt,
                StartsAt = StartsAt,
                Tags = Tags,
                CreatedBy = CreatedBy
            };
        }
        
        /// <summary>
        /// Overwrites just the five interface fields and leaves FingerprintID, UpdatedAt, Closed
        /// and Id as they were. Tags is taken by reference from value.
        /// </summary>
        public void LoadExperimentBriefData(ExperimentBriefData value) {
            Name = value.Name;
            EndsAt = value.EndsAt;
            StartsAt = value.StartsAt;
            Tags = value.Tags;
            CreatedBy = value.CreatedBy;
        }
        
    }
    
    /// <summary>
    /// Uses the same layout as the Experiment converter without "content": nine properties written
    /// in a fixed order and read back by name.
    /// </summary>
    public class ExperimentBrief_JsonNetConverter : JsonNetConverter<ExperimentBrief> {
        public ExperimentBrief_JsonNetConverter() : base() { }
        public override void WriteJson(JsonWriter writer, ExperimentBrief v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("fingerprintID");
            writer.WriteValue(v.FingerprintID.ToString());
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WritePropertyName("updatedAt");
            writer.WriteValue(v.UpdatedAt.ToString(v.UpdatedAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("endsAt");
            writer.WriteValue(v.EndsAt.ToString(v.EndsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("startsAt");
            writer.WriteValue(v.StartsAt.ToString(v.StartsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("closed");
            writer.WriteValue(v.Closed);
            writer.WritePropertyName("tags");
            writer.WriteStartArray();
            foreach (var i in v.Tags) {
                serializer.Serialize(writer, i);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("createdBy");
            writer.WriteValue(v.CreatedBy.ToString());
            writer.WriteEndObject();
        }
        /// <summary>
        /// Every key is read unconditionally and the timestamps are parsed against Tsz, as in the
        /// Experiment reader.
        /// </summary>
        public override ExperimentBrief ReadJson(JsonReader reader, Type objectType, ExperimentBrief existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            var tags = new List<Tag>();
            foreach (var jTag in (JArray) jObject["tags"]) {
                var tag = serializer.Deserialize<Tag>(jTag.CreateReader());
                tags.Add(tag);
            }
            return new ExperimentBrief(
                new Guid(jObject["fingerprintID"].Value<string>()),
                jObject["name"].Value<string>(),
                DateTime.ParseExact(jObject["updatedAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                DateTime.ParseExact(jObject["endsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                DateTime.ParseExact(jObject["startsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                jObject["closed"].Value<bool>(),
                tags,
                ExperimentID.From(jObject["id"].Value<string>()),
                UserID.From(jObject["createdBy"].Value<string>()));
        }
    }


    public class ExperimentBriefData_JsonNetConverter : JsonNetConverter<ExperimentBriefData> {
        public ExperimentBriefData_JsonNetConverter() : base() { }
        public override void WriteJson(JsonWriter writer, ExperimentBriefData value, JsonSerializer serializer) {
            writer.WriteStartObject();
            // Interface-typed values are wrapped in an object with one property, keyed by the
            // concrete class name, e.g.
            // {"net.sylerex.octopus.analytics.ExperimentBriefData.Struct": {"name": ...}}.
            // ReadJson depends on this shape.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override ExperimentBriefData ReadJson(JsonReader reader, Type objectType, ExperimentBriefData existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            // Only the first property is used, and any further ones are ignored. An empty object
            // makes First throw InvalidOperationException.
            JProperty jProp = jObject.Properties().First();
            // The key is looked up in ExperimentBriefDataStruct's registry. For example,
            // "net.sylerex.octopus.analytics.ExperimentBrief" yields a fresh ExperimentBrief built
            // by its parameterless constructor.
            object o = ExperimentBriefDataStruct.CreateInstance(jProp.Name);
            // Populate fills the existing empty instance from the inner object instead of creating
            // one, which is why the registry hands back a blank object.
            serializer.Populate(jProp.Value.CreateReader(), o);
            return (ExperimentBriefData) o;
        }
    }


    /// <summary>
    /// The five ExperimentBriefData fields as a plain class. It also owns the static
    /// name-to-factory registry that ExperimentBriefData_JsonNetConverter uses to turn a wrapper
    /// key back into an instance.
    /// </summary>
    [JsonConverter(typeof(ExperimentBriefDataStruct_JsonNetConverter))]
    public class ExperimentBriefDataStruct : ExperimentBriefData, IRT.IRTTI {
        /// <summary>
        /// The package is the interface's full name, so the full class name is package + "." +
        /// "Struct" = "net.sylerex.octopus.analytics.ExperimentBriefData.Struct", the key that
        /// ExperimentBriefData_JsonNetConverter writes.
        /// </summary>
        public static readonly String RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentBriefData";
        public static readonly String RTTI_CLASSNAME = "Struct";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentBriefData.Struct";
        /// <summary>
        /// Maps a full class name to a factory. The static constructor fills it and Register and
        /// Unregister change it, and one map is shared by every caller.
        /// </summary>
        private static Dictionary<String, Func<Object>> __ctors;
        public ExperimentBriefDataStruct() {
            this.Tags = new List<Tag>();
        }
        
        public ExperimentBriefDataStruct(String name, DateTime endsAt, DateTime startsAt, List<Tag> tags, UserID createdBy) {
            this.Name = name;
            this.EndsAt = endsAt;
            this.StartsAt = startsAt;
            this.Tags = tags;
            this.CreatedBy = createdBy;
        }
        
        /// <summary>
        /// Runs once, before the first static member access, so CreateInstance always sees the
        /// scanned types. A call to Register also triggers it first, so a manual entry under an
        /// existing key replaces the scanned one.
        /// </summary>
        static ExperimentBriefDataStruct() {
            __ctors = new Dictionary<String, Func<object>>();
            var t = typeof(ExperimentBriefData);
            // Only the executing assembly is scanned, so implementations in other assemblies are
            // found only through Register.
            foreach (var asm in new System.Reflection.Assembly[]{System.Reflection.Assembly.GetExecutingAssembly()}) {
                Type[] types;
                try {
                    types = asm.GetTypes();
                } catch {
                    continue;
                }
                foreach(var tp in types) {
                    // Among the classes here, ExperimentBrief, ExperimentBriefDataStruct and
                    // ExperimentDataStruct all match, the last because it also implements
                    // ExperimentBriefData. Their keys are "…analytics.ExperimentBrief",
                    // "…ExperimentBriefData.Struct" and "…ExperimentData.Struct".
                    if (t.IsAssignableFrom(tp) && !tp.IsInterface) {
                        // GetField(string) finds public fields, static ones included, and
                        // GetValue(null) reads the static value. A matching type without such a
                        // field is silently left out.
                        var f = tp.GetField("RTTI_FULLCLASSNAME");
                        if (f != null) {
                            // The foreach variable tp is scoped per iteration, so each lambda
                            // creates its own type. Activator.CreateInstance needs a parameterless
                            // constructor, and if one is missing the failure surfaces only when
                            // CreateInstance is called.
                            Register((String) f.GetValue(null), () => {return Activator.CreateInstance(tp);});
                        }
                    }
                }
            }
        }
        
        public String GetPackageName() { return RTTI_PACKAGE; }
        public String GetClassName() { return RTTI_CLASSNAME; }
        public String GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public String Name {
            get; set;
        }
        
        public DateTime EndsAt {
            get; set;
        }
        
        public DateTime StartsAt {
            get; set;
        }
        
        public List<Tag> Tags {
            get; set;
        }
        
        public UserID CreatedBy {
            get; set;
        }
        
        public ExperimentBriefData ToExperimentBriefData() {
            return new ExperimentBriefDataStruct{
                Name = Name,
                EndsAt = EndsAt,
                StartsAt = StartsAt,
                Tags = Tags,
                CreatedBy = CreatedBy
            };
        }
        
        public void LoadExperimentBriefData(ExperimentBriefData value) {
            Name = value.Name;
            EndsAt = value.EndsAt;
            StartsAt = value.StartsAt;
            Tags = value.Tags;
            CreatedBy = value.CreatedBy;
        }
        
        /// <summary>
        /// The indexer replaces an existing entry instead of throwing on a duplicate key.
        /// </summary>
        public static void Register(String id, Func<Object> ctor) {
            __ctors[id] = ctor;
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public static void Unregister(String id) {
            __ctors.Remove(id);
        }

        /// <summary>
        /// An unknown id throws a plain Exception naming the id and the interface, rather than
        /// returning null.
        /// </summary>
        public static object CreateInstance(String id) {
            Func<Object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface ExperimentBriefData.");
            }
            return ctor();
        }
    }
    
    /// <summary>
    /// Writes the five fields flat, with no class-name wrapper, and ReadJson rebuilds them through
    /// the full constructor. All five keys must be present, and the timestamps must match Tsz.
    /// </summary>
    public class ExperimentBriefDataStruct_JsonNetConverter : JsonNetConverter<ExperimentBriefDataStruct> {
        public ExperimentBriefDataStruct_JsonNetConverter() : base() { }
        public override void WriteJson(JsonWriter writer, ExperimentBriefDataStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WritePropertyName("endsAt");
            writer.WriteValue(v.EndsAt.ToString(v.EndsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("startsAt");
            writer.WriteValue(v.StartsAt.ToString(v.StartsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("tags");
            writer.WriteStartArray();
            foreach (var i in v.Tags) {
                serializer.Serialize(writer, i);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("createdBy");
            writer.WriteValue(v.CreatedBy.ToString());
            writer.WriteEndObject();
        }
        public override ExperimentBriefDataStruct ReadJson(JsonReader reader, Type objectType, ExperimentBriefDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            var tags = new List<Tag>();
            foreach (var jTag in (JArray) jObject["tags"]) {
                var tag = serializer.Deserialize<Tag>(jTag.CreateReader());
                tags.Add(tag);
            }
            return new ExperimentBriefDataStruct(
                jObject["name"].Value<string>(),
                DateTime.ParseExact(jObject["endsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                DateTime.ParseExact(jObject["startsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                tags,
                UserID.From(jObject["createdBy"].Value<string>()));
        }
    }


    /// <summary>
    /// Handles ExperimentData-typed values with the same wrapper shape as
    /// ExperimentBriefData_JsonNetConverter. The outer key is the runtime type's full class name
    /// and the inner object is its own serialization.
    /// </summary>
    public class ExperimentData_JsonNetConverter : JsonNetConverter<ExperimentData> {
        public ExperimentData_JsonNetConverter() : base() { }
        public override void WriteJson(JsonWriter writer, ExperimentData value, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override ExperimentData ReadJson(JsonReader reader, Type objectType, ExperimentData existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            JProperty jProp = jObject.Properties().First();
            // The name is resolved in ExperimentDataStruct's registry, which is separate from
            // ExperimentBriefDataStruct's and holds only ExperimentData implementations. The same
            // empty-object and unknown-name failures apply.
            object o = ExperimentDataStruct.CreateInstance(jProp.Name);
            serializer.Populate(jProp.Value.CreateReader(), o);
            return (ExperimentData) o;
        }
    }


    /// <summary>
    /// Carries the six ExperimentData fields and implements ExperimentBriefData too, so it can
    /// stand in wherever either interface is expected. It owns the registry for ExperimentData.
    /// </summary>
    [JsonConverter(typeof(ExperimentDataStruct_JsonNetConverter))]
    public class ExperimentDataStruct : ExperimentBriefData, ExperimentData, IRT.IRTTI {
        public static readonly String RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentData";
        public static readonly String RTTI_CLASSNAME = "Struct";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentData.Struct";
        /// <summary>
        /// A separate map from the ExperimentBriefData registry, filled by this class's own static
        /// constructor.
        /// </summary>
        private static Dictionary<String, Func<Object>> __ctors;
        public ExperimentDataStruct() {
            this.Tags = new List<Tag>();
        }
        
        public ExperimentDataStruct(String name, DateTime endsAt, DateTime startsAt, List<Tag> tags, String content, UserID createdBy) {
            this.Name = name;
            this.EndsAt = endsAt;
            this.StartsAt = startsAt;
            this.Tags = tags;
            this.Content = content;
            this.CreatedBy = createdBy;
        }
        
        /// <summary>
        /// Scans the executing assembly exactly as ExperimentBriefDataStruct does, but matches
        /// types assignable to ExperimentData.
        /// </summary>
        static ExperimentDataStruct() {
            __ctors = new Dictionary<String, Func<object>>();
            var t = typeof(ExperimentData);
            foreach (var asm in new System.Reflection.Assembly[]{System.Reflection.Assembly.GetExecutingAssembly()}) {
                Type[] types;
                try {
                    types = asm.GetTypes();
                } catch {
                    continue;
                }
                foreach(var tp in types) {
                    if (t.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var f = tp.GetField("RTTI_FULLCLASSNAME");
                        if (f != null) {
                            Register((String) f.GetValue(null), () => {return Activator.CreateInstance(tp);});
                        }
                    }
                }
            }
        }
        
        public String GetPackageName() { return RTTI_PACKAGE; }
        public String GetClassName() { return RTTI_CLASSNAME; }
        public String GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public String Name {
            get; set;
        }
        
        public DateTime EndsAt {
            get; set;
        }
        
        public DateTime StartsAt {
            get; set;
        }
        
        public List<Tag> Tags {
            get; set;
        }
        
        public String Content {
            get; set;
        }
        
        public UserID CreatedBy {
            get; set;
        }
        
        /// <summary>
        /// Narrows to ExperimentBriefDataStruct, dropping Content, and shares the Tags list with
        /// this instance.
        /// </summary>
        public ExperimentBriefData ToExperimentBriefData() {
            return new ExperimentBriefDataStruct{
                Name = Name,
                EndsAt = EndsAt,
                StartsAt = StartsAt,
                Tags = Tags,
                CreatedBy = CreatedBy
            };
        }
        
        public void LoadExperimentBriefData(ExperimentBriefData value) {
            Name = value.Name;
            EndsAt = value.EndsAt;
            StartsAt = value.StartsAt;
            Tags = value.Tags;
            CreatedBy = value.CreatedBy;
        }
        
        /// <summary>
        /// Copies all six fields into a new ExperimentDataStruct. Only the list reference is
        /// copied, so later edits to its tags show up in both objects.
        /// </summary>
        public ExperimentData ToExperimentData() {
            return new ExperimentDataStruct{
                Name = Name,
                EndsAt = EndsAt,
                StartsAt = StartsAt,
                Tags = Tags,
                Content = Content,
                CreatedBy = CreatedBy
            };
        }
        
        /// <summary>
        /// Overwrites all six fields from value, taking Tags by reference.
        /// </summary>
        public void LoadExperimentData(ExperimentData value) {
            Name = value.Name;
            EndsAt = value.EndsAt;
            StartsAt = value.StartsAt;
            Tags = value.Tags;
            Content = value.Content;
            CreatedBy = value.CreatedBy;
        }
        
        /// <summary>
        /// Replaces any existing entry, so a later Register under a scanned key wins.
        /// </summary>
        public static void Register(String id, Func<Object> ctor) {
            __ctors[id] = ctor;
        }

        public static void Unregister(String id) {
            __ctors.Remove(id);
        }

        /// <summary>
        /// Throws a plain Exception naming the id when no factory is registered; otherwise it
        /// returns a new blank instance for Populate to fill.
        /// </summary>
        public static object CreateInstance(String id) {
            Func<Object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface ExperimentData.");
            }
            return ctor();
        }
    }
    
    /// <summary>
    /// Writes the six fields flat, in order, with no wrapper. ReadJson needs every key, a "tags"
    /// array and timestamps matching Tsz.
    /// </summary>
    public class ExperimentDataStruct_JsonNetConverter : JsonNetConverter<ExperimentDataStruct> {
        public ExperimentDataStruct_JsonNetConverter() : base() { }
        public override void WriteJson(JsonWriter writer, ExperimentDataStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WritePropertyName("endsAt");
            writer.WriteValue(v.EndsAt.ToString(v.EndsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("startsAt");
            writer.WriteValue(v.StartsAt.ToString(v.StartsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("tags");
            writer.WriteStartArray();
            foreach (var i in v.Tags) {
                serializer.Serialize(writer, i);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("content");
            writer.WriteValue(v.Content);
            writer.WritePropertyName("createdBy");
            writer.WriteValue(v.CreatedBy.ToString());
            writer.WriteEndObject();
        }
        public override ExperimentDataStruct ReadJson(JsonReader reader, Type objectType, ExperimentDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            var tags = new List<Tag>();
            foreach (var jTag in (JArray) jObject["tags"]) {
                var tag = serializer.Deserialize<Tag>(jTag.CreateReader());
                tags.Add(tag);
            }
            return new ExperimentDataStruct(
                jObject["name"].Value<string>(),
                DateTime.ParseExact(jObject["endsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                DateTime.ParseExact(jObject["startsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture),
                tags,
                jObject["content"].Value<string>(),
                UserID.From(jObject["createdBy"].Value<string>()));
        }
    }

}
