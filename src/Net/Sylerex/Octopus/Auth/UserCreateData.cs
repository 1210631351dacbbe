/*
 * Holds a name, an email and a role, and maps them to and from a flat JSON object with the keys
 * "name", "email" and "role". The class implements both UserShared and UserProtected, so the scans
 * in UserSharedStruct and UserProtectedStruct register it under
 * "net.sylerex.octopus.auth.UserCreateData". That lets either interface converter rebuild it from
 * that tag.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(UserCreateData_JsonNetConverter))]
    public class UserCreateData : UserShared, UserProtected, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "UserCreateData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.UserCreateData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public UserCreateData() {}
        public UserCreateData(string name, string email, UserRole role) { Name = name; Email = email; Role = role; }

        public string Name { get; set; }
        public string Email { get; set; }
        public UserRole Role { get; set; }
    }

    public class UserCreateData_JsonNetConverter : JsonNetConverter<UserCreateData>
    {
        public override void WriteJson(JsonWriter writer, UserCreateData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WritePropertyName("email"); writer.WriteValue(v.Email);
            // For a defined role this writes the member name, for example UserRole.Admin as
            // "Admin", which is exactly the text UserRoleHelpers.From accepts on the way back.
            writer.WritePropertyName("role"); writer.WriteValue(v.Role.ToString());
            writer.WriteEndObject();
        }

        public override UserCreateData ReadJson(JsonReader reader, Type objectType, UserCreateData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // JObject lookups are case-sensitive, so the keys must be lowercase as written above.
            // A JSON null role gives a null string, which From rejects with
            // ArgumentOutOfRangeException.
            return new UserCreateData(jo["name"].Value<string>(), jo["email"].Value<string>(), UserRoleHelpers.From(jo["role"].Value<string>()));
        }
    }
}
