/*
 * Holds the id, last update time and end time of a game event. The fields are readonly and set
 * only by the constructor. The attached converter reads the event from a JSON object with "ID",
 * "UpdatedAt" and "EndsAt" keys. Writing is not supported, so this description is read from JSON
 * but never written back through Json.NET.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.GameEvents
{
    [Serializable]
    [JsonConverter(typeof(ExperimentDescriptionJsonNetConverter))]
    public struct GameEventDescription : IBundleEntityDescription
    {
        public readonly DateTime UpdatedAt;
        public readonly DateTime EndsAt;

        /// <summary>
        /// The id is kept private and exposed read-only through Id.
        /// </summary>
        private readonly long id;

        public GameEventDescription(long id, DateTime updatedAt, DateTime endsAt)
        {
            this.id = id;
            UpdatedAt = updatedAt;
            EndsAt = endsAt;
        }

        public long Id => id;
    }

    public class ExperimentDescriptionJsonNetConverter : JsonNetConverter<GameEventDescription>
    {
        public override void WriteJson(JsonWriter writer, GameEventDescription value, JsonSerializer serializer)
        {
            throw new System.NotSupportedException();
        }

        public override GameEventDescription ReadJson(JsonReader reader, System.Type objectType,
            GameEventDescription existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonToken = JObject.Load(reader);
            // The id key is the upper-case "ID", while the two time keys follow the field names
            // through nameof.
            var id = jsonToken["ID"].Value<long>();
            var updatedAt = jsonToken[nameof(GameEventDescription.UpdatedAt)].Value<DateTime>();
            // Value<DateTime> converts each time token to a DateTime. A token that cannot be
            // converted throws.
            var endsAt = jsonToken[nameof(GameEventDescription.EndsAt)].Value<DateTime>();
            return new GameEventDescription(id, updatedAt, endsAt);
        }
    }
}
