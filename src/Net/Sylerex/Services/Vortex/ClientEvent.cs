/*
 * Turns a client event into JSON and back by hand, so field names, formats and the order of
 * constructor arguments are all fixed here. The event carries scalar device and app fields plus
 * six name-keyed maps, one per value kind: text, 16-, 32- and 64-bit integers, doubles and
 * timestamps. Writing walks each map into a nested JSON object. Reading rebuilds each map from its
 * object and passes everything positionally to the sixteen-argument constructor. ToEventBase and
 * LoadEventBase move all sixteen fields between this class and EventBaseStruct.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Globalization;
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Vortex {
    public class ClientEvent_JsonNetConverter: IRT.Marshaller.JsonNetConverter<ClientEvent> {
        public override void WriteJson(JsonWriter writer, ClientEvent v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("varchars");
            writer.WriteStartObject();
            // Each map must be non-null here; the constructor with arguments stores whatever maps
            // it is given, replacing the empty ones.
            foreach (var pair in v.Varchars) {
                writer.WritePropertyName(pair.Key.ToString());
                writer.WriteValue(pair.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("int2s");
            writer.WriteStartObject();
            foreach (var pair in v.Int2s) {
                writer.WritePropertyName(pair.Key.ToString());
                writer.WriteValue(pair.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("deviceSessions");
            // Scalars are written as native JSON values; DeviceIdType, AppVersion and DeviceId are
            // written as null when unset.
            writer.WriteValue(v.DeviceSessions);
            writer.WritePropertyName("deviceIdType");
            writer.WriteValue(v.DeviceIdType);
            writer.WritePropertyName("deviceDays");
            writer.WriteValue(v.DeviceDays);
            writer.WritePropertyName("datetimes");
            writer.WriteStartObject();
            foreach (var pair in v.Datetimes) {
                writer.WritePropertyName(pair.Key.ToString());
                // A timestamp whose Kind is Utc uses the TsuDefault format, and any other Kind
                // uses TszDefault, so the text form depends on the Kind and not only on the
                // instant.
                writer.WriteValue(pair.Value.ToString(pair.Value.Kind == DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            }
            writer.WriteEndObject();
            writer.WritePropertyName("online");
            writer.WriteValue(v.Online);
            writer.WritePropertyName("int8s");
            writer.WriteStartObject();
            foreach (var pair in v.Int8s) {
                writer.WritePropertyName(pair.Key.ToString());
                writer.WriteValue(pair.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("timezone");
            writer.WriteValue(v.Timezone);
            writer.WritePropertyName("appVersion");
            writer.WriteValue(v.AppVersion);
            writer.WritePropertyName("eventAt");
            // EventAt follows the same Kind rule as the map timestamps.
            writer.WriteValue(v.EventAt.ToString(v.EventAt.Kind == DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("int4s");
            writer.WriteStartObject();
            foreach (var pair in v.Int4s) {
                writer.WritePropertyName(pair.Key.ToString());
                writer.WriteValue(pair.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("eventID");
            writer.WriteValue(v.EventID);
            writer.WritePropertyName("eventDate");
            // Only the date part is written; any time of day in EventDate is lost, so the value
            // comes back at midnight.
            writer.WriteValue(v.EventDate.ToString("yyyy-MM-dd"));
            writer.WritePropertyName("deviceId");
            writer.WriteValue(v.DeviceId);
            writer.WritePropertyName("doubles");
            writer.WriteStartObject();
            foreach (var pair in v.Doubles) {
                writer.WritePropertyName(pair.Key.ToString());
                writer.WriteValue(pair.Value);
            }
            writer.WriteEndObject();
            writer.WriteEndObject();
        }
        /// <summary>
        /// Builds each map first, then reads the scalars inline in the constructor call; eventDate
        /// goes through DateTime.Parse with the current culture rather than an exact format.
        /// </summary>
        public override ClientEvent ReadJson(JsonReader reader, Type objectType, ClientEvent existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var obj = JObject.Load(reader);
            var rdVarchars = new Dictionary<string, string>();
            // All six maps must be present as objects: a missing key yields a null cast, and
            // Properties then throws.
            foreach (var item in ((JObject)obj["varchars"]).Properties()) {
                var key = item.Name;
                // A JSON null entry becomes a null string in the map.
                var val = (string)item.Value;
                rdVarchars.Add(key, val);
            }
            var rdInt2s = new Dictionary<string, short>();
            foreach (var item in ((JObject)obj["int2s"]).Properties()) {
                var key = item.Name;
                // Value<short> converts through the framework, so a number outside the short
                // range, such as 40000, makes the read throw rather than wrap.
                var val = item.Value.Value<short>();
                rdInt2s.Add(key, val);
            }
            var rdDatetimes = new Dictionary<string, DateTime>();
            foreach (var item in ((JObject)obj["datetimes"]).Properties()) {
                var key = item.Name;
                // Map timestamps are matched exactly against the Tsz format under the invariant
                // culture, with no styles applied.
                var val = DateTime.ParseExact((string)item.Value, IRT.Marshaller.JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None);
                rdDatetimes.Add(key, val);
            }
            var rdInt8s = new Dictionary<string, long>();
            foreach (var item in ((JObject)obj["int8s"]).Properties()) {
                var key = item.Name;
                var val = item.Value.Value<long>();
                rdInt8s.Add(key, val);
            }
            var rdInt4s = new Dictionary<string, int>();
            foreach (var item in ((JObject)obj["int4s"]).Properties()) {
                var key = item.Name;
                var val = item.Value.Value<int>();
                rdInt4s.Add(key, val);
            }
            var rdDoubles = new Dictionary<string, double>();
            foreach (var item in ((JObject)obj["doubles"]).Properties()) {
                var key = item.Name;
                // Integers in the doubles map are accepted and widened, so 3 reads as 3.0.
                var val = item.Value.Value<double>();
                rdDoubles.Add(key, val);
            }
            // Arguments are positional and must follow the constructor's order; deviceSessions and
            // deviceDays are both int, and timezone and eventID are both short, so swapping either
            // pair would still compile.
            return new ClientEvent(
              rdVarchars,
              rdInt2s,
              obj["deviceSessions"].Value<int>(),
              (string)obj["deviceIdType"],
              obj["deviceDays"].Value<int>(),
              rdDatetimes,
              obj["online"].Value<bool>(),
              rdInt8s,
              obj["timezone"].Value<short>(),
              (string)obj["appVersion"],
              DateTime.ParseExact((string)obj["eventAt"], IRT.Marshaller.JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None),
              rdInt4s,
              obj["eventID"].Value<short>(),
              DateTime.Parse((string)obj["eventDate"]),
              (string)obj["deviceId"],
              rdDoubles
            );
        }
    }
    /// <summary>
    /// Holds one event; every property is publicly settable with no checks, and the map properties
    /// hold references, not copies.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ClientEvent_JsonNetConverter))]
    public class ClientEvent : EventBase, EventProperties, SystemClientProperties, IRTTI {
        /// <summary>
        /// These constants are what GetPackageName, GetClassName and GetFullClassName return;
        /// nothing in this class registers them anywhere.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
        public static readonly string RTTI_CLASSNAME = "ClientEvent";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.ClientEvent";
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Starts every map empty, so a new event can be written at once without null checks.
        /// </summary>
        public ClientEvent() {
            Varchars = new Dictionary<string, string>() ;
            Int2s = new Dictionary<string, short>() ;
            Datetimes = new Dictionary<string, DateTime>() ;
            Int8s = new Dictionary<string, long>() ;
            Int4s = new Dictionary<string, int>() ;
            Doubles = new Dictionary<string, double>() ;
        }

        /// <summary>
        /// Chains to the parameterless constructor, whose empty maps are then replaced by the given
        /// ones, including any nulls passed in.
        /// </summary>
        public ClientEvent(Dictionary<string, string> varchars, Dictionary<string, short> int2s, int deviceSessions, string deviceIdType, int deviceDays, Dictionary<string, DateTime> datetimes, bool online, Dictionary<string, long> int8s, short timezone, string appVersion, DateTime eventAt, Dictionary<string, int> int4s, short eventID, DateTime eventDate, string deviceId, Dictionary<string, double> doubles)
            : this() {
            Varchars = varchars;
            Int2s = int2s;
            DeviceSessions = deviceSessions;
            DeviceIdType = deviceIdType;
            DeviceDays = deviceDays;
            Datetimes = datetimes;
            Online = online;
            Int8s = int8s;
            Timezone = timezone;
            AppVersion = appVersion;
            EventAt = eventAt;
            Int4s = int4s;
            EventID = eventID;
            EventDate = eventDate;
            DeviceId = deviceId;
            Doubles = doubles;
        }

        public Dictionary<string, string> Varchars { get; set; }
        public Dictionary<string, short> Int2s { get; set; }
        public int DeviceSessions { get; set; }
        public string DeviceIdType { get; set; }
        public int DeviceDays { get; set; }
        public Dictionary<string, DateTime> Datetimes { get; set; }
        public bool Online { get; set; }
        public Dictionary<string, long> Int8s { get; set; }
        public short Timezone { get; set; }
        public string AppVersion { get; set; }
        public DateTime EventAt { get; set; }
        public Dictionary<string, int> Int4s { get; set; }
        public short EventID { get; set; }
        public DateTime EventDate { get; set; }
        public string DeviceId { get; set; }
        public Dictionary<string, double> Doubles { get; set; }  
        /// <summary>
        /// The new EventBaseStruct shares the same dictionary instances, so adding to a map through
        /// either object shows up in the other.
        /// </summary>
        public EventBase ToEventBase() { return new EventBaseStruct { Varchars = Varchars, Int2s = Int2s, DeviceSessions = DeviceSessions, DeviceIdType = DeviceIdType, DeviceDays = DeviceDays, Datetimes = Datetimes, Online = Online, Int8s = Int8s, Timezone = Timezone, AppVersion = AppVersion, EventAt = EventAt, Int4s = Int4s, EventID = EventID, EventDate = EventDate, DeviceId = DeviceId, Doubles = Doubles } ; }
        
        /// <summary>
        /// Copies references as well; afterwards both objects hold the same maps, and a null map
        /// from value replaces the current one.
        /// </summary>
        public void LoadEventBase(EventBase value) {
            Varchars = value.Varchars;
            Int2s = value.Int2s;
            DeviceSessions = value.DeviceSessions;
            DeviceIdType = value.DeviceIdType;
            DeviceDays = value.DeviceDays;
            Datetimes = value.Datetimes;
            Online = value.Online;
            Int8s = value.Int8s;
            Timezone = value.Timezone;
            AppVersion = value.AppVersion;
            EventAt = value.EventAt;
            Int4s = value.Int4s;
            EventID = value.EventID;
            EventDate = value.EventDate;
            DeviceId = value.DeviceId;
            Doubles = value.Doubles;            
        }
    }

}
