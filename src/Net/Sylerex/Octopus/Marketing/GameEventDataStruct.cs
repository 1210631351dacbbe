/*
 * Holds one game event's data: duration, device-time flag, name, start and end, tags, content,
 * creator and exclusivity. The class also serves as the name-to-constructor registry for every
 * GameEventData implementation. The static constructor fills the registry once, before the class
 * is first used, and GameEventData_JsonNetConverter later calls CreateInstance with the class name
 * it finds in the JSON. The nested converter writes this class's own fields as a flat camelCase
 * object and reads them back by the same names, so renaming a field means changing both methods.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Marketing
{
    [JsonConverter(typeof(GameEventDataStruct_JsonNetConverter))]
    public class GameEventDataStruct : GameEventData, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.GameEventData";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.GameEventData.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Keys are RTTI_FULLCLASSNAME values; Register writes to this one shared map and
        /// CreateInstance reads from it.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements GameEventData and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static GameEventDataStruct()
        {
            foreach (var tp in typeof(GameEventData).Assembly.GetTypes())
            {
                // GameEventData itself and any derived interface pass IsAssignableFrom but are
                // skipped. GetField with no binding flags finds only a public field, so a type
                // without a public RTTI_FULLCLASSNAME is not registered.
                var field = typeof(GameEventData).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Each lambda keeps its own tp and builds that type through its public
                // parameterless constructor. This class registers itself under
                // "net.sylerex.octopus.marketing.GameEventData.Struct".
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        /// <summary>
        /// The registry and Populate both rely on this constructor. Tags starts empty, while the
        /// strings and CreatedBy stay null and both dates stay DateTime.MinValue until filled.
        /// </summary>
        public GameEventDataStruct() { Tags = new List<Tag>(); }
        public GameEventDataStruct(int duration, bool deviceTime, string name, DateTime endsAt, DateTime startsAt, List<Tag> tags, string content, UserID createdBy, bool exclusive) { Duration = duration; DeviceTime = deviceTime; Name = name; EndsAt = endsAt; StartsAt = startsAt; Tags = tags; Content = content; CreatedBy = createdBy; Exclusive = exclusive; }

        public int Duration { get; set; }
        public bool DeviceTime { get; set; }
        public string Name { get; set; }
        public DateTime EndsAt { get; set; }
        public DateTime StartsAt { get; set; }
        public List<Tag> Tags { get; set; }
        public string Content { get; set; }
        public UserID CreatedBy { get; set; }
        public bool Exclusive { get; set; }

        /// <summary>
        /// A repeated id replaces the earlier constructor rather than throwing.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unregistered name throws, with that name in the message.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface GameEventData.");
            return ctor();
        }
    }

    public class GameEventDataStruct_JsonNetConverter : JsonNetConverter<GameEventDataStruct>
    {
        public override void WriteJson(JsonWriter writer, GameEventDataStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("duration"); writer.WriteValue(v.Duration);
            writer.WritePropertyName("deviceTime"); writer.WriteValue(v.DeviceTime);
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            // A Utc value is formatted with TsuDefault; Local and Unspecified values both use
            // TszDefault.
            writer.WritePropertyName("endsAt"); writer.WriteValue(v.EndsAt.ToString(v.EndsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("startsAt"); writer.WriteValue(v.StartsAt.ToString(v.StartsAt.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("tags"); serializer.Serialize(writer, v.Tags);
            writer.WritePropertyName("content"); writer.WriteValue(v.Content);
            writer.WritePropertyName("createdBy"); serializer.Serialize(writer, v.CreatedBy);
            writer.WritePropertyName("exclusive"); writer.WriteValue(v.Exclusive);
            writer.WriteEndObject();
        }

        public override GameEventDataStruct ReadJson(JsonReader reader, Type objectType, GameEventDataStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Both dates are parsed with the Tsz formats, whichever format wrote them, and text
            // that matches none of them throws FormatException. A missing property leaves its
            // indexer null, and the read then fails.
            return new GameEventDataStruct(jo["duration"].Value<int>(), jo["deviceTime"].Value<bool>(), jo["name"].Value<string>(), DateTime.ParseExact(jo["endsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), DateTime.ParseExact(jo["startsAt"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["tags"].ToObject<List<Tag>>(serializer), jo["content"].Value<string>(), jo["createdBy"].ToObject<UserID>(serializer), jo["exclusive"].Value<bool>());
        }
    }
}
