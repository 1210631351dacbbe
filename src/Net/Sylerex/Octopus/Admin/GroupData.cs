/*
 * Defines a payload with no fields whose JSON form is always the empty object {}. Writing emits
 * only the braces. Reading discards whatever value the reader is on and returns a new instance, so
 * any fields sent in are lost.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Admin
{
    [JsonConverter(typeof(GroupData_JsonNetConverter))]
    public class GroupData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin";
        public static readonly string RTTI_CLASSNAME = "GroupData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.GroupData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public GroupData() {}

    }

    public class GroupData_JsonNetConverter : JsonNetConverter<GroupData>
    {
        public override void WriteJson(JsonWriter writer, GroupData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override GroupData ReadJson(JsonReader reader, Type objectType, GroupData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves the reader past the whole value, nested content included, so the caller
            // resumes at the next token.
            reader.Skip();
            return new GroupData();
        }
    }
}
