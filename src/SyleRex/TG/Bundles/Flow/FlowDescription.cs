/*
 * Holds a remote flow's id and last update time, as read from a JSON object with "id" and
 * "updatedAt" members. The controller compares that time in UTC against the stored record to
 * decide what to download.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Flow
{
    [JsonConverter(typeof(FlowDescriptionJsonNetConverter))]
    public class FlowDescription : IBundleEntityDescription
    {
        public FlowDescription(long id, DateTime updatedAt)
        {
            Id = id;
            UpdatedAt = updatedAt;
        }

        public long Id { get; private set; }
        public DateTime UpdatedAt { get; private set; }
    }

    public class FlowDescriptionJsonNetConverter : JsonNetConverter<FlowDescription>
    {
        public override void WriteJson(JsonWriter writer, FlowDescription value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads only those two members and ignores any others.
        /// </summary>
        public override FlowDescription ReadJson(JsonReader reader, Type objectType, FlowDescription existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            var id = obj["id"].Value<long>();
            var lastUpdatedVersion = obj["updatedAt"].Value<DateTime>();
            return new FlowDescription(id, lastUpdatedVersion);
        }
    }
}
