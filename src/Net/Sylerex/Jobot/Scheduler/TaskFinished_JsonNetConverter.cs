/*
 * Writes any TaskFinished as a wrapper object whose single property name is the concrete class's
 * full name. To read it back, the code takes the first property, creates an instance through the
 * TaskFinishedStruct registry, and populates that instance from the inner object.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Jobot.Scheduler
{
public class TaskFinished_JsonNetConverter : JsonNetConverter<TaskFinished>
{
    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskFinished value, Newtonsoft.Json.JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName(value.GetFullClassName());
        serializer.Serialize(writer, value);
        writer.WriteEndObject();
    }

    public override TaskFinished ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TaskFinished existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        var jobject = JObject.Load(reader);
        // An empty object makes First throw InvalidOperationException. Any properties after the
        // first are ignored.
        var prop     = jobject.Properties().First();
        var instance = TaskFinishedStruct.CreateInstance(prop.Name);
        serializer.Populate(prop.Value.CreateReader(), instance);
        return (TaskFinished)instance;
    }
}
}
