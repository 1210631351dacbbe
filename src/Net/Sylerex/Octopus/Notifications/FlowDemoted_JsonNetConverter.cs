/*
 * Converts FlowDemoted notifications to and from a flat JSON object for Json.NET. WriteJson writes
 * every property under a camelCase key. It turns the method, status and class enums and the user
 * ID into strings, and leaves out spaceName, message, spaceID, userID and userName when they are
 * null. ReadJson loads the whole object into a JObject and reads those optional keys with a check
 * for a missing key or a JSON null. It then passes every value by position to the FlowDemoted
 * constructor. The key names are shared by both methods, so renaming one means changing both.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{
    public class FlowDemoted_JsonNetConverter : JsonNetConverter<FlowDemoted> {
        public FlowDemoted_JsonNetConverter() : base() {
        }

        public override void WriteJson(JsonWriter writer, FlowDemoted v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("method");
            writer.WriteValue(v.Method.ToString());
                writer.WritePropertyName("appName");
                writer.WriteValue(v.AppName);
                writer.WritePropertyName("at");
                // The timestamp format depends on DateTime.Kind: a UTC value is formatted with
                // TsuDefault, and a Local or Unspecified value with TszDefault.
                writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id);
                // A null optional string is left out entirely rather than written as JSON null.
                // ReadJson treats a missing key and an explicit null the same way, so both come
                // back as null.
                if(v.SpaceName != null) {
                    writer.WritePropertyName("spaceName");
                    writer.WriteValue(v.SpaceName);
                }
                writer.WritePropertyName("status");
            writer.WriteValue(v.Status.ToString());
                if(v.Message != null) {
                    writer.WritePropertyName("message");
                    writer.WriteValue(v.Message);
                }
                writer.WritePropertyName("class");
            writer.WriteValue(v.Class.ToString());
                if(v.SpaceID != null) {
                    writer.WritePropertyName("spaceID");
                    writer.WriteValue(v.SpaceID);
                }
                if(v.UserID != null) {
                    writer.WritePropertyName("userID");
                    writer.WriteValue(v.UserID.ToString());
                }
                if(v.UserName != null) {
                    writer.WritePropertyName("userName");
                    writer.WriteValue(v.UserName);
                }
                writer.WritePropertyName("appID");
                writer.WriteValue(v.AppID);
            writer.WriteEndObject();
        }
        /// <summary>
        /// The whole object is loaded before any value is read, so the properties may arrive in any
        /// order.
        /// </summary>
        public override FlowDemoted ReadJson(JsonReader reader, Type objectType, FlowDemoted existingValue, bool hasExistingValue, JsonSerializer serializer) {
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
            if(obj["userID"] != null && obj["userID"].Type != JTokenType.Null) {
            // A present, non-null string is turned back into a UserID by UserID.From, the
            // counterpart of the ToString call in WriteJson.
            userID = UserID.From(obj["userID"].Value<string>());
            }
            String userName = null;
            if(obj["userName"] != null && obj["userName"].Type != JTokenType.Null) {
            userName = obj["userName"].Value<string>();
            }
            // Required keys are read without a presence check. Enum strings go through the
            // StatusHelpers, ClassHelpers and DemotedMethodHelpers parsers. The at value is parsed
            // exactly against Tsz with the invariant culture and DateTimeStyles.None, so a string
            // that does not match throws a FormatException.
            return new FlowDemoted(DemotedMethodHelpers.From(obj["method"].Value<string>()), obj["appName"].Value<string>(), DateTime.ParseExact(obj["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None), obj["id"].Value<long>(), spaceName, StatusHelpers.From(obj["status"].Value<string>()), message, ClassHelpers.From(obj["class"].Value<string>()), spaceID, userID, userName, obj["appID"].Value<long>());
        }
    }
}
