/*
 * Converts InventoryNotification to and from a flat JSON object for Json.NET. WriteJson writes the
 * Guid id and the operation, status, class and env enums as strings. It omits message, userID, env
 * and userName when they have no value. ReadJson loads a JObject, reads those four optional keys
 * with a check for a missing key or a null, and rebuilds each enum through its Helpers parser and
 * the Guid with new Guid(string). Everything is then passed by position to the constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Notifications
{
    public class InventoryNotification_JsonNetConverter : JsonNetConverter<InventoryNotification> {
        public InventoryNotification_JsonNetConverter() : base() {
        }

        public override void WriteJson(JsonWriter writer, InventoryNotification v, JsonSerializer serializer) {
            writer.WriteStartObject();
                writer.WritePropertyName("appName");
                writer.WriteValue(v.AppName);
                writer.WritePropertyName("at");
                writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
                writer.WritePropertyName("id");
                // The Guid is written in its default ToString form, 32 hex digits in hyphenated
                // groups, and the same string is later read back with new Guid(string).
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("operation");
            writer.WriteValue(v.Operation.ToString());
                writer.WritePropertyName("status");
            writer.WriteValue(v.Status.ToString());
                if(v.Message != null) {
                    writer.WritePropertyName("message");
                    writer.WriteValue(v.Message);
                }
                writer.WritePropertyName("class");
            writer.WriteValue(v.Class.ToString());
                if(v.UserID != null) {
                    writer.WritePropertyName("userID");
                    writer.WriteValue(v.UserID.ToString());
                }
                // Env is nullable, so it is tested with HasValue rather than against null, and its
                // enum name is written only when it is set.
                if (v.Env.HasValue) {
                    writer.WritePropertyName("env");
                    writer.WriteValue(v.Env.Value.ToString());
                }
                if(v.UserName != null) {
                    writer.WritePropertyName("userName");
                    writer.WriteValue(v.UserName);
                }
                writer.WritePropertyName("appID");
                writer.WriteValue(v.AppID);
            writer.WriteEndObject();
        }
        public override InventoryNotification ReadJson(JsonReader reader, Type objectType, InventoryNotification existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // The whole object is loaded first, so key order in the input does not matter.
            JObject obj = JObject.Load(reader);
            String message = null;
            if(obj["message"] != null && obj["message"].Type != JTokenType.Null) {
            message = obj["message"].Value<string>();
            }
            UserID userID = null;
            if(obj["userID"] != null && obj["userID"].Type != JTokenType.Null) {
            userID = UserID.From(obj["userID"].Value<string>());
            }
            // A missing or null env key leaves env null rather than choosing a default
            // environment.
            Net.Sylerex.Octopus.Common.Environment? env = null;
            if(obj["env"] != null && obj["env"].Type != JTokenType.Null) {
            env = EnvironmentHelpers.From(obj["env"].Value<string>());
            }
            String userName = null;
            if(obj["userName"] != null && obj["userName"].Type != JTokenType.Null) {
            userName = obj["userName"].Value<string>();
            }
            // Required keys (appName, at, id, operation, status, class, appID) are read without
            // presence checks. A malformed id string makes the Guid constructor throw a
            // FormatException, and an at string that does not match Tsz makes ParseExact throw one
            // too.
            return new InventoryNotification(obj["appName"].Value<string>(), DateTime.ParseExact(obj["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None), new Guid(obj["id"].Value<string>()), EconomyOperationHelpers.From(obj["operation"].Value<string>()), StatusHelpers.From(obj["status"].Value<string>()), message, ClassHelpers.From(obj["class"].Value<string>()), userID, env, userName, obj["appID"].Value<long>());
        }
    }
}
