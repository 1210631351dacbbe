/*
 * Writes any TaskLost inside a one-property object named by its full class name. To read it, the
 * code looks up that name in the TaskLostStruct registry, creates the instance, and populates it
 * from the inner JSON.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Jobot.Scheduler
{
public class TaskLost_JsonNetConverter : JsonNetConverter<TaskLost>
{
    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskLost value, Newtonsoft.Json.JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName(value.GetFullClassName());
        serializer.Serialize(writer, value);
        writer.WriteEndObject();
    }

    public override TaskLost ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TaskLost existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        var jobject = JObject.Load(reader);
        // Only the first property is used. An empty object throws InvalidOperationException here.
        var prop     = jobject.Properties().First();
        var instance = TaskLostStruct.CreateInstance(prop.Name);
        serializer.Populate(prop.Value.CreateReader(), instance);
        return (TaskLost)instance;
    }
}
}
