/*
 * Wraps a single GroupID and maps it to and from the JSON object {"id": ...}. The converter hands
 * the id to the serializer in both directions, so whatever JSON form the serializer gives GroupID
 * sits under "id". Group only adds the surrounding object.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Admin
{
    [JsonConverter(typeof(Group_JsonNetConverter))]
    public class Group
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin";
        public static readonly string RTTI_CLASSNAME = "Group";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.Group";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Group() {}
        public Group(GroupID id) { Id = id; }

        public GroupID Id { get; set; }
    }

    public class Group_JsonNetConverter : JsonNetConverter<Group>
    {
        public override void WriteJson(JsonWriter writer, Group v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override Group ReadJson(JsonReader reader, Type objectType, Group existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The whole object is loaded into a JObject first, so key order does not matter and
            // extra keys are ignored. The "id" key must exist.
            return new Group(jo["id"].ToObject<GroupID>(serializer));
        }
    }
}
