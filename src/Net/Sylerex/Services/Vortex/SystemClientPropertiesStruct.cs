/*
 * Holds ten device and event values for a client and also serves as the name-to-constructor
 * registry for SystemClientProperties implementations, which its static constructor fills by
 * reflection. The converter writes each value under a camel-case name and turns the two DateTime
 * values into strings in a format chosen by their Kind. Reading looks the values up by name and
 * passes them to the ten-argument constructor, so that constructor's parameter order must match
 * the order of the lookups.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Vortex
{
    [JsonConverter(typeof(SystemClientPropertiesStruct_JsonNetConverter))]
    public class SystemClientPropertiesStruct : SystemClientProperties, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex.SystemClientProperties";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.SystemClientProperties.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Shared by all callers for the life of the process and keyed by full class name. Register
        /// overwrites an existing key instead of rejecting it.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements SystemClientProperties and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static SystemClientPropertiesStruct()
        {
            foreach (var tp in typeof(SystemClientProperties).Assembly.GetTypes())
            {
                // Only concrete classes with a public RTTI_FULLCLASSNAME field qualify. This class
                // qualifies too, under
                // "net.sylerex.services.vortex.SystemClientProperties.Struct".
                var field = typeof(SystemClientProperties).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Each lambda captures its own loop type. Activator.CreateInstance needs a public
                // parameterless constructor when CreateInstance is later called.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public SystemClientPropertiesStruct() {}
        /// <summary>
        /// ReadJson calls this with positional arguments, so inserting or reordering parameters
        /// silently shifts every later value. For example, swapping eventAt and eventDate would
        /// exchange the two timestamps.
        /// </summary>
        public SystemClientPropertiesStruct(string deviceId, string deviceIdType, short timezone, bool online, string appVersion, int deviceDays, int deviceSessions, short eventID, DateTime eventAt, DateTime eventDate) { DeviceId = deviceId; DeviceIdType = deviceIdType; Timezone = timezone; Online = online; AppVersion = appVersion; DeviceDays = deviceDays; DeviceSessions = deviceSessions; EventID = eventID; EventAt = eventAt; EventDate = eventDate; }

        public string DeviceId { get; set; }
        public string DeviceIdType { get; set; }
        public short Timezone { get; set; }
        public bool Online { get; set; }
        public string AppVersion { get; set; }
        public int DeviceDays { get; set; }
        public int DeviceSessions { get; set; }
        public short EventID { get; set; }
        public DateTime EventAt { get; set; }
        public DateTime EventDate { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unregistered name throws a plain Exception that names the id and the interface.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface SystemClientProperties.");
            return ctor();
        }
    }

    public class SystemClientPropertiesStruct_JsonNetConverter : JsonNetConverter<SystemClientPropertiesStruct>
    {
        public override void WriteJson(JsonWriter writer, SystemClientPropertiesStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("deviceId"); writer.WriteValue(v.DeviceId);
            writer.WritePropertyName("deviceIdType"); writer.WriteValue(v.DeviceIdType);
            // Timezone is a short; ReadJson converts it back to short, so a JSON value above 32767
            // fails on read.
            writer.WritePropertyName("timezone"); writer.WriteValue(v.Timezone);
            writer.WritePropertyName("online"); writer.WriteValue(v.Online);
            writer.WritePropertyName("appVersion"); writer.WriteValue(v.AppVersion);
            writer.WritePropertyName("deviceDays"); writer.WriteValue(v.DeviceDays);
            writer.WritePropertyName("deviceSessions"); writer.WriteValue(v.DeviceSessions);
            // EventID is likewise a short and has the same range on read.
            writer.WritePropertyName("eventID"); writer.WriteValue(v.EventID);
            // The format is chosen by Kind: a Utc value uses JsonNetTimeFormats.TsuDefault, while
            // Local and Unspecified values both use TszDefault.
            writer.WritePropertyName("eventAt"); writer.WriteValue(v.EventAt.ToString(v.EventAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            // EventDate's Kind is checked on its own, so the two timestamps can be written in
            // different formats when their kinds differ.
            writer.WritePropertyName("eventDate"); writer.WriteValue(v.EventDate.ToString(v.EventDate.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }

        public override SystemClientPropertiesStruct ReadJson(JsonReader reader, Type objectType, SystemClientPropertiesStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Both timestamps are parsed with ParseExact against JsonNetTimeFormats.Tsz, using the
            // invariant culture and DateTimeStyles.None, so text that does not match that format
            // throws FormatException. The other eight values are converted by name, with timezone
            // and eventID converted to short.
            return new SystemClientPropertiesStruct(jo["deviceId"].Value<string>(), jo["deviceIdType"].Value<string>(), jo["timezone"].Value<short>(), jo["online"].Value<bool>(), jo["appVersion"].Value<string>(), jo["deviceDays"].Value<int>(), jo["deviceSessions"].Value<int>(), jo["eventID"].Value<short>(), DateTime.ParseExact(jo["eventAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), DateTime.ParseExact(jo["eventDate"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None));
        }
    }
}
