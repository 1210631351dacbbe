/*
 * Holds a task's provider, relative interval, endpoint, ordered step list and a long credentials
 * value, and maps them to a JSON object with those five keys. The writer emits each step as its
 * ToString text and the reader rebuilds each one with TaskStepHelpers.From, so those two must
 * agree on the text form.
 */
using System;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using Net.Sylerex.Jobot.Scheduler.Api;
using System.Collections.Generic;

namespace Net.Sylerex.Jobot.Scheduler
{
    [Newtonsoft.Json.JsonConverter(typeof(TaskPayload_JsonNetConverter))]
public class TaskPayload
{
    public TaskPayload()
	{
		// Only the parameterless constructor starts Steps as an empty list. The full constructor
		// stores whatever list it is given, even null.
		this.Steps = new System.Collections.Generic.List<TaskStep>();
    }
    public TaskPayload(string provider, RelativeInterval interval, string endpoint, List<TaskStep> steps, long credentials)
    {
        Provider=provider;
        Interval=interval;
        Endpoint=endpoint;
        Steps=steps;
        Credentials=credentials;
    }
    public string GetPackageName() { return RTTI_PACKAGE; }

    public string GetClassName() { return RTTI_CLASSNAME; }

    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

    public string Provider { get; set; }
    public RelativeInterval Interval { get; set; }
    public string Endpoint { get; set; }
    public List<TaskStep> Steps { get; set; }
    public long Credentials { get; set; }

	public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler";
	public static readonly string RTTI_CLASSNAME = "TaskPayload";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskPayload";
}
public class TaskPayload_JsonNetConverter: JsonNetConverter<TaskPayload>
{
    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskPayload v, Newtonsoft.Json.JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName("provider");
        writer.WriteValue(v.Provider);
        writer.WritePropertyName("interval");
        // The interval is written by the serializer, so its shape depends on how the serializer
        // handles RelativeInterval.
        serializer.Serialize(writer, v.Interval);
        writer.WritePropertyName("endpoint");
        writer.WriteValue(v.Endpoint);
        writer.WritePropertyName("steps");
        writer.WriteStartArray();
        // A null Steps list makes this loop throw NullReferenceException. An empty list writes [].
        foreach(var it in v.Steps)
        {
                      writer.WriteValue(it.ToString());
                     }
        writer.WriteEndArray();
        writer.WritePropertyName("credentials");
        writer.WriteValue(v.Credentials);
        writer.WriteEndObject();
    }

    public override TaskPayload ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TaskPayload existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Keys are looked up by name, so the order of properties in the input doesn't matter. A
        // missing interval or steps key leads to a NullReferenceException.
        var jobject = JObject.Load(reader);
        var prop3 = serializer.Deserialize<RelativeInterval>(jobject["interval"].CreateReader());
        var prop4 = new List<TaskStep>();
        foreach(var it2 in (JArray)jobject["steps"])
        {
            var prop5 = TaskStepHelpers.From((string)(it2.Value<string>()));
      prop4.Add(prop5);
     }
        return new TaskPayload(
             jobject["provider"].Value<string>(),
             prop3,
             jobject["endpoint"].Value<string>(),
             prop4,
             jobject["credentials"].Value<long>()
        );
    }
}
}
