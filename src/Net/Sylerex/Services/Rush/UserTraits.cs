/*
 * Matchmaking DTO carrying a user's list of Trait values, serialized by its converter as an object
 * with a single "traits" array.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Common.Traits;

namespace Net.Sylerex.Services.Rush
{
    [JsonConverter(typeof(UserTraits_JsonNetConverter))]
    public class UserTraits
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush";
        public static readonly string RTTI_CLASSNAME = "UserTraits";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.UserTraits";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The default constructor starts with an empty list. The list constructor keeps the given
        /// reference, which may be null.
        /// </summary>
        public UserTraits() { Traits = new List<Trait>(); }
        public UserTraits(List<Trait> traits) { Traits = traits; }

        public List<Trait> Traits { get; set; }
    }

    public class UserTraits_JsonNetConverter : JsonNetConverter<UserTraits>
    {
        public override void WriteJson(JsonWriter writer, UserTraits v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Each Trait is handed to the serializer, so any converter attached to Trait applies.
            writer.WritePropertyName("traits"); serializer.Serialize(writer, v.Traits);
            writer.WriteEndObject();
        }

        public override UserTraits ReadJson(JsonReader reader, Type objectType, UserTraits existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // An explicit "traits": null produces a null Traits list. A missing key makes
            // jo["traits"] null, so the ToObject call throws.
            return new UserTraits(jo["traits"].ToObject<List<Trait>>(serializer));
        }
    }
}
