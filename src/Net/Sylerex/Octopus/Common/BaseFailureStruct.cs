/*
 * Holds a failure's sbyte code and message, and also keeps the registry of factories for every
 * BaseFailure class, keyed by full class name. The static constructor fills that registry by
 * scanning the assembly before any static member first runs, and later Register calls replace
 * entries that have the same name. BaseFailure_JsonNetConverter takes the tag of a wrapped object,
 * asks CreateInstance for a blank instance and populates it. This type itself is written as a
 * "code" and "message" object.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Common
{
    [JsonConverter(typeof(BaseFailureStruct_JsonNetConverter))]
    public class BaseFailureStruct : BaseFailure, IRTTI
    {
        /// <summary>
        /// The package ends in the interface name and the class name is "Struct", so this class
        /// registers as "net.sylerex.octopus.common.BaseFailure.Struct".
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.common.BaseFailure";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.common.BaseFailure.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// One factory per full class name; Register overwrites an existing name, so the last
        /// registration wins.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements BaseFailure and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static BaseFailureStruct()
        {
            foreach (var tp in typeof(BaseFailure).Assembly.GetTypes())
            {
                // Only concrete implementers with a public field named RTTI_FULLCLASSNAME are
                // registered, and interfaces are skipped.
                var field = typeof(BaseFailure).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Each closure keeps its own tp, and Activator.CreateInstance runs only when the
                // name is requested, so a missing public parameterless constructor surfaces then.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public BaseFailureStruct() {}
        public BaseFailureStruct(sbyte code, string message) { Code = code; Message = message; }

        /// <summary>
        /// sbyte limits codes to -128 through 127.
        /// </summary>
        public sbyte Code { get; set; }
        public string Message { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unknown name throws a plain Exception that mentions BaseFailure, and a null name
            // throws ArgumentNullException from the lookup.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface BaseFailure.");
            return ctor();
        }
    }

    public class BaseFailureStruct_JsonNetConverter : JsonNetConverter<BaseFailureStruct>
    {
        public override void WriteJson(JsonWriter writer, BaseFailureStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The code is written as a JSON integer.
            writer.WritePropertyName("code"); writer.WriteValue(v.Code);
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WriteEndObject();
        }

        public override BaseFailureStruct ReadJson(JsonReader reader, Type objectType, BaseFailureStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Value<sbyte> converts the JSON number, so a code outside the sbyte range, such as
            // 200, throws OverflowException instead of wrapping.
            return new BaseFailureStruct(jo["code"].Value<sbyte>(), jo["message"].Value<string>());
        }
    }
}
