/*
 * Holds one authentication notification and doubles as the name-to-constructor registry for every
 * AuthNotification implementation. Its fields are class, status, time, user, message, and the ip,
 * country and city strings. The static constructor fills the registry once before first use, and
 * AuthNotification_JsonNetConverter calls CreateInstance with the class name from the incoming
 * JSON. The nested converter writes the fields as a flat camelCase object, storing the two enums
 * as their names and the time as a string whose format depends on DateTimeKind.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{
    [JsonConverter(typeof(AuthNotificationStruct_JsonNetConverter))]
    public class AuthNotificationStruct : AuthNotification, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications.AuthNotification";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.AuthNotification.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Register and CreateInstance share this map, keyed by RTTI_FULLCLASSNAME.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements AuthNotification and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static AuthNotificationStruct()
        {
            foreach (var tp in typeof(AuthNotification).Assembly.GetTypes())
            {
                // Interfaces, including AuthNotification itself, are skipped, and only a public
                // RTTI_FULLCLASSNAME field qualifies a class.
                var field = typeof(AuthNotification).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // This class registers itself under
                // "net.sylerex.octopus.notifications.AuthNotification.Struct". Each registered
                // type needs a public parameterless constructor for Activator.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        /// <summary>
        /// Leaves every member at its default: Class and Status at their zero values, At at
        /// DateTime.MinValue, and references null.
        /// </summary>
        public AuthNotificationStruct() {}
        public AuthNotificationStruct(Class @class, Status status, DateTime at, UserID userID, string userName, string message, string ip, string country, string city) { Class = @class; Status = status; At = at; UserID = userID; UserName = userName; Message = message; Ip = ip; Country = country; City = city; }

        public Class Class { get; set; }
        public Status Status { get; set; }
        public DateTime At { get; set; }
        public UserID UserID { get; set; }
        public string UserName { get; set; }
        public string Message { get; set; }
        public string Ip { get; set; }
        public string Country { get; set; }
        public string City { get; set; }

        /// <summary>
        /// Registering an existing id overwrites its constructor.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface AuthNotification.");
            return ctor();
        }
    }

    public class AuthNotificationStruct_JsonNetConverter : JsonNetConverter<AuthNotificationStruct>
    {
        public override void WriteJson(JsonWriter writer, AuthNotificationStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Enum.ToString gives the member name for a defined value, which ClassHelpers.From
            // reads back. An undefined numeric value is written as digits, and the read then
            // throws ArgumentOutOfRangeException.
            writer.WritePropertyName("class"); writer.WriteValue(v.Class.ToString());
            writer.WritePropertyName("status"); writer.WriteValue(v.Status.ToString());
            // Utc times use TsuDefault; all other kinds use TszDefault.
            writer.WritePropertyName("at"); writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("userID"); serializer.Serialize(writer, v.UserID);
            writer.WritePropertyName("userName"); writer.WriteValue(v.UserName);
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WritePropertyName("ip"); writer.WriteValue(v.Ip);
            writer.WritePropertyName("country"); writer.WriteValue(v.Country);
            writer.WritePropertyName("city"); writer.WriteValue(v.City);
            writer.WriteEndObject();
        }

        public override AuthNotificationStruct ReadJson(JsonReader reader, Type objectType, AuthNotificationStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Reading parses At with the Tsz formats only, throwing FormatException if none match.
            // It turns the two enum names back into values through ClassHelpers.From and
            // StatusHelpers.From.
            return new AuthNotificationStruct(ClassHelpers.From(jo["class"].Value<string>()), StatusHelpers.From(jo["status"].Value<string>()), DateTime.ParseExact(jo["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["userID"].ToObject<UserID>(serializer), jo["userName"].Value<string>(), jo["message"].Value<string>(), jo["ip"].Value<string>(), jo["country"].Value<string>(), jo["city"].Value<string>());
        }
    }
}
