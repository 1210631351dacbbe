/*
 * Serializes FlowPromoted to a flat JSON object and reads it back for Json.NET. WriteJson writes
 * keys in constructor-parameter order and encodes the status and class enums and the user ID as
 * strings. It writes the three timestamps with a Kind-dependent format and skips spaceName,
 * message, spaceID, userID and userName when they are null. ReadJson loads the object into a
 * JObject, collects those optional values with a check for a missing key or a JSON null, and reads
 * every other key directly while building the constructor call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{
    public class FlowPromoted_JsonNetConverter : JsonNetConverter<FlowPromoted> {
        public FlowPromoted_JsonNetConverter() : base() {
        }

        public override void WriteJson(JsonWriter writer, FlowPromoted v, JsonSerializer serializer) {
            writer.WriteStartObject();
                writer.WritePropertyName("appName");
                writer.WriteValue(v.AppName);
                writer.WritePropertyName("at");
                // The same rule applies to at, end and start: DateTimeKind.Utc selects TsuDefault,
                // and Local or Unspecified selects TszDefault.
                writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id);
                if(v.SpaceName != null) {
                    writer.WritePropertyName("spaceName");
                    writer.WriteValue(v.SpaceName);
                }
                writer.WritePropertyName("status");
            writer.WriteValue(v.Status.ToString());
                writer.WritePropertyName("end");
                writer.WriteValue(v.End.ToString(v.End.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
                if(v.Message != null) {
                    writer.WritePropertyName("message");
                    writer.WriteValue(v.Message);
                }
                writer.WritePropertyName("class");
            writer.WriteValue(v.Class.ToString());
                writer.WritePropertyName("start");
                writer.WriteValue(v.Start.ToString(v.Start.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
                if(v.SpaceID != null) {
                    writer.WritePropertyName("spaceID");
                    writer.WriteValue(v.SpaceID);
                }
                if(v.UserID != null) {
                    writer.WritePropertyName("userID");
                    writer.WriteValue(v.UserID.ToString());
                }
                // Env is written on every call, even when it is null, unlike the optional string
                // fields above and below it.
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env);
                if(v.UserName != null) {
                    writer.WritePropertyName("userName");
                    writer.WriteValue(v.UserName);
                }
                writer.WritePropertyName("appID");
                writer.WriteValue(v.AppID);
            writer.WriteEndObject();
        }
        public override FlowPromoted ReadJson(JsonReader reader, Type objectType, FlowPromoted existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // Loading the full object first makes reading independent of property order.
            JObject obj = JObject.Load(reader);
            String spaceName = null;
            if(obj["spaceName"] != null && obj["spaceName"].Type != JTokenType.Null) {
            spaceName = obj["spaceName"].Value<string>();
            }
            String message = null;
            if(obj["message"] != null && obj["message"].Type != JTokenType.Null) {
            message = obj["message"].Value<string>();
            }
            String spaceID = null;
            if(obj["spaceID"] != null && obj["spaceID"].Type != JTokenType.Null) {
            spaceID = obj["spaceID"].Value<string>();
            }
            UserID userID = null;
            // A present, non-null userID string is rebuilt with UserID.From, the counterpart of
            // ToString in WriteJson.
            if(obj["userID"] != null && obj["userID"].Type != JTokenType.Null) {
            userID = UserID.From(obj["userID"].Value<string>());
            }
            String userName = null;
            if(obj["userName"] != null && obj["userName"].Type != JTokenType.Null) {
            userName = obj["userName"].Value<string>();
            }
            // The arguments are positional: end follows status and start follows clazz. Swapping
            // the DateTime.ParseExact calls would still compile and would silently exchange the
            // times. Each timestamp is parsed exactly against Tsz with the invariant culture and
            // DateTimeStyles.None, so a string that does not match throws a FormatException. Env
            // and the other required keys are read without a presence check.
            return new FlowPromoted(obj["appName"].Value<string>(), DateTime.ParseExact(obj["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None), obj["id"].Value<long>(), spaceName, StatusHelpers.From(obj["status"].Value<string>()), DateTime.ParseExact(obj["end"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None), message, ClassHelpers.From(obj["class"].Value<string>()), DateTime.ParseExact(obj["start"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None), spaceID, userID, obj["env"].Value<string>(), userName, obj["appID"].Value<long>());
        }
    }
}
