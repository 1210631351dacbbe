// WARNING: Auto generated code, do not modify!
namespace Net.Sylerex.Services.Clerk
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using UnityEngine;
    using IRT.Marshaller;
    /// <summary>
    /// Maps the clerk service's data types to and from JSON. The interface types Capacity, Duration
    /// and ClientData have converters that wrap each body in a one-key object named by the concrete
    /// full class name. On read, those converters look the name up in the matching Struct class's
    /// constructor registry and then populate the new instance. Each concrete class has a converter
    /// that writes its fields by hand under fixed lowercase keys and rebuilds the object through a
    /// constructor on read. Each Struct class fills its registry once, in its static constructor,
    /// by scanning the executing assembly with reflection for implementations that expose
    /// RTTI_FULLCLASSNAME.
    /// </summary>
    public class Capacity_JsonNetConverter : JsonNetConverter<Capacity> {
        public Capacity_JsonNetConverter() { }
        public override void WriteJson(JsonWriter writer, Capacity value, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Reads the one-key wrapper that WriteJson produces. Only the first key counts, an empty
        /// object throws, and the key must be a registered full class name such as
        /// "net.sylerex.services.clerk.Capacity.Struct".
        /// </summary>
        public override Capacity ReadJson(JsonReader reader, Type objectType, Capacity existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            var property = jObject.Properties().First();
            // This call runs CapacityStruct's static constructor, and with it the reflection scan,
            // if nothing has touched CapacityStruct's static members before.
            var instance = CapacityStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), instance);
            return (Capacity)instance;
        }
    }
    /// <summary>
    /// Uses the same wrapper scheme as the Capacity converter. The key must name a registered
    /// Duration, such as "net.sylerex.services.clerk.Duration.Struct", but DurationStruct has no
    /// properties for Populate to fill.
    /// </summary>
    public class Duration_JsonNetConverter : JsonNetConverter<Duration> {
        public Duration_JsonNetConverter() { }
        public override void WriteJson(JsonWriter writer, Duration value, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override Duration ReadJson(JsonReader reader, Type objectType, Duration existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            var property = jObject.Properties().First();
            var instance = DurationStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), instance);
            return (Duration)instance;
        }
    }
    /// <summary>
    /// Uses the same wrapper scheme for ClientData. The registry comes from ClientDataStruct, and
    /// the inner object is populated into the instance that the registry builds.
    /// </summary>
    public class ClientData_JsonNetConverter : JsonNetConverter<ClientData> {
        public ClientData_JsonNetConverter() { }
        public override void WriteJson(JsonWriter writer, ClientData value, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override ClientData ReadJson(JsonReader reader, Type objectType, ClientData existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            var property = jObject.Properties().First();
            var instance = ClientDataStruct.CreateInstance(property.Name);
            serializer.Populate(property.Value.CreateReader(), instance);
            return (ClientData)instance;
        }
    }
}
namespace Net.Sylerex.Services.Clerk
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Reflection;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;
    
    /// <summary>
    /// Pairs a reset policy with a ladder id. It has RTTI names but does not implement IRT.IRTTI,
    /// and it is written as a plain object rather than inside a class-name wrapper.
    /// </summary>
    [JsonConverter(typeof(ClientLadderId_JsonNetConverter))]
    public class ClientLadderId {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "ClientLadderId";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.ClientLadderId";
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        /// <summary>
        /// Both properties start null and must be set before writing, because WriteJson
        /// dereferences each of them.
        /// </summary>
        public ClientLadderId() {
        }
        public ClientLadderId(Reset resetPeriod, LadderId systemId) {
            this.ResetPeriod = resetPeriod;
            this.SystemId = systemId;
        }
        public Reset ResetPeriod { get; set; }
        public LadderId SystemId { get; set; }
    }
    public class ClientLadderId_JsonNetConverter : JsonNetConverter<ClientLadderId> {
        /// <summary>
        /// Produces {"resetPeriod":{&lt;reset full class name&gt;:&lt;reset
        /// body&gt;},"systemId":&lt;text&gt;}, wrapping the reset by hand with the same one-key
        /// scheme the interface converters use.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ClientLadderId v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("resetPeriod");
            writer.WriteStartObject();
            writer.WritePropertyName(v.ResetPeriod.GetFullClassName());
            serializer.Serialize(writer, v.ResetPeriod);
            writer.WriteEndObject();
            writer.WritePropertyName("systemId");
            // SystemId is stored as its ToString text and read back through LadderId.From, so the
            // two forms must agree for a value to survive a round trip.
            writer.WriteValue(v.SystemId.ToString());
            writer.WriteEndObject();
        }
        public override ClientLadderId ReadJson(JsonReader reader, Type objectType, ClientLadderId existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            // Deserialize<Reset> receives the whole wrapper object, so decoding the reset depends
            // on the converter the serializer finds for Reset. Both keys are required.
            return new ClientLadderId((Reset)serializer.Deserialize<Reset>(jObject["resetPeriod"].CreateReader()), LadderId.From((string)jObject["systemId"].Value<string>()));
        }
    }
    /// <summary>
    /// A Reset with no fields, named "net.sylerex.services.clerk.EventDriven" and written as an
    /// empty object.
    /// </summary>
    [JsonConverter(typeof(EventDriven_JsonNetConverter))]
    public class EventDriven : Reset, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "EventDriven";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.EventDriven";
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        #region 'Reset'
        /// <summary>
        /// Returns a new ResetStruct with nothing copied, since EventDriven holds no state.
        /// </summary>
        public Reset ToReset() {
            var ___ret = new ResetStruct();
            return ___ret;
        }
        /// <summary>
        /// Holds no state, so loading changes nothing.
        /// </summary>
        public void LoadReset(Reset value) {
        }
        #endregion
    }
    public class EventDriven_JsonNetConverter : JsonNetConverter<EventDriven> {
        public override void WriteJson(JsonWriter writer, EventDriven v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }
        public override EventDriven ReadJson(JsonReader reader, Type objectType, EventDriven existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // Skip consumes the whole value, nested content included, so the reader ends past it
            // and any keys inside are ignored.
            reader.Skip();
            return new EventDriven();
        }
    }
    /// <summary>
    /// A Reset carrying one Int32, Duration, written as {"duration":n}.
    /// </summary>
    [JsonConverter(typeof(Custom_JsonNetConverter))]
    public class Custom : Reset, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "Custom";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Custom";
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        public Custom() {
            this.Duration = default(Int32);
        }
        public Custom(Int32 duration) {
            this.Duration = duration;
        }
        public Int32 Duration { get; set; }
        #region 'Reset'
        public Reset ToReset() {
            var ___ret = new ResetStruct();
            return ___ret;
        }
        public void LoadReset(Reset value) {
        }
        #endregion
    }
    public class Custom_JsonNetConverter : JsonNetConverter<Custom> {
        public override void WriteJson(JsonWriter writer, Custom v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("duration");
            writer.WriteValue(v.Duration);
            writer.WriteEndObject();
        }
        public override Custom ReadJson(JsonReader reader, Type objectType, Custom existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            // For example, "duration":7 gives Duration 7. A missing key makes the indexer give
            // null and the Value call throw.
            return new Custom((Int32)jObject["duration"].Value<int>());
        }
    }
    /// <summary>
    /// A Score holding one Int64. Diff and Exact have the same shape and the same body,
    /// {"value":n}, so the body alone cannot tell them apart.
    /// </summary>
    [JsonConverter(typeof(Diff_JsonNetConverter))]
    public class Diff : Score, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "Diff";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Diff";
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        public Diff() {
            this.Value = default(Int64);
        }
        public Diff(Int64 value) {
            this.Value = value;
        }
        public Int64 Value { get; set; }
        #region 'Score'
        /// <summary>
        /// Copies Value into a new ScoreStruct.
        /// </summary>
        public Score ToScore() {
            var ___ret = new ScoreStruct();
            ___ret.Value = this.Value;
            return ___ret;
        }
        /// <summary>
        /// Takes any Score implementation and copies its Value.
        /// </summary>
        public void LoadScore(Score value) {
            this.Value = value.Value;
        }
        #endregion
    }
    public class Diff_JsonNetConverter : JsonNetConverter<Diff> {
        public override void WriteJson(JsonWriter writer, Diff v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("value");
            writer.WriteValue(v.Value);
            writer.WriteEndObject();
        }
        public override Diff ReadJson(JsonReader reader, Type objectType, Diff existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            // The value key is required; reading it as long keeps integers beyond the Int32 range
            // intact.
            return new Diff((Int64)jObject["value"].Value<long>());
        }
    }
    /// <summary>
    /// Has the same shape and JSON body as Diff; only the type and its class name distinguish the
    /// two.
    /// </summary>
    [JsonConverter(typeof(Exact_JsonNetConverter))]
    public class Exact : Score, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "Exact";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Exact";
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        public Exact() {
            this.Value = default(Int64);
        }
        public Exact(Int64 value) {
            this.Value = value;
        }
        public Int64 Value { get; set; }
        #region 'Score'
        public Score ToScore() {
            var ___ret = new ScoreStruct();
            ___ret.Value = this.Value;
            return ___ret;
        }
        public void LoadScore(Score value) {
            this.Value = value.Value;
        }
        #endregion
    }
    public class Exact_JsonNetConverter : JsonNetConverter<Exact> {
        public override void WriteJson(JsonWriter writer, Exact v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("value");
            writer.WriteValue(v.Value);
            writer.WriteEndObject();
        }
        public override Exact ReadJson(JsonReader reader, Type objectType, Exact existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            return new Exact((Int64)jObject["value"].Value<long>());
        }
    }
    /// <summary>
    /// Default Capacity, holding an optional Slicing, and owner of the name-to-constructor registry
    /// that the Capacity converter reads.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(CapacityStruct_JsonNetConverter))]
    public class CapacityStruct : Capacity, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE;
        public static readonly string RTTI_CLASSNAME;
        public static readonly string RTTI_FULLCLASSNAME;
        private static Dictionary<string, System.Func<object>> __ctors;
        static CapacityStruct() {
            // The names are set first because the scan reads each type's RTTI_FULLCLASSNAME
            // through reflection, so CapacityStruct registers itself under
            // "net.sylerex.services.clerk.Capacity.Struct".
            RTTI_PACKAGE = "net.sylerex.services.clerk.Capacity";
            RTTI_CLASSNAME = "Struct";
            RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Capacity.Struct";
            __ctors = new Dictionary<string, System.Func<object>>();
            var type = typeof(Capacity);
            var assemblies = new[] { Assembly.GetExecutingAssembly() };
            foreach (var assembly in assemblies) {
                Type[] allTypes;
                try {
                    allTypes = assembly.GetTypes();
                } catch (Exception) {
                    // With only the executing assembly listed, a GetTypes failure leaves the
                    // registry empty.
                    continue;
                }
                foreach (var tp in allTypes) {
                    // Non-interface types assignable to Capacity are registered only if they
                    // expose a public RTTI_FULLCLASSNAME field; Activator needs a public
                    // parameterless constructor when CreateInstance later runs.
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fieldName = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fieldName != null) {
                            // A later type with the same name overwrites an earlier one, since
                            // Register uses the indexer.
                            Register((string)fieldName.GetValue(null), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        #region 'Capacity'
        public CapacityStruct() {
            this.Slicing = default(Slicing?);
        }
        public CapacityStruct(Slicing? slicing) {
            this.Slicing = slicing;
        }
        public Slicing? Slicing { get; set; }
        /// <summary>
        /// Returns a separate instance with the same Slicing; a null Slicing stays null.
        /// </summary>
        public Capacity ToCapacity() {
            var ___ret = new CapacityStruct();
            ___ret.Slicing = this.Slicing;
            return ___ret;
        }
        /// <summary>
        /// Takes any Capacity implementation and copies its Slicing.
        /// </summary>
        public void LoadCapacity(Capacity value) {
            this.Slicing = value.Slicing;
        }
        #endregion
        public static void Register(string id, Func<object> ctor) {
            // Adds or replaces the constructor for id.
            __ctors[id] = ctor;
        }
        public static void Unregister(string id) {
            // Does nothing if id is absent.
            __ctors.Remove(id);
        }
        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                // The message names the missing id and the interface.
                throw new Exception("Unknown class name: " + id + " for interface Capacity.");
            }
            return ctor();
        }
    }
    public class CapacityStruct_JsonNetConverter : JsonNetConverter<CapacityStruct> {
        public override void WriteJson(JsonWriter writer, CapacityStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            // A null Slicing writes no key at all, so CapacityStruct(null) becomes {}, while a set
            // value is written as its ToString text under "slicing".
            if (v.Slicing != null) {
                writer.WritePropertyName("slicing");
                writer.WriteValue(v.Slicing.Value.ToString());
            }
            writer.WriteEndObject();
        }
        public override CapacityStruct ReadJson(JsonReader reader, Type objectType, CapacityStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            Slicing? slicing = default(Slicing?);
            // An absent key and an explicit null both give a null Slicing, so {} and
            // {"slicing":null} read the same.
            if (jObject["slicing"] != null && jObject["slicing"].Type != JTokenType.Null) {
                // Any other value is read as text and turned back into a Slicing by
                // SlicingHelpers.From.
                slicing = (Slicing?)global::Net.Sylerex.Services.Clerk.SlicingHelpers.From(jObject["slicing"].Value<string>());
            }
            return new CapacityStruct(slicing);
        }
    }
    /// <summary>
    /// Default Duration with no fields, and owner of the registry for Duration names, filled by the
    /// same kind of scan as CapacityStruct's.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(DurationStruct_JsonNetConverter))]
    public class DurationStruct : Duration, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE;
        public static readonly string RTTI_CLASSNAME;
        public static readonly string RTTI_FULLCLASSNAME;
        private static Dictionary<string, System.Func<object>> __ctors;
        static DurationStruct() {
            // Set before the scan so the scan can read them and register this class under its own
            // full name.
            RTTI_PACKAGE = "net.sylerex.services.clerk.Duration";
            RTTI_CLASSNAME = "Struct";
            RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Duration.Struct";
            __ctors = new Dictionary<string, System.Func<object>>();
            var type = typeof(Duration);
            var assemblies = new[] { Assembly.GetExecutingAssembly() };
            foreach (var assembly in assemblies) {
                Type[] allTypes;
                try {
                    allTypes = assembly.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in allTypes) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fieldName = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fieldName != null) {
                            Register((string)fieldName.GetValue(null), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        #region 'Duration'
        /// <summary>
        /// Returns a new instance; there is no state to copy.
        /// </summary>
        public Duration ToDuration() {
            var ___ret = new DurationStruct();
            return ___ret;
        }
        /// <summary>
        /// Holds no state, so loading changes nothing.
        /// </summary>
        public void LoadDuration(Duration value) {
        }
        #endregion
        public static void Register(string id, Func<object> ctor) {
            __ctors[id] = ctor;
        }
        public static void Unregister(string id) {
            __ctors.Remove(id);
        }
        /// <summary>
        /// Throws for an unregistered id; otherwise each call returns a new object from the stored
        /// constructor.
        /// </summary>
        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface Duration.");
            }
            return ctor();
        }
    }
    public class DurationStruct_JsonNetConverter : JsonNetConverter<DurationStruct> {
        public override void WriteJson(JsonWriter writer, DurationStruct v, JsonSerializer serializer) {
            // Always written as {}.
            writer.WriteStartObject();
            writer.WriteEndObject();
        }
        public override DurationStruct ReadJson(JsonReader reader, Type objectType, DurationStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // Skip discards the value whatever it holds, so any keys sent in it are lost.
            reader.Skip();
            return new DurationStruct();
        }
    }
    /// <summary>
    /// Default ClientData holding two string-to-string maps, Data and Meta, and owner of the
    /// registry for ClientData names.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ClientDataStruct_JsonNetConverter))]
    public class ClientDataStruct : ClientData, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE;
        public static readonly string RTTI_CLASSNAME;
        public static readonly string RTTI_FULLCLASSNAME;
        private static Dictionary<string, System.Func<object>> __ctors;
        static ClientDataStruct() {
            // Assigned before the scan, which reads RTTI_FULLCLASSNAME back through reflection to
            // register this class.
            RTTI_PACKAGE = "net.sylerex.services.clerk.ClientData";
            RTTI_CLASSNAME = "Struct";
            RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.ClientData.Struct";
            __ctors = new Dictionary<string, System.Func<object>>();
            var type = typeof(ClientData);
            var assemblies = new[] { Assembly.GetExecutingAssembly() };
            foreach (var assembly in assemblies) {
                Type[] allTypes;
                try {
                    allTypes = assembly.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in allTypes) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fieldName = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fieldName != null) {
                            Register((string)fieldName.GetValue(null), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        #region 'ClientData'
        /// <summary>
        /// Starts both maps empty so a new instance can be written straight away. The two-argument
        /// constructor stores the given maps as they are, null included.
        /// </summary>
        public ClientDataStruct() {
            this.Data = new Dictionary<String, String>();
            this.Meta = new Dictionary<String, String>();
        }
        public ClientDataStruct(Dictionary<String, String> data, Dictionary<String, String> meta) {
            this.Data = data;
            this.Meta = meta;
        }
        public Dictionary<String, String> Data { get; set; }
        public Dictionary<String, String> Meta { get; set; }
        /// <summary>
        /// The new instance holds the same two dictionary objects, so a change made through either
        /// instance is seen by both.
        /// </summary>
        public ClientData ToClientData() {
            var ___ret = new ClientDataStruct();
            ___ret.Data = this.Data;
            ___ret.Meta = this.Meta;
            return ___ret;
        }
        /// <summary>
        /// Stores the other value's dictionary objects rather than copies, so the two instances
        /// then share them.
        /// </summary>
        public void LoadClientData(ClientData value) {
            this.Data = value.Data;
            this.Meta = value.Meta;
        }
        #endregion
        public static void Register(string id, Func<object> ctor) {
            __ctors[id] = ctor;
        }
        public static void Unregister(string id) {
            __ctors.Remove(id);
        }
        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface ClientData.");
            }
            return ctor();
        }
    }
    public class ClientDataStruct_JsonNetConverter : JsonNetConverter<ClientDataStruct> {
        public override void WriteJson(JsonWriter writer, ClientDataStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("data");
            writer.WriteStartObject();
            // Data must not be null, because foreach over null throws. For example, Data {"a":"1"}
            // with an empty Meta writes {"data":{"a":"1"},"meta":{}}.
            foreach (var kv in v.Data) {
                writer.WritePropertyName(kv.Key.ToString());
                // Each value is written as a JSON string, or as null when the entry's value is
                // null.
                writer.WriteValue(kv.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("meta");
            writer.WriteStartObject();
            foreach (var kv in v.Meta) {
                writer.WritePropertyName(kv.Key.ToString());
                writer.WriteValue(kv.Value);
            }
            writer.WriteEndObject();
            writer.WriteEndObject();
        }
        public override ClientDataStruct ReadJson(JsonReader reader, Type objectType, ClientDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            var data = new Dictionary<System.String, System.String>();
            // Both keys are required and must hold objects. A missing key casts to null and then
            // throws on Properties, and a non-object token throws on the cast.
            foreach (var kv in ((JObject)jObject["data"]).Properties()) {
                var key = (System.String)kv.Name;
                // A JSON null value becomes a null entry.
                var val = (System.String)kv.Value.Value<string>();
                // Keys come from property names, and the dictionary is fresh for each read.
                data.Add(key, val);
            }
            var meta = new Dictionary<System.String, System.String>();
            foreach (var kv in ((JObject)jObject["meta"]).Properties()) {
                var key = (System.String)kv.Name;
                var val = (System.String)kv.Value.Value<string>();
                meta.Add(key, val);
            }
            // The two freshly built maps belong to the new instance alone.
            return new ClientDataStruct(data, meta);
        }
    }
}
namespace Net.Sylerex.Services.Clerk
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Net.Sylerex.Services.Shared;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using UnityEngine;
    
    /// <summary>
    /// Result of a rank query: an OffsetLimit and a list of Rank entries. The default constructor
    /// gives an empty All list and leaves Limit null.
    /// </summary>
    [JsonConverter(typeof(FetchRankResponse_JsonNetConverter))]
    public class FetchRankResponse {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "FetchRankResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.FetchRankResponse";
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        public FetchRankResponse() {
            this.All = new List<Rank>();
        }
        /// <summary>
        /// Stores the given list object itself, so later changes the caller makes to it show up
        /// here.
        /// </summary>
        public FetchRankResponse(Net.Sylerex.Services.Shared.OffsetLimit limit, List<Rank> all) {
            this.Limit = limit;
            this.All = all;
        }
        public Net.Sylerex.Services.Shared.OffsetLimit Limit { get; set; }
        public List<Rank> All { get; set; }
    }
}
