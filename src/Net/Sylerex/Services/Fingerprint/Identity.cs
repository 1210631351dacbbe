/*
 * Models an identity record made of aliases, application bindings keyed by AppId, contexts keyed
 * by ContextId, metadata and an IdentityId, and converts it to and from JSON. IdentityStruct is
 * the concrete Identity. Its static constructor fills a registry that maps class-name strings to
 * factories, and CreateInstance uses that registry to turn a name back into an object.
 * IdentityStruct_JsonNetConverter writes both dictionaries as JSON objects keyed by each key's
 * ToString text. It reads those names back through AppId.From and ContextId.From.
 */
namespace Net.Sylerex.Services.Fingerprint {
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;
	using System.Reflection;
	
	[JsonConverter(typeof(Identity_JsonNetConverter))]
    public interface Identity : IRT.IRTTI {
        List<Alias> Aliases { get; set; }
        Dictionary<Net.Sylerex.Services.Shared.AppId, ApplicationBinding> Applications { get; set; }
        Dictionary<ContextId, Context> Contexts { get; set; }
        IdentityMetadata Meta { get; set; }
        IdentityId Identity { get; set; }
    }

	[JsonConverter(typeof(IdentityStruct_JsonNetConverter))]
    public class IdentityStruct : Identity, IRT.IRTTI {
        /// <summary>
        /// Creates empty collections but leaves Meta and Identity null; WriteJson calls
        /// Identity.ToString(), so Identity must be assigned before an instance built this way is
        /// written.
        /// </summary>
        public IdentityStruct() {
            Aliases = new List<Alias>();
            Applications = new Dictionary<Net.Sylerex.Services.Shared.AppId, ApplicationBinding>();
            Contexts = new Dictionary<ContextId, Context>();
        }
        public IdentityStruct(List<Alias> aliases, Dictionary<Net.Sylerex.Services.Shared.AppId, ApplicationBinding> applications, Dictionary<ContextId, Context> contexts, IdentityMetadata meta, IdentityId identity){
            Aliases = aliases;
            Applications = applications;
            Contexts = contexts;
            Meta = meta;
            Identity = identity;
        }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint.Identity";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.Identity.Struct";

