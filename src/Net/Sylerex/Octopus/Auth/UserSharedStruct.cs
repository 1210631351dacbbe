/*
 * Acts as the basic UserShared implementation, holding a name and an email, and as the registry of
 * factories for every UserShared class, keyed by full class name. The static constructor scans the
 * assembly and, among the classes shown, registers UserCreateData, UserFull, UserPublic and this
 * type. Because the scan runs before any static member's first use, later Register calls override
 * scanned entries that have the same name. UserShared_JsonNetConverter calls CreateInstance with a
 * wrapped object's tag and populates the result.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(UserSharedStruct_JsonNetConverter))]
    public class UserSharedStruct : UserShared, IRTTI
    {
        /// <summary>
        /// The interface name ends the package and "Struct" is the class name, giving the registry
        /// key "net.sylerex.octopus.auth.UserShared.Struct".
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.UserShared";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.UserShared.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Holds one factory per full class name; a repeated name overwrites the earlier entry.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements UserShared and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static UserSharedStruct()
        {
            foreach (var tp in typeof(UserShared).Assembly.GetTypes())
            {
                // Only concrete, non-interface implementers with a public field named
                // RTTI_FULLCLASSNAME qualify.
                var field = typeof(UserShared).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // The field is static, so it is read with a null target. Each factory captures its
                // own tp and calls Activator.CreateInstance only when that name is looked up.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public UserSharedStruct() {}
        public UserSharedStruct(string name, string email) { Name = name; Email = email; }

        public string Name { get; set; }
        public string Email { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unknown name raises a plain Exception naming UserShared, and a null name raises
            // ArgumentNullException from the dictionary.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface UserShared.");
            return ctor();
        }
    }

    public class UserSharedStruct_JsonNetConverter : JsonNetConverter<UserSharedStruct>
    {
        public override void WriteJson(JsonWriter writer, UserSharedStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WritePropertyName("email"); writer.WriteValue(v.Email);
            writer.WriteEndObject();
        }

        public override UserSharedStruct ReadJson(JsonReader reader, Type objectType, UserSharedStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The "name" and "email" keys are matched case-sensitively, and any other keys are
            // ignored.
            return new UserSharedStruct(jo["name"].Value<string>(), jo["email"].Value<string>());
        }
    }
}
