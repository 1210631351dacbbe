// WARNING: Auto generated code, do not modify!
namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using UnityEngine;
    using IRT.Marshaller;
    /// <summary>
    /// Converts WithErrorMessage values to and from JSON, and defines WithErrorMessageStruct, the
    /// default implementation, with its own converter. Writing wraps the concrete body in a one-key
    /// object named by the value's full class name. Reading takes that key and asks
    /// WithErrorMessageStruct's registry for a matching constructor, then populates the new
    /// instance from the inner object. The registry is filled once, by a reflection scan in
    /// WithErrorMessageStruct's static constructor, so a class can be read back only if the scan
    /// found it or it was registered by hand.
    /// </summary>
    public class WithErrorMessage_JsonNetConverter : JsonNetConverter<WithErrorMessage> {
        public WithErrorMessage_JsonNetConverter() { }
        /// <summary>
        /// Wraps the body in a one-key object named by the runtime type's full class name, so a
        /// WithErrorMessageStruct with Cause "x" is written as
        /// {"net.sylerex.services.bookkeeper.WithErrorMessage.Struct":{"cause":"x"}}.
        /// </summary>
        public override void WriteJson(JsonWriter writer, WithErrorMessage value, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            // The body goes inside the wrapper, and the serializer chooses how to write it from
            // the value's runtime type.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        public override WithErrorMessage ReadJson(JsonReader reader, Type objectType, WithErrorMessage existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            // Only the first key is used: an empty object makes First throw
            // InvalidOperationException, and any later keys are ignored.
            var property = jObject.Properties().First();
            // An unregistered key throws here, before any of the body is read.
            var instance = WithErrorMessageStruct.CreateInstance(property.Name);
            // Populate fills the instance the registry just built rather than constructing another
            // one.
            serializer.Populate(property.Value.CreateReader(), instance);
            return (WithErrorMessage)instance;
        }
    }
}
namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Reflection;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;
    /// <summary>
    /// Default WithErrorMessage holding one string, Cause, and owner of the registry that maps full
    /// class names to constructors for the WithErrorMessage types the scan finds.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(WithErrorMessageStruct_JsonNetConverter))]
    public class WithErrorMessageStruct : WithErrorMessage, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE;
        public static readonly string RTTI_CLASSNAME;
        public static readonly string RTTI_FULLCLASSNAME;
        /// <summary>
        /// Keyed by full class name; filled by the scan and by Register, emptied by Unregister,
        /// read by CreateInstance.
        /// </summary>
        private static Dictionary<string, System.Func<object>> __ctors;
        static WithErrorMessageStruct() {
            // The names are set before the scan because the scan reads RTTI_FULLCLASSNAME back
            // through reflection, this class's own included, and that is how this class registers
            // itself.
            RTTI_PACKAGE = "net.sylerex.services.bookkeeper.WithErrorMessage";
            RTTI_CLASSNAME = "Struct";
            RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.WithErrorMessage.Struct";
            __ctors = new Dictionary<string, System.Func<object>>();
            var type = typeof(WithErrorMessage);
            var assemblies = new[] { Assembly.GetExecutingAssembly() };
            foreach (var assembly in assemblies) {
                Type[] allTypes;
                try {
                    allTypes = assembly.GetTypes();
                } catch (Exception) {
                    // Only one assembly is listed, so if GetTypes throws, the registry starts
                    // empty and every CreateInstance fails until Register is called.
                    continue;
                }
                foreach (var tp in allTypes) {
                    if (type.IsAssignableFrom(tp) && !tp.IsInterface) {
                        var fieldName = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fieldName != null) {
                            // Each loop pass captures its own tp, so each entry builds its own
                            // type through its public parameterless constructor. A later type with
                            // the same name replaces an earlier one.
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
        #region 'WithErrorMessage'
        public WithErrorMessageStruct() {
            this.Cause = default(String);
        }
        public WithErrorMessageStruct(String cause) {
            this.Cause = cause;
        }
        public String Cause { get; set; }
        /// <summary>
        /// Returns a separate instance with the same Cause.
        /// </summary>
        public WithErrorMessage ToWithErrorMessage() {
            var ___ret = new WithErrorMessageStruct();
            ___ret.Cause = this.Cause;
            return ___ret;
        }
        /// <summary>
        /// Takes any WithErrorMessage implementation and copies only Cause.
        /// </summary>
        public void LoadWithErrorMessage(WithErrorMessage value) {
            this.Cause = value.Cause;
        }
        #endregion
        public static void Register(string id, Func<object> ctor) {
            // The indexer adds or overwrites, so registering an id again replaces its constructor.
            __ctors[id] = ctor;
        }
        public static void Unregister(string id) {
            // Removing an id that is not present does nothing.
            __ctors.Remove(id);
        }
        public static object CreateInstance(string id) {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) {
                throw new Exception("Unknown class name: " + id + " for interface WithErrorMessage.");
            }
            return ctor();
        }
    }
    public class WithErrorMessageStruct_JsonNetConverter : JsonNetConverter<WithErrorMessageStruct> {
        public override void WriteJson(JsonWriter writer, WithErrorMessageStruct v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("cause");
            // A null Cause is written as JSON null and reads back as null.
            writer.WriteValue(v.Cause);
            writer.WriteEndObject();
        }
        public override WithErrorMessageStruct ReadJson(JsonReader reader, Type objectType, WithErrorMessageStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var jObject = JObject.Load(reader);
            // A missing cause key makes the indexer give null and the Value call throw, so the key
            // is required.
            return new WithErrorMessageStruct((String)jObject["cause"].Value<string>());
        }
    }
}
