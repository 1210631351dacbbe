/*
 * Holds a success message, and also hosts the registry of factories for every BaseSuccess class,
 * keyed by full class name. The static constructor builds the registry by scanning the assembly
 * before any static member is first used, so later Register calls override scanned entries that
 * have the same name. BaseSuccess_JsonNetConverter looks up a wrapped object's tag through
 * CreateInstance. This type's own JSON form is a single "message" key.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Common
{
    [JsonConverter(typeof(BaseSuccessStruct_JsonNetConverter))]
    public class BaseSuccessStruct : BaseSuccess, IRTTI
    {
        /// <summary>
        /// Because the interface name is the last package segment and "Struct" is the class name,
        /// the registry key becomes "net.sylerex.octopus.common.BaseSuccess.Struct".
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.common.BaseSuccess";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.common.BaseSuccess.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Maps each full class name to one factory; registering a name again replaces its earlier
        /// factory.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements BaseSuccess and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static BaseSuccessStruct()
        {
            foreach (var tp in typeof(BaseSuccess).Assembly.GetTypes())
            {
                // Non-interface implementers qualify only if they expose a public field named
                // RTTI_FULLCLASSNAME, whose static value becomes the key.
                var field = typeof(BaseSuccess).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Every lambda captures its own tp, and the instance is created only on lookup, so
                // a class without a public parameterless constructor fails only when it is
                // requested.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public BaseSuccessStruct() {}
        public BaseSuccessStruct(string message) { Message = message; }

        public string Message { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unregistered name throws a plain Exception that names BaseSuccess, and a null
            // name throws ArgumentNullException from the dictionary.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface BaseSuccess.");
            return ctor();
        }
    }

    public class BaseSuccessStruct_JsonNetConverter : JsonNetConverter<BaseSuccessStruct>
    {
        public override void WriteJson(JsonWriter writer, BaseSuccessStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WriteEndObject();
        }

        public override BaseSuccessStruct ReadJson(JsonReader reader, Type objectType, BaseSuccessStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Only "message" is read, matched case-sensitively; other keys in the object are
            // ignored.
            return new BaseSuccessStruct(jo["message"].Value<string>());
        }
    }
}
