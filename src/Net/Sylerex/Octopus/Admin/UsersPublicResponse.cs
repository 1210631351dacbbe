/*
 * Holds a list of UserPublic entries and serializes it as {"all": [...]}. Writing passes the list
 * to the serializer, which applies the UserPublic mapping to each element. Reading loads the
 * object into a JObject and converts the "all" token back through the same serializer, so its
 * settings and converters apply both ways.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Admin
{
    [JsonConverter(typeof(UsersPublicResponse_JsonNetConverter))]
    public class UsersPublicResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.admin";
        public static readonly string RTTI_CLASSNAME = "UsersPublicResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.admin.UsersPublicResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public UsersPublicResponse() { All = new List<UserPublic>(); }
        /// <summary>
        /// Stores the caller's list itself, not a copy, so later changes to that list show up in
        /// All.
        /// </summary>
        public UsersPublicResponse(List<UserPublic> all) { All = all; }

        public List<UserPublic> All { get; set; }
    }

    public class UsersPublicResponse_JsonNetConverter : JsonNetConverter<UsersPublicResponse>
    {
        public override void WriteJson(JsonWriter writer, UsersPublicResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override UsersPublicResponse ReadJson(JsonReader reader, Type objectType, UsersPublicResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Throws if "all" is absent, because the token is used without a check.
            return new UsersPublicResponse(jo["all"].ToObject<List<UserPublic>>(serializer));
        }
    }
}
