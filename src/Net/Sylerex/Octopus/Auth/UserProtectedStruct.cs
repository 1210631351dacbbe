/*
 * Serves both as the simple UserProtected implementation, which holds a single role, and as the
 * name-to-factory registry for every UserProtected class. The registry is built by an assembly
 * scan in the static constructor, which runs before Register or CreateInstance first executes.
 * Among the classes shown, it records UserCreateData, UserFull and this type.
 * UserProtected_JsonNetConverter uses CreateInstance to turn a wrapped object's tag into an empty
 * instance to populate.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(UserProtectedStruct_JsonNetConverter))]
    public class UserProtectedStruct : UserProtected, IRTTI
    {
        /// <summary>
        /// With "Struct" as the class name and the interface name closing the package, the registry
        /// key becomes "net.sylerex.octopus.auth.UserProtected.Struct".
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.UserProtected";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.UserProtected.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Maps full class names to factories. Because writes go through the indexer, registering
        /// the same name again replaces the earlier factory.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements UserProtected and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static UserProtectedStruct()
        {
            foreach (var tp in typeof(UserProtected).Assembly.GetTypes())
            {
                // Only non-interface types that expose a public field literally named
                // RTTI_FULLCLASSNAME are picked up; every other implementer is left out of the
                // registry.
                var field = typeof(UserProtected).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Creation is deferred: the closure over tp runs Activator.CreateInstance only on
                // lookup, so a type without a public parameterless constructor fails only when its
                // name is requested.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public UserProtectedStruct() {}
        public UserProtectedStruct(UserRole role) { Role = role; }

        public UserRole Role { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // An unregistered name throws a plain Exception, and a null name throws
            // ArgumentNullException from TryGetValue.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface UserProtected.");
            return ctor();
        }
    }

    public class UserProtectedStruct_JsonNetConverter : JsonNetConverter<UserProtectedStruct>
    {
        public override void WriteJson(JsonWriter writer, UserProtectedStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The role goes out as its member name, for example "SuperAdmin" for
            // UserRole.SuperAdmin.
            writer.WritePropertyName("role"); writer.WriteValue(v.Role.ToString());
            writer.WriteEndObject();
        }

        public override UserProtectedStruct ReadJson(JsonReader reader, Type objectType, UserProtectedStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A role string that does not exactly match a UserRole member name, or that is null,
            // throws ArgumentOutOfRangeException from From.
            return new UserProtectedStruct(UserRoleHelpers.From(jo["role"].Value<string>()));
        }
    }
}
