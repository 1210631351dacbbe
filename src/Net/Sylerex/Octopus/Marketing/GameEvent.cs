/*
 * Defines marketing game-event records and the Newtonsoft.Json converters that write each field by
 * hand in a fixed order and read it back by key from a loaded JObject. GameEvent carries the full
 * record, and GameEventBrief has the same fields minus Content. GameEventBriefDataStruct holds
 * only the editable subset that the To…/Load… methods copy between implementations. Dates are
 * written with a UTC or zoned pattern chosen by DateTimeKind and parsed back with
 * JsonNetTimeFormats.Tsz. GameEventBriefData values can be wrapped under their full class name,
 * and GameEventBriefDataStruct's static registry turns that name back into a new instance.
 */
using System;
using System.Collections.Generic;
using Markdown = System.String;
using Json = System.Object;
using Newtonsoft.Json;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Linq;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Services.Fingerprint;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Marketing {
    /// <summary>
    /// The attribute makes Json.NET use ExploreTarget_JsonNetConverter wherever an ExploreTarget is
    /// serialized or deserialized, so the property names below never reach JSON directly.
    /// </summary>
    [JsonConverter(typeof(ExploreTarget_JsonNetConverter))]
    public  class ExploreTarget
    {
        
        /// <summary>
        /// Starts with empty lists so the converter's foreach loops over Contexts and Ids succeed
        /// on a fresh instance; the strings and ActivityPeriod stay null.
        /// </summary>
        public ExploreTarget() {
            Contexts = new List<Context>();
            Ids = new List<DeviceIDType>();
        }

        /// <summary>
        /// Keeps the given lists by reference, so later changes by the caller show up here; passing
        /// null for contexts or ids makes WriteJson throw when it loops over them.
        /// </summary>
        public   ExploreTarget(String targetSegmentStructure,TimeRange activityPeriod,String targetSegment,List<Context> contexts,List<DeviceIDType> ids)
        {
            TargetSegmentStructure = targetSegmentStructure;
            ActivityPeriod = activityPeriod;
            TargetSegment = targetSegment;
            Contexts = contexts;
            Ids = ids;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing";

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public static readonly string RTTI_CLASSNAME = "ExploreTarget";

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.ExploreTarget";

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }

        public String TargetSegmentStructure {get;set;}

        public TimeRange ActivityPeriod {get;set;}

        public String TargetSegment {get;set;}

        public List<Context> Contexts {get;set;}

        public List<DeviceIDType> Ids {get;set;}

    }

    public  class ExploreTarget_JsonNetConverter : JsonNetConverter<ExploreTarget> {
        public ExploreTarget_JsonNetConverter(){
        }

        /// <summary>
        /// Writes keys in a fixed order; ActivityPeriod and each Context go through the serializer
        /// so their own converters apply, while each DeviceIDType is written as plain text.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ExploreTarget v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("targetSegmentStructure");
            writer.WriteValue(v.TargetSegmentStructure);
            writer.WritePropertyName("activityPeriod");
            serializer.Serialize(writer, v.ActivityPeriod);
            writer.WritePropertyName("targetSegment");
            writer.WriteValue(v.TargetSegment);
            writer.WritePropertyName("contexts");
            writer.WriteStartArray();
            foreach (var item in v.Contexts)
            {
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("ids");
            writer.WriteStartArray();
            foreach (var item in v.Ids)
            {
                // Ids are stored as their ToString text and ReadJson maps them back with
                // DeviceIDTypeHelpers.From, so the two must agree on every spelling.
                writer.WriteValue(item.ToString());
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Loads the whole object first, so key order in the input doesn't matter; existingValue is
        /// ignored and a new instance is always returned. A missing contexts or ids key casts to a
        /// null JArray and the foreach then throws.
        /// </summary>
        public override ExploreTarget ReadJson(JsonReader reader, Type objectType, ExploreTarget existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jo = JObject.Load(reader);
            // CreateReader on the sub-token lets the serializer apply TimeRange's own converter to
            // just that fragment.
            var activityPeriod = serializer.Deserialize<TimeRange>(jo["activityPeriod"].CreateReader());
            var contexts = new List<Context>();
            foreach (var item in (JArray)jo["contexts"])
            {
                var _item = serializer.Deserialize<Context>(item.CreateReader());
                contexts.Add(_item);
            }
            var ids = new List<DeviceIDType>();
            foreach (var item in (JArray)jo["ids"])
            {
                var _item = DeviceIDTypeHelpers.From(item.Value<String>());
                ids.Add(_item);
            }
            // Arguments follow the constructor's parameter order, not the order of keys in the
            // JSON.
            return new ExploreTarget(jo["targetSegmentStructure"].Value<String>(),activityPeriod,jo["targetSegment"].Value<String>(),contexts,ids);
        }

    } // end of        public  class ExploreTarget_JsonNetConverter : JsonNetConverter<ExploreTarget> {

    /// <summary>
    /// Implementing both GameEventData and GameEventBriefData lets one GameEvent be passed wherever
    /// either view is expected.
    /// </summary>
    [JsonConverter(typeof(GameEvent_JsonNetConverter))]
    public  class GameEvent : GameEventData , GameEventBriefData , IRTTI
    {
        
        /// <summary>
        /// Only Tags gets a default, so an event built this way serializes with an empty tag array;
        /// every other field keeps its type default.
        /// </summary>
        public GameEvent() {
            Tags = new List<Tag>();
        }

        public   GameEvent(int duration,Boolean deviceTime,String name,DateTime updatedAt,DateTime endsAt,DateTime startsAt,Boolean closed,List<Tag> tags,GameEventID id,String content,UserID createdBy,Boolean exclusive)
        {
            Duration = duration;
            DeviceTime = deviceTime;
            Name = name;
            UpdatedAt = updatedAt;
            EndsAt = endsAt;
            StartsAt = startsAt;
            Closed = closed;
            Tags = tags;
            Id = id;
            Content = content;
            CreatedBy = createdBy;
            Exclusive = exclusive;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing";

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public static readonly string RTTI_CLASSNAME = "GameEvent";

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEvent";

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }

        public int Duration {get;set;}

        public bool DeviceTime {get;set;}

        public String Name {get;set;}

        public DateTime UpdatedAt {get;set;}

        public DateTime EndsAt {get;set;}

        public DateTime StartsAt {get;set;}

        public bool Closed {get;set;}

        public List<Tag> Tags {get;set;}

        public GameEventID Id {get;set;}

        public String Content {get;set;}

        public UserID CreatedBy {get;set;}

        public bool Exclusive {get;set;}

        /// <summary>
        /// Copies only the data fields into a new GameEventDataStruct; UpdatedAt, Closed and Id are
        /// left out. Tags is shared, not cloned, so adding a tag to the result also changes this
        /// event.
        /// </summary>
        public GameEventData ToGameEventData() {
            return new GameEventDataStruct {
                Duration = Duration,
                DeviceTime = DeviceTime,
                Name = Name,
                EndsAt = EndsAt,
                StartsAt = StartsAt,
                Tags = Tags,
                Content = Content,
                CreatedBy = CreatedBy,
                Exclusive = Exclusive};
        }

        /// <summary>
        /// Overwrites the same nine fields ToGameEventData copies and keeps this object's Id,
        /// UpdatedAt and Closed, so an edited data copy can be loaded back without changing the
        /// event's identity.
        /// </summary>
        public void LoadGameEventData(GameEventData value) {
            Duration = value.Duration;
            DeviceTime = value.DeviceTime;
            Name = value.Name;
            EndsAt = value.EndsAt;
            StartsAt = value.StartsAt;
            Tags = value.Tags;
            Content = value.Content;
            CreatedBy = value.CreatedBy;
            Exclusive = value.Exclusive;
        }

    }

    public  class GameEvent_JsonNetConverter : JsonNetConverter<GameEvent> {
        public GameEvent_JsonNetConverter(){
        }

        /// <summary>
        /// Each DateTime is written with TsuDefault when its Kind is Utc and with TszDefault when
        /// it is Local or Unspecified, so the chosen pattern depends on how the value is tagged,
        /// not on its instant.
        /// </summary>
        public override void WriteJson(JsonWriter writer, GameEvent v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("duration");
            writer.WriteValue(v.Duration);
            writer.WritePropertyName("deviceTime");
            writer.WriteValue(v.DeviceTime);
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
            foreach (var item in v.Tags)
            {
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("id");
            // Id and CreatedBy go out as ToString text and come back through GameEventID.From and
            // UserID.From, so each pair must round-trip.
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("content");
            writer.WriteValue(v.Content);
            writer.WritePropertyName("createdBy");
            writer.WriteValue(v.CreatedBy.ToString());
            writer.WritePropertyName("exclusive");
            writer.WriteValue(v.Exclusive);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Every key is looked up by name and treated as required; tags must be an array. All three
        /// timestamps use ParseExact with JsonNetTimeFormats.Tsz and the invariant culture, so a
        /// string that doesn't match throws FormatException.
        /// </summary>
        public override GameEvent ReadJson(JsonReader reader, Type objectType, GameEvent existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jo = JObject.Load(reader);
            var tags = new List<Tag>();
            foreach (var item in (JArray)jo["tags"])
            {
                var _item = serializer.Deserialize<Tag>(item.CreateReader());
                tags.Add(_item);
            }
            // JSON key order in WriteJson and this constructor order match, so adding a field
            // means changing the class, WriteJson and this call together.
            return new GameEvent(jo["duration"].Value<int>(),jo["deviceTime"].Value<bool>(),jo["name"].Value<String>(),DateTime.ParseExact(jo["updatedAt"].Value<String>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),DateTime.ParseExact(jo["endsAt"].Value<String>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),DateTime.ParseExact(jo["startsAt"].Value<String>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),jo["closed"].Value<bool>(),tags,GameEventID.From(jo["id"].Value<String>()),jo["content"].Value<String>(),UserID.From(jo["createdBy"].Value<String>()),jo["exclusive"].Value<bool>());
        }

    } // end of        public  class GameEvent_JsonNetConverter : JsonNetConverter<GameEvent> {

    /// <summary>
    /// This is "brief" version of GameEvent you must not hold references to GameEvent object.
    /// This version contain most usable informtion ans useful for UI
    /// </summary>
    [JsonConverter(typeof(GameEventBrief_JsonNetConverter))]
    public  class GameEventBrief : GameEventBriefData , IRTTI
    {
        
        /// <summary>
        /// Same defaults as GameEvent's parameterless constructor; this type has no Content and no
        /// ToGameEventData.
        /// </summary>
        public GameEventBrief() {
            Tags = new List<Tag>();
        }

        public   GameEventBrief(int duration,Boolean deviceTime,String name,DateTime updatedAt,DateTime endsAt,DateTime startsAt,Boolean closed,List<Tag> tags,GameEventID id,UserID createdBy,Boolean exclusive)
        {
            Duration = duration;
            DeviceTime = deviceTime;
            Name = name;
            UpdatedAt = updatedAt;
            EndsAt = endsAt;
            StartsAt = startsAt;
            Closed = closed;
            Tags = tags;
            Id = id;
            CreatedBy = createdBy;
            Exclusive = exclusive;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing";

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public static readonly string RTTI_CLASSNAME = "GameEventBrief";

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventBrief";

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }

        public int Duration {get;set;}

        public bool DeviceTime {get;set;}

        public String Name {get;set;}

        public DateTime UpdatedAt {get;set;}

        public DateTime EndsAt {get;set;}

        public DateTime StartsAt {get;set;}

        public bool Closed {get;set;}

        public List<Tag> Tags {get;set;}

        public GameEventID Id {get;set;}

        public UserID CreatedBy {get;set;}

        public bool Exclusive {get;set;}

        /// <summary>
        /// Copies the brief subset into a new GameEventBriefDataStruct, dropping UpdatedAt, Closed
        /// and Id; the Tags list is shared by reference.
        /// </summary>
        public GameEventBriefData ToGameEventBriefData() {
            return new GameEventBriefDataStruct {
                Duration = Duration,
                DeviceTime = DeviceTime,
                Name = Name,
                EndsAt = EndsAt,
                StartsAt = StartsAt,
                Tags = Tags,
                CreatedBy = CreatedBy,
                Exclusive = Exclusive};
        }

        /// <summary>
        /// Takes the eight brief fields from any GameEventBriefData, a GameEvent included, and
        /// leaves Id, UpdatedAt and Closed as they were.
        /// </summary>
        public void LoadGameEventBriefData(GameEventBriefData value) {
            Duration = value.Duration;
            DeviceTime = value.DeviceTime;
            Name = value.Name;
            EndsAt = value.EndsAt;
            StartsAt = value.StartsAt;
            Tags = value.Tags;
            CreatedBy = value.CreatedBy;
            Exclusive = value.Exclusive;
        }

    }

    /// <summary>
    /// This is "brief" version of GameEvent you must not hold references to GameEvent object.
    /// This version contain most usable informtion ans useful for UI
    /// </summary>
    public  class GameEventBrief_JsonNetConverter : JsonNetConverter<GameEventBrief> {
        public GameEventBrief_JsonNetConverter(){
        }

        /// <summary>
        /// Same layout as GameEvent's writer without the content key.
        /// </summary>
        public override void WriteJson(JsonWriter writer, GameEventBrief v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("duration");
            writer.WriteValue(v.Duration);
            writer.WritePropertyName("deviceTime");
            writer.WriteValue(v.DeviceTime);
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
            foreach (var item in v.Tags)
            {
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("createdBy");
            writer.WriteValue(v.CreatedBy.ToString());
            writer.WritePropertyName("exclusive");
            writer.WriteValue(v.Exclusive);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads only the keys it needs by name, so JSON written for a GameEvent also loads here;
        /// its content key is never looked up.
        /// </summary>
        public override GameEventBrief ReadJson(JsonReader reader, Type objectType, GameEventBrief existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jo = JObject.Load(reader);
            var tags = new List<Tag>();
            foreach (var item in (JArray)jo["tags"])
            {
                var _item = serializer.Deserialize<Tag>(item.CreateReader());
                tags.Add(_item);
            }
            return new GameEventBrief(jo["duration"].Value<int>(),jo["deviceTime"].Value<bool>(),jo["name"].Value<String>(),DateTime.ParseExact(jo["updatedAt"].Value<String>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),DateTime.ParseExact(jo["endsAt"].Value<String>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),DateTime.ParseExact(jo["startsAt"].Value<String>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),jo["closed"].Value<bool>(),tags,GameEventID.From(jo["id"].Value<String>()),UserID.From(jo["createdBy"].Value<String>()),jo["exclusive"].Value<bool>());
        }

    } // end of        public  class GameEventBrief_JsonNetConverter : JsonNetConverter<GameEventBrief> {

    /// <summary>
    /// Wrapper converter for the GameEventBriefData interface; it writes a class-name key that
    /// GameEventBriefDataStruct's registry resolves on the way back.
    /// </summary>
    public  class GameEventBriefData_JsonNetConverter : JsonNetConverter<GameEventBriefData> {
        public GameEventBriefData_JsonNetConverter(){
        }

        /// <summary>
        /// Writes the value wrapped in a single-property object keyed by its full class name, for
        /// example {"net.sylerex.octopus.marketing.GameEventBrief": {...}}. The reader uses that
        /// key to pick the concrete type.
        /// </summary>
        public override void WriteJson(JsonWriter writer, GameEventBriefData value, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The inner value goes back through the serializer by its runtime type.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Only the first property is read and any others are ignored. An empty object makes
        /// First() throw InvalidOperationException, and a name the registry doesn't know throws
        /// from CreateInstance.
        /// </summary>
        public override GameEventBriefData ReadJson(JsonReader reader, Type objectType, GameEventBriefData existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jo = JObject.Load(reader);
            var type = jo.Properties().First();
            var result = GameEventBriefDataStruct.CreateInstance(type.Name);
            // Populate fills the instance the registry factory made instead of building one. The
            // cast below holds for types the static scan registered, since the scan keeps only
            // GameEventBriefData implementations; a factory added with Register has no such check.
            serializer.Populate(type.Value.CreateReader(), result);
            return (GameEventBriefData)result;
        }
    } // end of  public  class GameEventBriefData_JsonNetConverter : JsonNetConverter<GameEventBriefData>

    /// <summary>
    /// This is "brief" version of GameEvent you must not hold references to GameEvent object.
    /// This version contain most usable informtion ans useful for UI
    /// </summary>
    [JsonConverter(typeof(GameEventBriefDataStruct_JsonNetConverter))]
    public  class GameEventBriefDataStruct : GameEventBriefData , IRTTI
    {
        /// <summary>
        /// These names nest under GameEventBriefData, so this type's registry key is
        /// "net.sylerex.octopus.marketing.GameEventBriefData.Struct", not its C# class name.
        /// </summary>
        public            static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventBriefData";

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public            static readonly string RTTI_CLASSNAME = "Struct";

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public            static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventBriefData.Struct";

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }

        /// <summary>
        /// Maps a full class name, such as "net.sylerex.octopus.marketing.GameEventBrief", to a
        /// factory for that type.
        /// </summary>
        private static Dictionary<string, System.Func<object>> __ctors;

        /// <summary>
        /// The registry factory builds this type through Activator.CreateInstance, which needs this
        /// public parameterless constructor.
        /// </summary>
        public GameEventBriefDataStruct () {
            Tags = new List<Tag>();
        }

        public   GameEventBriefDataStruct(int duration,Boolean deviceTime,String name,DateTime endsAt,DateTime startsAt,List<Tag> tags,UserID createdBy,Boolean exclusive)
        {
            Duration = duration;
            DeviceTime = deviceTime;
            Name = name;
            EndsAt = endsAt;
            StartsAt = startsAt;
            Tags = tags;
            CreatedBy = createdBy;
            Exclusive = exclusive;
        }

        /// <summary>
        /// Runs once, before the type's first use, for example the first CreateInstance call. It
        /// scans only the executing assembly, so types in other assemblies must be added with
        /// Register.
        /// </summary>
        static GameEventBriefDataStruct() {
            __ctors = new Dictionary<string, Func<object>>();
            var T = typeof(GameEventBriefData);
            var assemblies = new Assembly[] {
                Assembly.GetExecutingAssembly()
            };
            foreach (var domainAssembly in assemblies) {
                Type[] assemblyTypes = null;
                // If GetTypes throws, for example with ReflectionTypeLoadException, the whole
                // assembly is skipped and none of its types get registered.
                try {
                    assemblyTypes = domainAssembly.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in assemblyTypes) {
                    // Keeps non-interface types assignable to GameEventBriefData that expose a
                    // public RTTI_FULLCLASSNAME field; among the types here, GameEvent,
                    // GameEventBrief and GameEventBriefDataStruct qualify.
                    if (T.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var C = tp.GetField("RTTI_FULLCLASSNAME");
                        if (C != null) {
                            // Each lambda captures its own tp, since a foreach variable is new on
                            // each pass. Activator.CreateInstance runs only when CreateInstance is
                            // called, so a type without a public parameterless constructor fails
                            // then, not here. If two types share a name, the one met later wins.
                            Register((string) C.GetValue(null), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds or replaces the factory for id; a later call with the same id overwrites an earlier
        /// one, scanned entries included.
        /// </summary>
        public static void Register(string id, Func<object> ctor) {
            __ctors[id] = ctor;
        }

        /// <summary>
        /// Removing an unknown id does nothing; after removal, CreateInstance for that id throws.
        /// </summary>
        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        /// <summary>
        /// Looks up the factory and calls it, so each call returns a new object. For example,
        /// "net.sylerex.octopus.marketing.GameEventBrief" yields a GameEventBrief whose Tags list
        /// is empty and whose other fields are defaults.
        /// </summary>
        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface GameEventBriefData.");
            }
            return ctor();
        }

        public int Duration {get;set;}

        public bool DeviceTime {get;set;}

        public String Name {get;set;}

        public DateTime EndsAt {get;set;}

        public DateTime StartsAt {get;set;}

        public List<Tag> Tags {get;set;}

        public UserID CreatedBy {get;set;}

        public bool Exclusive {get;set;}

        /// <summary>
        /// Returns a shallow copy: a new object that shares this one's Tags list.
        /// </summary>
        public GameEventBriefData ToGameEventBriefData() {
            return new GameEventBriefDataStruct {
                Duration = Duration,
                DeviceTime = DeviceTime,
                Name = Name,
                EndsAt = EndsAt,
                StartsAt = StartsAt,
                Tags = Tags,
                CreatedBy = CreatedBy,
                Exclusive = Exclusive};
        }

        /// <summary>
        /// Copies all eight fields, so Load followed by ToGameEventBriefData reproduces the
        /// source's brief data, with Tags still shared.
        /// </summary>
        public void LoadGameEventBriefData(GameEventBriefData value) {
            Duration = value.Duration;
            DeviceTime = value.DeviceTime;
            Name = value.Name;
            EndsAt = value.EndsAt;
            StartsAt = value.StartsAt;
            Tags = value.Tags;
            CreatedBy = value.CreatedBy;
            Exclusive = value.Exclusive;
        }

    }

    /// <summary>
    /// This is "brief" version of GameEvent you must not hold references to GameEvent object.
    /// This version contain most usable informtion ans useful for UI
    /// </summary>
    public  class GameEventBriefDataStruct_JsonNetConverter : JsonNetConverter<GameEventBriefDataStruct> {
        public GameEventBriefDataStruct_JsonNetConverter(){
        }

        /// <summary>
        /// Writes only the eight brief-data keys; there is no updatedAt, closed or id because this
        /// type has none.
        /// </summary>
        public override void WriteJson(JsonWriter writer, GameEventBriefDataStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("duration");
            writer.WriteValue(v.Duration);
            writer.WritePropertyName("deviceTime");
            writer.WriteValue(v.DeviceTime);
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WritePropertyName("endsAt");
            writer.WriteValue(v.EndsAt.ToString(v.EndsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("startsAt");
            writer.WriteValue(v.StartsAt.ToString(v.StartsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("tags");
            writer.WriteStartArray();
            foreach (var item in v.Tags)
            {
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("createdBy");
            writer.WriteValue(v.CreatedBy.ToString());
            writer.WritePropertyName("exclusive");
            writer.WriteValue(v.Exclusive);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Follows the same rules as the other readers: every key is required, endsAt and startsAt
        /// are parsed with ParseExact against Tsz, and createdBy goes through UserID.From.
        /// </summary>
        public override GameEventBriefDataStruct ReadJson(JsonReader reader, Type objectType, GameEventBriefDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jo = JObject.Load(reader);
            var tags = new List<Tag>();
            foreach (var item in (JArray)jo["tags"])
            {
                var _item = serializer.Deserialize<Tag>(item.CreateReader());
                tags.Add(_item);
            }
            return new GameEventBriefDataStruct(jo["duration"].Value<int>(),jo["deviceTime"].Value<bool>(),jo["name"].Value<String>(),DateTime.ParseExact(jo["endsAt"].Value<String>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),DateTime.ParseExact(jo["startsAt"].Value<String>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None),tags,UserID.From(jo["createdBy"].Value<String>()),jo["exclusive"].Value<bool>());
        }

    } // end of        public  class GameEventBriefDataStruct_JsonNetConverter : JsonNetConverter<GameEventBriefDataStruct> {
} // end of namespace Net.Sylerex.Octopus.Marketing
