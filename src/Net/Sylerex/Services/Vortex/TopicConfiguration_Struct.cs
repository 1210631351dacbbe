/*
 * Provides the plain data form of TopicConfiguration, which holds only a topic, together with a
 * type-name registry for creating TopicConfiguration implementations. The static constructor fills
 * the registry by scanning the executing assembly. Register and Unregister can change it
 * afterwards, and CreateInstance builds an object from a full class name. The converter at the end
 * maps the struct to and from {"topic": ...}.
 */
using System;
using System.Collections.Generic;
using IRT;

namespace Net.Sylerex.Services.Vortex {
	[Newtonsoft.Json.JsonConverterAttribute(typeof(TopicConfigurationStruct_JsonNetConverter))]
	public class TopicConfigurationStruct: TopicConfiguration, IRTTI {        

        /// <summary>
        /// The full name registered for this class in the registry is this value,
        /// "net.sylerex.services.vortex.TopicConfiguration.Struct".
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex.TopicConfiguration";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.TopicConfiguration.Struct";

        public TopicConfigurationStruct () { 

        }

                
        //ctor used in pattern_constructor
		public TopicConfigurationStruct (string topic) { 
			
			this.Topic = topic;
		
		}
        
        public string GetPackageName() { //RTTI
            return RTTI_PACKAGE;
        }

       	public string GetClassName() { //RTTI
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName() { //RTTI
            return RTTI_FULLCLASSNAME;
        }

        public string Topic { get; set; }

        /// <summary>
        /// This returns a new struct holding the same Topic, so the result is separate from this
        /// instance.
        /// </summary>
        public TopicConfiguration ToTopicConfiguration() {
            return new TopicConfigurationStruct() {
                        Topic = this.Topic
            };
        }

        public void LoadTopicConfiguration(TopicConfiguration value) {
            // This replaces only Topic, which is the one field the contract defines.
            this.Topic = value.Topic;
        }

        /// <summary>
        /// The static constructor runs once, before the first use of the class. It keeps each
        /// non-interface type assignable to TopicConfiguration that has a public RTTI_FULLCLASSNAME
        /// field. For each one it registers a factory under that field's value, so this class
        /// registers itself under its own full name.
        /// </summary>
        static TopicConfigurationStruct() {
            
            __ctors = new Dictionary<string, Func<object>>();

            var baseType = typeof(TopicConfiguration);
            var assemblies = new System.Reflection.Assembly[] { System.Reflection.Assembly.GetExecutingAssembly() };

            foreach (var assembly in assemblies) {
                Type[] types = null;
                try {
                    // If the assembly's types cannot be loaded, that assembly is skipped rather
                    // than failing the whole type initialization.
                    types = assembly.GetTypes();
                } catch (Exception) {
                    continue;
                }
                foreach (var tp in types) {
                    if (baseType.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var rttiField = tp.GetField("RTTI_FULLCLASSNAME");
                        if (rttiField != null) {
                            // Each factory calls Activator.CreateInstance, so a registered type
                            // needs a public parameterless constructor when it is created, not
                            // when it is registered.
                            Register((string) rttiField.GetValue(null), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }

        static Dictionary<string, Func<Object>> __ctors;

        public static void Register(string id, Func<Object> ctor) {
            // The indexer overwrites any existing entry, so a later registration under the same id
            // replaces the earlier one.
            __ctors[id] = ctor;
        }

        public static void Unregister(string id) {
            // Removing an id that is not present does nothing.
            __ctors.Remove(id);
        }

        public static Object CreateInstance(string id) {
            Func<Object> ctor;
            // Lookup is by exact id, and an unregistered id throws an Exception that names the id.
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface TopicConfiguration.");
            }
            return ctor();
        }
	}


	public class TopicConfigurationStruct_JsonNetConverter: IRT.Marshaller.JsonNetConverter<TopicConfigurationStruct> {

        public TopicConfigurationStruct_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TopicConfigurationStruct v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("topic");
            writer.WriteValue(v.Topic);
            writer.WriteEndObject();
        }

        public override TopicConfigurationStruct ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TopicConfigurationStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
            // The explicit string cast gives null when "topic" is missing, so a topicless object
            // reads back with a null Topic.
            return new TopicConfigurationStruct((String) jsonObject["topic"]);
        }
    }
}
