/*
 * A page of notifications: limit, count and offset integers plus the list of Notification items.
 * It is written as a JSON object with those four names, with the list handed to the serializer so
 * each item goes through Notification's converter. Reading loads the object and passes the values
 * to the four-argument constructor by name.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Sonar
{
    [JsonConverter(typeof(NotificationList_JsonNetConverter))]
    public class NotificationList
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar";
        public static readonly string RTTI_CLASSNAME = "NotificationList";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.NotificationList";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Starts with an empty list, so Content is never null on a default-constructed instance.
        /// </summary>
        public NotificationList() { Content = new List<Notification>(); }
        /// <summary>
        /// The given list is stored as it is, including null. Count is not checked against
        /// content.Count.
        /// </summary>
        public NotificationList(int limit, int count, int offset, List<Notification> content) { Limit = limit; Count = count; Offset = offset; Content = content; }

        public int Limit { get; set; }
        public int Count { get; set; }
        public int Offset { get; set; }
        public List<Notification> Content { get; set; }
    }

    public class NotificationList_JsonNetConverter : JsonNetConverter<NotificationList>
    {
        public override void WriteJson(JsonWriter writer, NotificationList v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("limit"); writer.WriteValue(v.Limit);
            writer.WritePropertyName("count"); writer.WriteValue(v.Count);
            writer.WritePropertyName("offset"); writer.WriteValue(v.Offset);
            // Each element is written by Notification's converter, so every item appears as {}; a
            // null Content is written as JSON null.
            writer.WritePropertyName("content"); serializer.Serialize(writer, v.Content);
            writer.WriteEndObject();
        }

        public override NotificationList ReadJson(JsonReader reader, Type objectType, NotificationList existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Values are fetched by key and passed in constructor order: limit, count, offset,
            // content. The list is rebuilt through the serializer, so each element is read by
            // Notification's converter.
            return new NotificationList(jo["limit"].Value<int>(), jo["count"].Value<int>(), jo["offset"].Value<int>(), jo["content"].ToObject<List<Notification>>(serializer));
        }
    }
}
