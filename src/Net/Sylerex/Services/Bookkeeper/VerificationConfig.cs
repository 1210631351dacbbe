/*
 * Handles JSON for the VerificationConfig interface through a name-based type registry. The writer
 * wraps a value as {"<full class name>": {...}}. The reader looks that name up in a static table,
 * creates the matching class and fills it from the inner object. VerificationConfigStruct owns the
 * table, its static constructor fills it by scanning the executing assembly, and
 * VerificationConfigStruct has its own converter that writes a flat {"verificationUri": ...}.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using IRT;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class VerificationConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<VerificationConfig>
    {
        public override void WriteJson(JsonWriter writer, VerificationConfig value, JsonSerializer serializer)
        { 
            writer.WriteStartObject();
            // The key is the value's runtime class name; for VerificationConfigStruct it is
            // RTTI_FULLCLASSNAME.
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
      
        public override VerificationConfig ReadJson(JsonReader reader, System.Type objectType, VerificationConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            // Only the first key is used to choose the type. An empty object makes First() throw.
            JProperty tp = jo.Properties().First();
            object o = VerificationConfigStruct.CreateInstance(tp.Name);
            // The created instance is filled in place from the inner object. A name that is not
            // registered throws inside CreateInstance before this line is reached.
            serializer.Populate(tp.Value.CreateReader(), o);
            return (VerificationConfig)o;
        }
    }

    [JsonConverter(typeof(VerificationConfigStruct_JsonNetConverter))]
    public class VerificationConfigStruct : VerificationConfig, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.VerificationConfig";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.VerificationConfig.Struct";
        
        /// <summary>
        /// Runs once, before the first use of any static member such as CreateInstance, so the
        /// table is filled before any lookup.
        /// </summary>
        static VerificationConfigStruct()
        {
            System.Type t = typeof(VerificationConfig);
            System.Reflection.Assembly[] asms = new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() };
            foreach (System.Reflection.Assembly a in asms)
            {
                System.Type[] tps;
                try {
                    // An assembly whose types cannot all be loaded is skipped as a whole rather
                    // than stopping the scan.
                    tps = a.GetTypes();
                } catch (System.Exception) {
                    continue;
                }
                foreach (System.Type tp in tps)
                {
                    if (t.IsAssignableFrom(tp) && !tp.IsInterface)
                    {
                        // Only types that have a public RTTI_FULLCLASSNAME field are registered,
                        // and that field's static value becomes the lookup key.
                        var fld = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fld != null)
                        {
                            Register((string)fld.GetValue(null), () =>
                            {
                                // Each factory calls the type's parameterless constructor through
                                // reflection.
                                return Activator.CreateInstance(tp);
                            });
                        }
                    }
                }
            }
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public VerificationConfigStruct() { }

        public VerificationConfigStruct(string verificationUri)
        {
            VerificationUri = verificationUri;
        }

        private static System.Collections.Generic.Dictionary<string, System.Func<object>> __ctors = new System.Collections.Generic.Dictionary<string, System.Func<object>>();

        public string VerificationUri { get; set; }

        public VerificationConfig ToVerificationConfig()
        {
            return new VerificationConfigStruct()
            {
                VerificationUri = VerificationUri,
            };
        }

        public void LoadVerificationConfig(VerificationConfig value)
        {
            VerificationUri = value.VerificationUri;
        }

        public static void Register(string id, System.Func<object> ctor)
        {
            // Assigning through the indexer replaces any factory already stored under the same id,
            // so a later registration wins.
            __ctors[id] = ctor;
        }

        public static void Unregister(string id)
        {
            // Removing an id that is not registered does nothing.
            __ctors.Remove(id);
        }

        public static object CreateInstance(string id)
        {
            System.Func<object> ctor;
            // Lookup is exact on the id string, and an unknown id throws a plain Exception that
            // names both the id and the interface.
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new System.Exception("Unknown class name: " + id + " for interface VerificationConfig.");
            }
            return ctor();
        }
    }

    public class VerificationConfigStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<VerificationConfigStruct>
    {
        public override void WriteJson(JsonWriter writer, VerificationConfigStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            
            writer.WritePropertyName("verificationUri");
            writer.WriteValue(v.VerificationUri);
            
            writer.WriteEndObject();
        }

        public override VerificationConfigStruct ReadJson(JsonReader reader, System.Type objectType, VerificationConfigStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            
            
            // The "verificationUri" key must be present; a JSON null gives a null string.
            return new VerificationConfigStruct(jo["verificationUri"].Value<string>());
        }
    }
}
