/*
 * Carries a list of Group values and turns it to and from a JSON object of the form {"all":
 * [...]}. The class attribute sends Json.NET to the paired converter. That converter passes the
 * list to the serializer, so each Group goes through its own converter in both directions. The
 * static RTTI strings give every instance the same package and class names.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Admin
{
    [JsonConverter(typeof(GetGroupsResponse_JsonNetConverter))]
    public class GetGroupsResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin";
        public static readonly string RTTI_CLASSNAME = "GetGroupsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.GetGroupsResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// A fresh instance starts with an empty list, so All is not null until someone assigns it.
        /// </summary>
        public GetGroupsResponse() { All = new List<Group>(); }
        public GetGroupsResponse(List<Group> all) { All = all; }

        public List<Group> All { get; set; }
    }

    public class GetGroupsResponse_JsonNetConverter : JsonNetConverter<GetGroupsResponse>
    {
        public override void WriteJson(JsonWriter writer, GetGroupsResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override GetGroupsResponse ReadJson(JsonReader reader, Type objectType, GetGroupsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The "all" key must be present, since the token is used without a check. This key
            // must match the one WriteJson writes, so change both together.
            return new GetGroupsResponse(jo["all"].ToObject<List<Group>>(serializer));
        }
    }
}
