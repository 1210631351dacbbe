/*
 * Holds an event's six typed custom-property maps, keyed by property name, with a converter that
 * writes each map as a nested JSON object and reads it back. To and Load move the maps by
 * reference between objects that implement this interface. A static registry keyed by RTTI full
 * class name is filled by scanning the executing assembly for EventProperties implementations, and
 * lets the EventProperties converter create the concrete type named in JSON.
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
	[JsonConverter(typeof(EventPropertiesStruct_JsonNetConverter))]
	public class EventPropertiesStruct : EventProperties,
		IRTTI
	{
		public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex.EventProperties";
		public static readonly string RTTI_CLASSNAME = "Struct";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.EventProperties.Struct";
		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public Dictionary<string, string> Varchars { get; set; }
		public Dictionary<string, short> Int2s { get; set; }
		public Dictionary<string, DateTime> Datetimes { get; set; }
		public Dictionary<string, long> Int8s { get; set; }
		public Dictionary<string, int> Int4s { get; set; }
		public Dictionary<string, double> Doubles { get; set; }
		/// <summary>
		/// Starts each map empty; the registry's Activator factory uses this constructor.
		/// </summary>
		public EventPropertiesStruct() {
			this.Varchars = new Dictionary<string, string>();
			this.Int2s = new Dictionary<string, short>();
			this.Datetimes = new Dictionary<string, DateTime>();
			this.Int8s = new Dictionary<string, long>();
			this.Int4s = new Dictionary<string, int>();
			this.Doubles = new Dictionary<string, double>();
		}
		/// <summary>
		/// Stores the given maps as they are, with no copying or null checks.
		/// </summary>
		public EventPropertiesStruct(Dictionary<string, string> varchars, Dictionary<string, short> int2s, Dictionary<string, DateTime> datetimes, Dictionary<string, long> int8s, Dictionary<string, int> int4s, Dictionary<string, double> doubles) {
			this.Varchars = varchars;
			this.Int2s = int2s;
			this.Datetimes = datetimes;
			this.Int8s = int8s;
			this.Int4s = int4s;
			this.Doubles = doubles;
		}
		/// <summary>
		/// Returns a new wrapper around the same six maps, so a change to a map through either
		/// object is seen by both.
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
		/// Replaces the map references with the source's; a null source throws at the first read.
		/// </summary>
		public void LoadEventProperties(EventProperties value) {
			this.Varchars = value.Varchars;
			this.Int2s = value.Int2s;
			this.Datetimes = value.Datetimes;
			this.Int8s = value.Int8s;
			this.Int4s = value.Int4s;
			this.Doubles = value.Doubles;
		}
		/// @cond
		private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>(); static EventPropertiesStruct() {
			{
				// EventBaseStruct also implements EventProperties, so it is registered here as
				// well, under "net.sylerex.services.vortex.EventBase.Struct".
				var bt=typeof(EventProperties);
				// Only the executing assembly is scanned, and types without a public
				// RTTI_FULLCLASSNAME field are skipped silently.
				Assembly[] asms = new Assembly[] { Assembly.GetExecutingAssembly() };
				foreach (var a in asms) {
					Type[] tt = null;
					// An assembly whose types can't be loaded is skipped, which leaves the
					// registry empty until Register is called.
					try { tt = a.GetTypes(); } catch (Exception) { continue; }
					foreach (var tp in tt) {
						if (bt.IsAssignableFrom(tp) && !tp.IsInterface) {
							var f = tp.GetField("RTTI_FULLCLASSNAME");
							if (f != null) {
								// The factory defers Activator.CreateInstance until lookup, so a
								// type without a public parameterless constructor fails only when
								// its id is requested.
								Register((string)f.GetValue(null), () => { return Activator.CreateInstance(tp); });
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Register replaces the factory of an existing id; Unregister ignores an absent id.
		/// </summary>
		public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }
		public static void Unregister(string id) { __ctors.Remove(id); }
		/// <summary>
		/// Throws for an unknown id; the message names the EventProperties interface, which tells
		/// it apart from the EventBase registry's error.
		/// </summary>
		public static object CreateInstance(string id) {
			Func<object> ctor;
			if (!__ctors.TryGetValue(id, out ctor)) {
				throw new Exception("Unknown class name: " + id + " for interface EventProperties.");
			}
			return ctor();
		}
		/// @endcond
	}
	/// @cond
	public class EventPropertiesStruct_JsonNetConverter: JsonNetConverter<EventPropertiesStruct> {
		/// <summary>
		/// Writes the six maps in a fixed order, each as a nested object keyed by the map's keys; a
		/// null map makes its foreach throw NullReferenceException.
		/// </summary>
		public override void WriteJson(JsonWriter writer, EventPropertiesStruct v, JsonSerializer serializer) {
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
			{
				writer.WritePropertyName("datetimes");
				writer.WriteStartObject();
				foreach (var pair in v.Datetimes) {
					// Utc times get TsuDefault, all others TszDefault; reading back uses Tsz.
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value.ToString(pair.Value.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
				}
				writer.WriteEndObject();
			}
			{
				writer.WritePropertyName("int8s");
				writer.WriteStartObject();
				foreach (var pair in v.Int8s) {
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value);
				}
				writer.WriteEndObject();
			}
			{
				writer.WritePropertyName("int4s");
				writer.WriteStartObject();
				foreach (var pair in v.Int4s) {
					writer.WritePropertyName(pair.Key.ToString()); writer.WriteValue(pair.Value);
				}
				writer.WriteEndObject();
			}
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
		public override EventPropertiesStruct ReadJson(JsonReader reader, Type objectType, EventPropertiesStruct existingValue, bool hasExistingValue, JsonSerializer serializer) {
			// Each of the six keys must hold an object: a missing key makes the JObject cast null
			// and Properties() throw, while {} gives an empty map.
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
					// Integer casts check range, so 40000 under int2s throws OverflowException
					// rather than wrapping; int4s and int8s do the same for their widths.
					var value = (short)p.Value;
					int2s.Add(p.Name, value);
				}
			}
			Dictionary<string, DateTime> datetimes;
			{
				datetimes = new Dictionary<string, DateTime>();
				foreach (var p in ((JObject) jo["datetimes"]).Properties()) {
					// Values must match Tsz exactly, or ParseExact throws FormatException.
					var value = (DateTime)DateTime.ParseExact((string)p.Value, JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None);
					// JObject keeps property names unique, so Add never meets a duplicate key
					// here.
					datetimes.Add(p.Name, value);
				}
			}
			Dictionary<string, long> int8s;
			{
				int8s = new Dictionary<string, long>();
				foreach (var p in ((JObject) jo["int8s"]).Properties()) {
					var value = (long)p.Value;
					int8s.Add(p.Name, value);
				}
			}
			Dictionary<string, int> int4s;
			{
				int4s = new Dictionary<string, int>();
				foreach (var p in ((JObject) jo["int4s"]).Properties()) {
					var value = (int)p.Value;
					int4s.Add(p.Name, value);
				}
			}
			Dictionary<string, double> doubles;
			{
				doubles = new Dictionary<string, double>();
				foreach (var p in ((JObject) jo["doubles"]).Properties()) {
					var value = (double)p.Value;
					doubles.Add(p.Name, value);
				}
			}
			// existingValue is ignored, and a new object is built from the parsed maps.
			return new EventPropertiesStruct(varchars, int2s, datetimes, int8s, int4s, doubles);
		}
	}
	/// @endcond
}
