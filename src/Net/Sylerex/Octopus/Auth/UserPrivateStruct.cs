/*
 * Plays two roles: it is the plain UserPrivate implementation, carrying only a refresh string, and
 * it holds the registry that maps full class names to factories for every UserPrivate class. The
 * static constructor fills that registry before any static member is first used. A later Register
 * call therefore replaces a scanned entry that has the same name. UserPrivate_JsonNetConverter
 * reads the tag of a wrapped object and asks CreateInstance for the empty instance that it then
 * populates.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(UserPrivateStruct_JsonNetConverter))]
    public class UserPrivateStruct : UserPrivate, IRTTI
    {
        /// <summary>
        /// Because the package ends in the interface name and the class name is "Struct", this type
        /// registers as "net.sylerex.octopus.auth.UserPrivate.Struct", which keeps it apart from
        /// other implementers such as UserFull.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth.UserPrivate";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.UserPrivate.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Keyed by full class name. Register assigns through the indexer, so when a name is
        /// registered twice the last factory wins.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements UserPrivate and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static UserPrivateStruct()
        {
            foreach (var tp in typeof(UserPrivate).Assembly.GetTypes())
            {
                // GetField with only a name finds public fields alone, so an implementer without a
                // public RTTI_FULLCLASSNAME is never registered. Interfaces are excluded because
                // they cannot be instantiated.
                var field = typeof(UserPrivate).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // Each lambda captures its own tp, since a foreach variable is fresh on every
                // iteration. Activator.CreateInstance runs only when a name is looked up, so a
                // class without a public parameterless constructor fails at that point, not during
                // the scan.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public UserPrivateStruct() {}
        public UserPrivateStruct(string refresh) { Refresh = refresh; }

        public string Refresh { get; set; }

        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // A name not in the registry throws a plain Exception that names the interface. A null
            // id throws ArgumentNullException from the dictionary lookup.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface UserPrivate.");
            return ctor();
        }
    }

    public class UserPrivateStruct_JsonNetConverter : JsonNetConverter<UserPrivateStruct>
    {
        public override void WriteJson(JsonWriter writer, UserPrivateStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("refresh"); writer.WriteValue(v.Refresh);
            writer.WriteEndObject();
        }

        public override UserPrivateStruct ReadJson(JsonReader reader, Type objectType, UserPrivateStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Only the "refresh" key is read, matched case-sensitively. Any other keys in the
            // object are ignored.
            return new UserPrivateStruct(jo["refresh"].Value<string>());
        }
    }
}
