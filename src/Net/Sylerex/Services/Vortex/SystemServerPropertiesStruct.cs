/*
 * Holds the server-side property fields (three strings, an int and two timestamps) and a registry
 * that maps full class names to constructors for every SystemServerProperties class. The static
 * constructor fills the registry once, before the type is first used, by scanning the assembly.
 * The interface converter then looks names up through CreateInstance. The struct's own converter
 * writes and reads its fields flat, under fixed camel-case keys, with the timestamps as text.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Vortex
{
    [JsonConverter(typeof(SystemServerPropertiesStruct_JsonNetConverter))]
    public class SystemServerPropertiesStruct : SystemServerProperties, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex.SystemServerProperties";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.SystemServerProperties.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Keys are RTTI_FULLCLASSNAME values, and each entry builds a new instance through that
        /// type's parameterless constructor. All callers share it, and it is filled only by the
        /// static constructor and Register.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements SystemServerProperties and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static SystemServerPropertiesStruct()
        {
            // A type gets an entry if it can be assigned to SystemServerProperties, is not an
            // interface and has a public static RTTI_FULLCLASSNAME field. This class meets those
            // conditions, so its own name is registered. GetTypes throws if some type of the
            // assembly cannot be loaded, and then the static constructor fails.
            foreach (var tp in typeof(SystemServerProperties).Assembly.GetTypes())
            {
                // GetField with only a name finds public fields, static ones included, so a class
                // without the constant is skipped rather than failing.
                var field = typeof(SystemServerProperties).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // tp is a fresh variable on each pass of the loop, so each lambda creates its own
                // type.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public SystemServerPropertiesStruct() {}
        public SystemServerPropertiesStruct(string vortexId, string appId, string pqId, int ipAddress, DateTime submittedAt, DateTime receivedAt) { VortexId = vortexId; AppId = appId; PqId = pqId; IpAddress = ipAddress; SubmittedAt = submittedAt; ReceivedAt = receivedAt; }

        public string VortexId { get; set; }
        public string AppId { get; set; }
        public string PqId { get; set; }
        public int IpAddress { get; set; }
        public DateTime SubmittedAt { get; set; }
        public DateTime ReceivedAt { get; set; }

        /// <summary>
        /// A later registration of the same name replaces the earlier one.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unknown name throws a plain Exception that names it.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface SystemServerProperties.");
            return ctor();
        }
    }

    public class SystemServerPropertiesStruct_JsonNetConverter : JsonNetConverter<SystemServerPropertiesStruct>
    {
        public override void WriteJson(JsonWriter writer, SystemServerPropertiesStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("vortexId"); writer.WriteValue(v.VortexId);
            writer.WritePropertyName("appId"); writer.WriteValue(v.AppId);
            writer.WritePropertyName("pqId"); writer.WriteValue(v.PqId);
            writer.WritePropertyName("ipAddress"); writer.WriteValue(v.IpAddress);
            // A value of kind Utc is written with TsuDefault, and a Local or Unspecified one with
            // TszDefault.
            writer.WritePropertyName("submittedAt"); writer.WriteValue(v.SubmittedAt.ToString(v.SubmittedAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("receivedAt"); writer.WriteValue(v.ReceivedAt.ToString(v.ReceivedAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }

        public override SystemServerPropertiesStruct ReadJson(JsonReader reader, Type objectType, SystemServerPropertiesStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Every key must be present: a missing key makes the indexer return null and the Value
            // call fail. Both timestamps are parsed with JsonNetTimeFormats.Tsz and the invariant
            // culture.
            return new SystemServerPropertiesStruct(jo["vortexId"].Value<string>(), jo["appId"].Value<string>(), jo["pqId"].Value<string>(), jo["ipAddress"].Value<int>(), DateTime.ParseExact(jo["submittedAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), DateTime.ParseExact(jo["receivedAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None));
        }
    }
}
