/*
 * Carries one client event: system fields such as device id, app version and event times, plus six
 * typed name-to-value maps for custom properties. The class also serves as the narrower
 * EventProperties and SystemClientProperties views, and their To and Load methods split or merge
 * the two groups by assigning references, so the maps are shared rather than duplicated. A static
 * registry maps RTTI full class names to factories and is filled by scanning this assembly; the
 * polymorphic EventBase converter uses it to pick a concrete type. The attached converter writes
 * and reads the JSON shape field by field.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using IRT;
using IRT.Marshaller;
using System.Collections.Generic;
using System.Globalization;
namespace Net.Sylerex.Services.Vortex
{
	[JsonConverter(typeof(EventBaseStruct_JsonNetConverter))]
	public class EventBaseStruct : EventProperties, SystemClientProperties, EventBase,
		IRTTI
	{
		public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex.EventBase";
		public static readonly string RTTI_CLASSNAME = "Struct";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.EventBase.Struct";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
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
		/// Starts every map empty, so callers can add to them without null checks; this is also the
		/// constructor that the registry's Activator factory calls.
		/// </summary>
		public EventBaseStruct() {
			this.Varchars = new Dictionary<string, string>();
			this.Int2s = new Dictionary<string, short>();
			this.Datetimes = new Dictionary<string, DateTime>();
			this.Int8s = new Dictionary<string, long>();
			this.Int4s = new Dictionary<string, int>();
			this.Doubles = new Dictionary<string, double>();
		}
		public EventBaseStruct(Dictionary<string, string> varchars, Dictionary<string, short> int2s, int deviceSessions, string deviceIdType, int deviceDays, Dictionary<string, DateTime> datetimes, bool online, Dictionary<string, long> int8s, short timezone, string appVersion, DateTime eventAt, Dictionary<string, int> int4s, short eventID, DateTime eventDate, string deviceId, Dictionary<string, double> doubles) {
			this.Varchars = varchars;
			this.Int2s = int2s;
			this.DeviceSessions = deviceSessions;
			this.DeviceIdType = deviceIdType;
			this.DeviceDays = deviceDays;
			this.Datetimes = datetimes;
			this.Online = online;
			this.Int8s = int8s;
			this.Timezone = timezone;
			this.AppVersion = appVersion;
			this.EventAt = eventAt;
			this.Int4s = int4s;
			this.EventID = eventID;
			this.EventDate = eventDate;
			this.DeviceId = deviceId;
			this.Doubles = doubles;
		}
		/// <summary>
		/// Builds a separate EventPropertiesStruct holding only the six maps; the maps are the same
		/// instances, so a key added through either object shows in both.
		/// </summary>
		public EventProperties ToEventProperties() {
			return new EventPropertiesStruct {
				Varchars = Varchars,
				Int2s = Int2s,
				Datetimes = Datetimes,
				Int8s = Int8s,
				Int4s = Int4s,
				Doubles = Doubles,
			};
		}
		/// <summary>
		/// Overwrites the six map references from the source and leaves the system fields
		/// unchanged; a null source throws at the first read.
		/// </summary>
		public void LoadEventProperties(EventProperties value) {
			this.Varchars = value.Varchars;
			this.Int2s = value.Int2s;
			this.Datetimes = value.Datetimes;
			this.Int8s = value.Int8s;
			this.Int4s = value.Int4s;
			this.Doubles = value.Doubles;
		}
		/// <summary>
		/// Copies the ten scalar system fields into a new SystemClientPropertiesStruct; later
		/// assignments on this object don't affect the copy.
		/// </summary>
		public SystemClientProperties ToSystemClientProperties() {
			return new SystemClientPropertiesStruct {
				DeviceSessions = DeviceSessions,
				DeviceIdType = DeviceIdType,
				DeviceDays = DeviceDays,
				Online = Online,
				Timezone = Timezone,
				AppVersion = AppVersion,
				EventAt = EventAt,
				EventID = EventID,
				EventDate = EventDate,
				DeviceId = DeviceId,
			};
		}
		/// <summary>
		/// Leaves the maps untouched, so a full merge needs both Load calls, in either order since
		/// their fields don't overlap.
		/// </summary>
		public void LoadSystemClientProperties(SystemClientProperties value) {
			this.DeviceSessions = value.DeviceSessions;
			this.DeviceIdType = value.DeviceIdType;
			this.DeviceDays = value.DeviceDays;
			this.Online = value.Online;
			this.Timezone = value.Timezone;
			this.AppVersion = value.AppVersion;
			this.EventAt = value.EventAt;
			this.EventID = value.EventID;
			this.EventDate = value.EventDate;
			this.DeviceId = value.DeviceId;
		}
		/// <summary>
		/// Makes a shallow copy: scalars are copied, while all six maps stay shared with this
		/// instance.
		/// </summary>
		public EventBase ToEventBase() {
			return new EventBaseStruct {
				Varchars = Varchars,
				Int2s = Int2s,
				DeviceSessions = DeviceSessions,
				DeviceIdType = DeviceIdType,
				DeviceDays = DeviceDays,
				Datetimes = Datetimes,
				Online = Online,
				Int8s = Int8s,
				Timezone = Timezone,
				AppVersion = AppVersion,
				EventAt = EventAt,
				Int4s = Int4s,
				EventID = EventID,
				EventDate = EventDate,
				DeviceId = DeviceId,
				Doubles = Doubles,
			};
		}
		/// <summary>
		/// Replaces all sixteen fields at once, equivalent to LoadEventProperties plus
		/// LoadSystemClientProperties.
		/// </summary>
		public void LoadEventBase(EventBase value) {
			this.Varchars = value.Varchars;
			this.Int2s = value.Int2s;
			this.DeviceSessions = value.DeviceSessions;
			this.DeviceIdType = value.DeviceIdType;
			this.DeviceDays = value.DeviceDays;
			this.Datetimes = value.Datetimes;
			this.Online = value.Online;
			this.Int8s = value.Int8s;
			this.Timezone = value.Timezone;
			this.AppVersion = value.AppVersion;
			this.EventAt = value.EventAt;
			this.Int4s = value.Int4s;
			this.EventID = value.EventID;
			this.EventDate = value.EventDate;
			this.DeviceId = value.DeviceId;
			this.Doubles = value.Doubles;
		}
		/// @cond
		private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>(); static EventBaseStruct() {
			{
				// The static field initializer runs before this body, so __ctors exists when
				// Register is called. Each non-interface type in the executing assembly that
				// implements EventBase and has a public RTTI_FULLCLASSNAME field gets a factory
				// keyed by that field's value.
				var bt=typeof(EventBase);
				Assembly[] asms = new Assembly[] { Assembly.GetExecutingAssembly() };
				foreach (var a in asms) {
					Type[] tt = null;
					// If the assembly can't list its types, it is skipped, and the registry then
					// holds only entries from later Register calls.
					try { tt = a.GetTypes(); } catch (Exception) { continue; }
					foreach (var tp in tt) {
						if (bt.IsAssignableFrom(tp) && !tp.IsInterface) {
							var f = tp.GetField("RTTI_FULLCLASSNAME");
							if (f != null) {
								// Each foreach pass has its own tp, so each lambda creates its own
								// type; the need for a public parameterless constructor is checked
								// only when the factory runs.
								Register((string)f.GetValue(null), () => { return Activator.CreateInstance(tp); });
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// An id that already exists has its factory replaced rather than throwing, so a later call
		/// overrides a scanned type; Unregister of an absent id does nothing.
		/// </summary>
		public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }
		public static void Unregister(string id) { __ctors.Remove(id); }
		/// <summary>
		/// Lookup uses the exact, case-sensitive string, and an unregistered id throws; scanned
		/// factories return a new instance on each call.
		/// </summary>
		public static object CreateInstance(string id) {
			Func<object> ctor;
			if (!__ctors.TryGetValue(id, out ctor)) {
				throw new Exception("Unknown class name: " + id + " for interface EventBase.");
			}
			return ctor();
		}
		/// @endcond
	}
	/// @cond
	public class EventBaseStruct_JsonNetConverter: JsonNetConverter<EventBaseStruct> {
		/// <summary>
		/// Writes every field under a camelCase key, with each map as a nested object keyed by the
		/// map's keys; a null map makes its foreach throw, while a null string field is written as
		/// null.
		/// </summary>
		public override void WriteJson(JsonWriter writer, EventBaseStruct v, JsonSerializer serializer) {
			writer.WriteStartObject();
			{
				writer.WritePropertyName("varchars");
				writer.WriteStartObject();
				foreach (var pair in v.Varchars) {
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value);
				}
				writer.WriteEndObject();
			}
			{
				writer.WritePropertyName("int2s");
				writer.WriteStartObject();
				foreach (var pair in v.Int2s) {
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value);
				}
				writer.WriteEndObject();
			}
			writer.WritePropertyName("deviceSessions"); writer.WriteValue(v.DeviceSessions);
			writer.WritePropertyName("deviceIdType"); writer.WriteValue(v.DeviceIdType);
			writer.WritePropertyName("deviceDays"); writer.WriteValue(v.DeviceDays);
			{
				writer.WritePropertyName("datetimes");
				writer.WriteStartObject();
				foreach (var pair in v.Datetimes) {
					// Utc times use TsuDefault, Local and Unspecified ones TszDefault; ReadJson
					// parses with Tsz only.
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value.ToString(pair.Value.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
				}
				writer.WriteEndObject();
			}
			writer.WritePropertyName("online"); writer.WriteValue(v.Online);
			{
				writer.WritePropertyName("int8s");
				writer.WriteStartObject();
				foreach (var pair in v.Int8s) {
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value);
				}
				writer.WriteEndObject();
			}
			writer.WritePropertyName("timezone"); writer.WriteValue(v.Timezone);
			writer.WritePropertyName("appVersion"); writer.WriteValue(v.AppVersion);
			// eventAt follows the same Kind-based format choice as the datetimes map.
			writer.WritePropertyName("eventAt"); writer.WriteValue(v.EventAt.ToString(v.EventAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
			{
				writer.WritePropertyName("int4s");
				writer.WriteStartObject();
				foreach (var pair in v.Int4s) {
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value);
				}
				writer.WriteEndObject();
			}
			writer.WritePropertyName("eventID"); writer.WriteValue(v.EventID);
			// Only the calendar date is written, so EventDate loses its time of day and Kind on a
			// round trip.
			writer.WritePropertyName("eventDate"); writer.WriteValue(v.EventDate.ToString("yyyy-MM-dd"));
			writer.WritePropertyName("deviceId"); writer.WriteValue(v.DeviceId);
			{
				writer.WritePropertyName("doubles");
				writer.WriteStartObject();
				foreach (var pair in v.Doubles) {
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value);
				}
				writer.WriteEndObject();
			}
			writer.WriteEndObject();
		}
		public override EventBaseStruct ReadJson(JsonReader reader, Type objectType, EventBaseStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
			// Every map key must hold a JSON object: a missing one casts to null and Properties()
			// throws, while an empty {} yields an empty map.
			var jo = JObject.Load(reader);
			Dictionary<string, string> varchars;
			{
				varchars = new Dictionary<string, string>();
				foreach (var p in ((JObject) jo["varchars"]).Properties()) {
					var value = (string)p.Value;
					varchars.Add(p.Name, value);
				}
			}
			Dictionary<string, short> int2s;
			{
				int2s = new Dictionary<string, short>();
				foreach (var p in ((JObject) jo["int2s"]).Properties()) {
					// The short cast throws on values outside -32768..32767, such as 40000,
					// instead of wrapping.
					var value = (short)p.Value;
					int2s.Add(p.Name, value);
				}
			}
			// Missing numeric or boolean scalars throw on the cast, whereas missing string fields
			// such as deviceIdType become null.
			int deviceSessions = (int)jo["deviceSessions"];
			string deviceIdType = (string)jo["deviceIdType"];
			int deviceDays = (int)jo["deviceDays"];
			Dictionary<string, DateTime> datetimes;
			{
				datetimes = new Dictionary<string, DateTime>();
				foreach (var p in ((JObject) jo["datetimes"]).Properties()) {
					// ParseExact throws FormatException for any text that doesn't match Tsz
					// exactly.
					var value = (DateTime)DateTime.ParseExact((string)p.Value, JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None);
					datetimes.Add(p.Name, value);
				}
			}
			bool online = (bool)jo["online"];
			Dictionary<string, long> int8s;
			{
				int8s = new Dictionary<string, long>();
				foreach (var p in ((JObject) jo["int8s"]).Properties()) {
					var value = (long)p.Value;
					int8s.Add(p.Name, value);
				}
			}
			short timezone = (short)jo["timezone"];
			string appVersion = (string)jo["appVersion"];
			DateTime eventAt = (DateTime)DateTime.ParseExact((string)jo["eventAt"], JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None);
			Dictionary<string, int> int4s;
			{
				int4s = new Dictionary<string, int>();
				foreach (var p in ((JObject) jo["int4s"]).Properties()) {
					var value = (int)p.Value;
					int4s.Add(p.Name, value);
				}
			}
			short eventID = (short)jo["eventID"];
			// Parse uses the current culture's rules; a "yyyy-MM-dd" value reads back as midnight
			// of that day with Kind Unspecified.
			DateTime eventDate = (DateTime)DateTime.Parse((string) jo["eventDate"]);
			string deviceId = (string)jo["deviceId"];
			Dictionary<string, double> doubles;
			{
				doubles = new Dictionary<string, double>();
				foreach (var p in ((JObject) jo["doubles"]).Properties()) {
					var value = (double)p.Value;
					doubles.Add(p.Name, value);
				}
			}
			// existingValue is ignored; the field constructor stores the maps built above.
			return new EventBaseStruct(varchars, int2s, deviceSessions, deviceIdType, deviceDays, datetimes, online, int8s, timezone, appVersion, eventAt, int4s, eventID, eventDate, deviceId, doubles);
		}
	}
	/// @endcond
}
