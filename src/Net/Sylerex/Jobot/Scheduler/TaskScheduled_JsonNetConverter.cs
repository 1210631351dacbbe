/*
 * Wraps any TaskScheduled in a one-property object named by its full class name. Reading takes the
 * first property, builds the instance from the TaskScheduledStruct registry, and populates it from
 * the inner object.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Jobot.Scheduler
{
public class TaskScheduled_JsonNetConverter : JsonNetConverter<TaskScheduled>
{
    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskScheduled value, Newtonsoft.Json.JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName(value.GetFullClassName());
        serializer.Serialize(writer, value);
        writer.WriteEndObject();
    }

    public override TaskScheduled ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TaskScheduled existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        var jobject = JObject.Load(reader);
        // Only the first property is read. An empty object throws InvalidOperationException.
        var prop     = jobject.Properties().First();
        var instance = TaskScheduledStruct.CreateInstance(prop.Name);
        serializer.Populate(prop.Value.CreateReader(), instance);
        return (TaskScheduled)instance;
    }
}
}
