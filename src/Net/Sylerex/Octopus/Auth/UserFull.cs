/*
 * Holds an id, name, email, role and refresh string, serialized as a flat object under those five
 * lowercase keys. The class implements UserShared, UserProtected and UserPrivate, so all three
 * registries record it as "net.sylerex.octopus.auth.UserFull". Any of the three interface
 * converters can therefore recreate it from that tag. The id travels through UserID's own
 * converter in both directions, so it appears as a single string rather than as a nested object.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(UserFull_JsonNetConverter))]
    public class UserFull : UserShared, UserProtected, UserPrivate, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "UserFull";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.UserFull";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public UserFull() {}
        public UserFull(UserID id, string name, string email, UserRole role, string refresh) { Id = id; Name = name; Email = email; Role = role; Refresh = refresh; }

        public UserID Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public UserRole Role { get; set; }
        public string Refresh { get; set; }
    }

    public class UserFull_JsonNetConverter : JsonNetConverter<UserFull>
    {
        public override void WriteJson(JsonWriter writer, UserFull v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The serializer applies the converter attached to UserID, so Company 12 and Id 345
            // come out as "id": "UserID#12:345".
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WritePropertyName("email"); writer.WriteValue(v.Email);
            writer.WritePropertyName("role"); writer.WriteValue(v.Role.ToString());
            writer.WritePropertyName("refresh"); writer.WriteValue(v.Refresh);
            writer.WriteEndObject();
        }

        public override UserFull ReadJson(JsonReader reader, Type objectType, UserFull existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // ToObject with the same serializer sends the "id" string back through UserID.From, so
            // a malformed id throws ArgumentException there. The role text must exactly match a
            // UserRole member name.
            return new UserFull(jo["id"].ToObject<UserID>(serializer), jo["name"].Value<string>(), jo["email"].Value<string>(), UserRoleHelpers.From(jo["role"].Value<string>()), jo["refresh"].Value<string>());
        }
    }
}
