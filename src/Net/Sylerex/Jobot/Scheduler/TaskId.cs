/*
 * Represents a task id made of a Guid and a long called Workaround, and converts it to and from
 * one string of the form TaskId#<guid>:<Workaround>. ToString builds that text and From parses it
 * back. TaskId_JsonNetConverter uses both methods so that the id appears in JSON as a plain
 * string.
 */
using System;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace Net.Sylerex.Jobot.Scheduler
{
    [Newtonsoft.Json.JsonConverter(typeof(TaskId_JsonNetConverter))]
public class TaskId
{
    public TaskId() { }
    public TaskId(Guid id, long workaround)
    {
        Id=id;
        Workaround=workaround;
    }
    public string GetPackageName() { return RTTI_PACKAGE; }

    public string GetClassName() { return RTTI_CLASSNAME; }

    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

    public Guid Id { get; set; }
    public long Workaround { get; set; }

    public override string ToString()
    {
        // Guid.ToString gives hyphenated hex, which EscapeDataString leaves unchanged. With
        // Workaround 42, the result is TaskId#<guid>:42.
        var sb = Uri.EscapeDataString(Id.ToString()) + ":" + Workaround;
        return "TaskId#" + sb;
    }

    public static TaskId From(string value)
    {
        if(value == null) {
          throw new ArgumentNullException("value");
        }
        if(!value.StartsWith("TaskId#", StringComparison.Ordinal))
        {
            throw new ArgumentException(string.Format("Expected identifier for type TaskId, got {0}", value));
        }

        // 7 is the length of the TaskId# prefix. A guid contains no ':', so a well-formed id
        // splits into exactly two parts, while "TaskId#" alone yields one part and is rejected
        // below.
        var split = value.Substring(7, value.Length - 7).Split(idSplitter);
        if(split.Length != 2)
        {
            throw new ArgumentException(string.Format("Expected identifier for type TaskId with 2 parts, got {0} in string {1}", split.Length, value));
        }

        // Bad guid text throws FormatException from the Guid constructor. long.Parse throws
        // FormatException for text that isn't a number and OverflowException for one that is out
        // of range.
        return new TaskId() {
            Id = new Guid(Uri.UnescapeDataString(split[0])),
            Workaround = long.Parse(split[1])
        };
    }

    private static readonly char[] idSplitter = new[] { ':' };

	public static readonly string RTTI_PACKAGE = "net.sylerex.jobot.scheduler";
	public static readonly string RTTI_CLASSNAME = "TaskId";
	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.jobot.scheduler.TaskId";
}


public class TaskId_JsonNetConverter: JsonNetConverter<TaskId>
{
    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TaskId value, Newtonsoft.Json.JsonSerializer serializer)
    {
        writer.WriteValue(value.ToString());
    }

    public override TaskId ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TaskId existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        // A JSON null reaches From as null and throws ArgumentNullException. A token that isn't a
        // string makes the cast throw InvalidCastException.
        return TaskId.From((string) reader.Value);
    }
}
}