        /// <summary>
        /// Static, so every Register, Unregister and CreateInstance call in the process works on
        /// the same map.
        /// </summary>
        private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Runs before any static member is first used, so the registry is filled before
        /// CreateInstance can run. It scans the executing assembly for non-interface types that
        /// implement Identity and expose a field named RTTI_FULLCLASSNAME, and registers each one
        /// under that field's value.
        /// </summary>
        static IdentityStruct() {
            var pt = typeof(Identity);
            Assembly[] embeded = new Assembly[] { Assembly.GetExecutingAssembly() };
            foreach (var asm in embeded) {
                Type[] types = null;
                // If the assembly's types cannot be loaded, the exception is swallowed and the
                // assembly is skipped; CreateInstance then throws for every name it would have
                // supplied.
                try { types = asm.GetTypes(); } catch (System.Exception) { continue; }
                foreach (var tp in types) {
                    if (pt.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null) {
                            // The foreach variable is captured fresh on each iteration, so each
                            // factory builds its own type. Activator.CreateInstance needs a public
                            // parameterless constructor and fails only when the factory is
                            // invoked.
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

        public List<Alias> Aliases { get; set; }
        public Dictionary<Net.Sylerex.Services.Shared.AppId, ApplicationBinding> Applications { get; set; }
        public Dictionary<ContextId, Context> Contexts { get; set; }
        public IdentityMetadata Meta { get; set; }
        public IdentityId Identity { get; set; }

        /// <summary>
        /// The new IdentityStruct shares the same list and dictionary objects, so a change to a
        /// collection through either object shows in both.
        /// </summary>
        public Identity ToIdentity() {
            return new IdentityStruct {
                Aliases = Aliases, 
                Applications = Applications, 
                Contexts = Contexts, 
                Meta = Meta, 
                Identity = Identity
            };
        }

        public void LoadIdentity(Identity value) {
            this.Aliases = value.Aliases;
            this.Applications = value.Applications;
            this.Contexts = value.Contexts;
            this.Meta = value.Meta;
            this.Identity = value.Identity;
        }

        /// <summary>
        /// Registering an id that is already present replaces its factory instead of throwing.
        /// </summary>
        public static void Register(string id, Func<object> ctor) {
            __ctors[id] = ctor;
        }

        public static void Unregister(string id) {
            __ctors.Remove(id);
        }

        /// <summary>
        /// Looks up the factory and invokes it; an unregistered id throws System.Exception naming
        /// the id.
        /// </summary>
        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new System.Exception("Unknown class name: " + id + " for interface Identity.");
            }
            return ctor();
        }
    }


    public class IdentityStruct_JsonNetConverter : JsonNetConverter<IdentityStruct> {
        /// <summary>
        /// Writes the properties in the fixed order aliases, applications, contexts, meta,
        /// identity. Aliases, Applications, Contexts and Identity must be non-null, because each
        /// one is enumerated or has ToString called on it.
        /// </summary>
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, IdentityStruct v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("aliases");
            writer.WriteStartArray();
            foreach (Alias item in v.Aliases){
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("applications");
            writer.WriteStartObject();
            foreach (KeyValuePair<Net.Sylerex.Services.Shared.AppId, ApplicationBinding> item in v.Applications){
                // Each key becomes a property name through ToString, so ReadJson succeeds only if
                // the matching From accepts that text.
                writer.WritePropertyName(item.Key.ToString());
                serializer.Serialize(writer, item.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("contexts");
            writer.WriteStartObject();
            foreach (KeyValuePair<ContextId, Context> item in v.Contexts){
                writer.WritePropertyName(item.Key.ToString());
                serializer.Serialize(writer, item.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("meta");
            serializer.Serialize(writer, v.Meta);
            writer.WritePropertyName("identity");
            // Writes the IdentityId as its prefixed text, IdentityId# followed by the Guid, which
            // is the form IdentityId.From parses.
            writer.WriteValue(v.Identity.ToString());
            writer.WriteEndObject();
        }

        public override IdentityStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, IdentityStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // Loads the whole object first, so the properties may appear in any order. Aliases,
            // applications, contexts and meta must all be present; a missing one yields a null
            // token that throws when it is enumerated or read.
            Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
            List<Alias> __aliases = new List<Alias>();
            foreach (Newtonsoft.Json.Linq.JToken item in ((Newtonsoft.Json.Linq.JArray)o["aliases"])){
                var ser = serializer.Deserialize<Alias>(item.CreateReader());
                __aliases.Add(ser);
            }
            Dictionary<Net.Sylerex.Services.Shared.AppId, ApplicationBinding> __applications = new Dictionary<Net.Sylerex.Services.Shared.AppId, ApplicationBinding>();
            foreach (Newtonsoft.Json.Linq.JProperty item in ((Newtonsoft.Json.Linq.JObject)o["applications"]).Properties()){
                var ser = serializer.Deserialize<ApplicationBinding>(item.Value.CreateReader());
                // Add throws ArgumentException if two property names map to keys the dictionary
                // treats as equal.
                __applications.Add(Net.Sylerex.Services.Shared.AppId.From(item.Name), ser);
            }
            Dictionary<ContextId, Context> __contexts = new Dictionary<ContextId, Context>();
            foreach (Newtonsoft.Json.Linq.JProperty item in ((Newtonsoft.Json.Linq.JObject)o["contexts"]).Properties()){
                var ser = serializer.Deserialize<Context>(item.Value.CreateReader());
                __contexts.Add(ContextId.From(item.Name), ser);
            }
            var __meta = serializer.Deserialize<IdentityMetadata>(o["meta"].CreateReader());
            return new IdentityStruct(
                aliases: __aliases,
                applications: __applications,
                contexts: __contexts,
                meta: __meta,
                identity: IdentityId.From(o["identity"].Value<string>())
            );
        }
    }
}
