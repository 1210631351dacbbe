/*
 * Converts InventorySupportNotification to and from JSON for Json.NET. WriteJson writes scalar
 * fields under camelCase keys and turns the enums, the bucket and the user ID into strings. It
 * writes the items list as an array whose elements go through the outer serializer, and omits
 * message, userID and userName when they are null. ReadJson loads a JObject, deserializes each
 * array element back into an ItemUnit with the same serializer, reads the optional keys with a
 * missing-or-null check, and passes everything by position to the constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Notifications
{
    public class InventorySupportNotification_JsonNetConverter : JsonNetConverter<InventorySupportNotification> {
        public InventorySupportNotification_JsonNetConverter() : base() {
        }

        public override void WriteJson(JsonWriter writer, InventorySupportNotification v, JsonSerializer serializer) {
            writer.WriteStartObject();
                writer.WritePropertyName("appName");
                writer.WriteValue(v.AppName);
                // Items are written as a JSON array in list order, each element through the outer
                // serializer so that ItemUnit's own converter or contract settings apply. An empty
                // list gives [].
                writer.WritePropertyName("items");
                writer.WriteStartArray();
                foreach (var item in v.Items) {
                    serializer.Serialize(writer, item);
                }
                writer.WriteEndArray();
                writer.WritePropertyName("at");
                writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
                writer.WritePropertyName("operation");
            writer.WriteValue(v.Operation.ToString());
                writer.WritePropertyName("status");
            writer.WriteValue(v.Status.ToString());
                writer.WritePropertyName("bucket");
                // BucketID is written with ToString and read back with BucketID.From.
                writer.WriteValue(v.Bucket.ToString());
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
                writer.WritePropertyName("env");
                // Env is a non-nullable enum, so its name is always written.
                writer.WriteValue(v.Env.ToString());
                if(v.UserName != null) {
                    writer.WritePropertyName("userName");
                    writer.WriteValue(v.UserName);
                }
                writer.WritePropertyName("appID");
                writer.WriteValue(v.AppID);
            writer.WriteEndObject();
        }
        public override InventorySupportNotification ReadJson(JsonReader reader, Type objectType, InventorySupportNotification existingValue, bool hasExistingValue, JsonSerializer serializer) {
            JObject obj = JObject.Load(reader);
            // The items key is required: a missing key or a non-array value makes the
            // cast-and-loop throw before any other field is read.
            List<ItemUnit> items = new List<ItemUnit>();
            foreach (var itemToken in (JArray)obj["items"]) {
                // Each element gets its own token reader and goes through the same serializer, the
                // counterpart of how WriteJson wrote it.
                var it = serializer.Deserialize<ItemUnit>(itemToken.CreateReader());
                items.Add(it);
            }
            String message = null;
            if(obj["message"] != null && obj["message"].Type != JTokenType.Null) {
            message = obj["message"].Value<string>();
            }
            UserID userID = null;
            if(obj["userID"] != null && obj["userID"].Type != JTokenType.Null) {
            userID = UserID.From(obj["userID"].Value<string>());
            }
            String userName = null;
            if(obj["userName"] != null && obj["userName"].Type != JTokenType.Null) {
            userName = obj["userName"].Value<string>();
            }
            // Required keys (appName, at, operation, status, bucket, class, env, appID) are read
            // without presence checks. Enums, bucket and env are rebuilt through their From
            // parsers, and at must match Tsz exactly or ParseExact throws a FormatException.
            return new InventorySupportNotification(obj["appName"].Value<string>(), items, DateTime.ParseExact(obj["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None), InventorySupportOperationHelpers.From(obj["operation"].Value<string>()), StatusHelpers.From(obj["status"].Value<string>()), BucketID.From(obj["bucket"].Value<string>()), message, ClassHelpers.From(obj["class"].Value<string>()), userID, EnvironmentHelpers.From(obj["env"].Value<string>()), userName, obj["appID"].Value<long>());
        }
    }
}
