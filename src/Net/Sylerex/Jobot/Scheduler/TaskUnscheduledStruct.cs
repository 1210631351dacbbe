/*
 * Provides the default unscheduled event, which carries only a timestamp, and keeps the registry
 * that maps full class names to constructors for every TaskUnscheduled class. The static
 * constructor fills the registry before first use, CreateInstance looks names up while JSON is
 * read, and the converter writes and parses the timestamp as text.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Jobot.Scheduler.Api;

namespace Net.Sylerex.Jobot.Scheduler
{
    [JsonConverter(typeof(TaskUnscheduledStruct_JsonNetConverter))]
    public class TaskUnscheduledStruct : TaskEventBase, TaskUnscheduled, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler.TaskUnscheduled";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskUnscheduled.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Keyed by full class name; Register overwrites, so for a duplicate name the last
        /// registration wins.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements TaskUnscheduled and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static TaskUnscheduledStruct()
        {
            foreach (var tp in typeof(TaskUnscheduled).Assembly.GetTypes())
            {
                // Interfaces are skipped, and GetField only finds a public field, so a class
                // without a public RTTI_FULLCLASSNAME is left out; this class itself registers
                // under its own name.
                var field = typeof(TaskUnscheduled).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // GetValue(null) reads the static field; each loop pass has its own tp, so every
                // stored constructor creates its own type, which needs a public parameterless
                // constructor.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public TaskUnscheduledStruct() {}
        public TaskUnscheduledStruct(DateTime timestamp) { Timestamp = timestamp; }

        public DateTime Timestamp { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unknown name throws, with the name and the interface in the message, rather than
            // returning null.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface TaskUnscheduled.");
            return ctor();
        }
    }

    public class TaskUnscheduledStruct_JsonNetConverter : JsonNetConverter<TaskUnscheduledStruct>
    {
        public override void WriteJson(JsonWriter writer, TaskUnscheduledStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // UTC times use TsuDefault; Local and Unspecified kinds use TszDefault.
            writer.WritePropertyName("timestamp"); writer.WriteValue(v.Timestamp.ToString(v.Timestamp.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }

        public override TaskUnscheduledStruct ReadJson(JsonReader reader, Type objectType, TaskUnscheduledStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The text must match JsonNetTimeFormats.Tsz under the invariant culture, or
            // ParseExact throws FormatException.
            return new TaskUnscheduledStruct(DateTime.ParseExact(jo["timestamp"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None));
        }
    }
}
