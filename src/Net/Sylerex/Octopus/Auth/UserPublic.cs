/*
 * Holds a user's id, name and email, without role or refresh, as a three-key JSON object. It
 * implements only UserShared, so among the registries it appears only in UserSharedStruct, as
 * "net.sylerex.octopus.auth.UserPublic". The id is written and read through UserID's converter, so
 * it is a single tagged string.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(UserPublic_JsonNetConverter))]
    public class UserPublic : UserShared, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "UserPublic";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.UserPublic";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public UserPublic() {}
        public UserPublic(UserID id, string name, string email) { Id = id; Name = name; Email = email; }

        public UserID Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class UserPublic_JsonNetConverter : JsonNetConverter<UserPublic>
    {
        public override void WriteJson(JsonWriter writer, UserPublic v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // UserID's converter writes Company 3 and Id 9 as "id": "UserID#3:9".
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WritePropertyName("email"); writer.WriteValue(v.Email);
            writer.WriteEndObject();
        }

        public override UserPublic ReadJson(JsonReader reader, Type objectType, UserPublic existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The same serializer turns the "id" string back into a UserID through UserID.From,
            // which throws ArgumentException for a missing tag or a wrong part count. Key lookups
            // are case-sensitive.
            return new UserPublic(jo["id"].ToObject<UserID>(serializer), jo["name"].Value<string>(), jo["email"].Value<string>());
        }
    }
}
