/*
 * Implements IdentitySecurity as a set of secrets keyed by IdentityId plus a history list of
 * AliasIdLink entries, and converts it to and from JSON. A static registry maps full class names
 * to factories, and IdentitySecurity_JsonNetConverter calls CreateInstance with the name found in
 * its wrapper property. The struct's own converter writes keys as an object whose property names
 * are IdentityId text, and writes history as an array.
 */
namespace Net.Sylerex.Services.Fingerprint {
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using IRT.Marshaller;
	using System.Reflection;
	

	[JsonConverter(typeof(IdentitySecurityStruct_JsonNetConverter))]
    public class IdentitySecurityStruct : IdentitySecurity, IRT.IRTTI {
        /// <summary>
        /// Starts with empty collections, so an instance built this way can be written without null
        /// checks.
        /// </summary>
        public IdentitySecurityStruct() {
            Keys = new Dictionary<IdentityId, IdentitySecret>();
            History = new List<AliasIdLink>();
        }
        public IdentitySecurityStruct(Dictionary<IdentityId, IdentitySecret> keys, List<AliasIdLink> history){
            Keys = keys;
            History = history;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.IdentitySecurity";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.IdentitySecurity.Struct";

        /// <summary>
        /// Static and shared by every Register, Unregister and CreateInstance call; this class's
        /// own key is net.sylerex.services.fingerprint.IdentitySecurity.Struct.
        /// </summary>
        private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Fills the registry before any static member is first used. It finds non-interface
        /// IdentitySecurity types in the executing assembly that expose RTTI_FULLCLASSNAME, and
        /// skips the assembly if its types fail to load.
        /// </summary>
        static IdentitySecurityStruct() {
            var pt = typeof(IdentitySecurity);
            Assembly[] embeded = new Assembly[] { Assembly.GetExecutingAssembly() };
            foreach (var asm in embeded) {
                Type[] types = null;
                try { types = asm.GetTypes(); } catch (System.Exception) { continue; }
                foreach (var tp in types) {
                    if (pt.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null) {
                            Register((string)fi.GetValue(null), () => Activator.CreateInstance(tp));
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

        /// <summary>
        /// IdentityId keys compare by Guid, so a separately parsed id with the same Guid matches.
        /// </summary>
        public Dictionary<IdentityId, IdentitySecret> Keys { get; set; }
        public List<AliasIdLink> History { get; set; }

        /// <summary>
        /// The copy shares the same Keys dictionary and History list; neither collection is cloned.
        /// </summary>
        public IdentitySecurity ToIdentitySecurity() {
            return new IdentitySecurityStruct {
                Keys = Keys, 
                History = History
            };
        }

        /// <summary>
        /// Takes value's references as they are, so both objects then share the same collections.
        /// </summary>
        public void LoadIdentitySecurity(IdentitySecurity value) {
            this.Keys = value.Keys;
            this.History = value.History;
        }

        /// <summary>
        /// A repeated id replaces the earlier factory.
        /// </summary>
        public static void Register(string id, Func<object> ctor) {
            __ctors[id] = ctor;
        }

        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        /// <summary>
        /// An unregistered id throws System.Exception naming the id and the IdentitySecurity
        /// interface.
        /// </summary>
        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new System.Exception("Unknown class name: " + id + " for interface IdentitySecurity.");
            }
            return ctor();
        }
    }


    public class IdentitySecurityStruct_JsonNetConverter : JsonNetConverter<IdentitySecurityStruct> {
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, IdentitySecurityStruct v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("keys");
            writer.WriteStartObject();
            foreach (KeyValuePair<IdentityId, IdentitySecret> item in v.Keys){
                // Each key is written as IdentityId# plus its Guid, the form that IdentityId.From
                // parses back in ReadJson.
                writer.WritePropertyName(item.Key.ToString());
                serializer.Serialize(writer, item.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("history");
            writer.WriteStartArray();
            foreach (AliasIdLink item in v.History){
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override IdentitySecurityStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, IdentitySecurityStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // Loads the whole object first. Both keys and history must be present, or the null
            // token throws when it is enumerated.
            Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
            Dictionary<IdentityId, IdentitySecret> __keys = new Dictionary<IdentityId, IdentitySecret>();
            foreach (Newtonsoft.Json.Linq.JProperty item in ((Newtonsoft.Json.Linq.JObject)o["keys"]).Properties()){
                var ser = serializer.Deserialize<IdentitySecret>(item.Value.CreateReader());
                // IdentityId.From throws on a malformed name. Because keys compare by Guid,
                // Add throws when two names carry the same Guid.
                __keys.Add(IdentityId.From(item.Name), ser);
            }
            List<AliasIdLink> __history = new List<AliasIdLink>();
            // Each history entry is deserialized separately in array order, so the list keeps the
            // order in which it was written.
            foreach (Newtonsoft.Json.Linq.JToken item in ((Newtonsoft.Json.Linq.JArray)o["history"])){
                var ser = serializer.Deserialize<AliasIdLink>(item.CreateReader());
                __history.Add(ser);
            }
            return new IdentitySecurityStruct(
                keys: __keys,
                history: __history
            );
        }
    }
}
