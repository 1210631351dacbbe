/*
 * Rank defines no data of its own. It exposes fixed RTTI names, and its converter writes an empty
 * object and reads by discarding the token.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(Rank_JsonNetConverter))]
    public class Rank
    {
        /// <summary>
        /// The full name is the package plus the short name, and all instances share these values.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
        public static readonly string RTTI_CLASSNAME = "Rank";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.Rank";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public Rank() {}

    }

    public class Rank_JsonNetConverter : JsonNetConverter<Rank>
    {
        public override void WriteJson(JsonWriter writer, Rank v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override Rank ReadJson(JsonReader reader, Type objectType, Rank existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The whole token is skipped, so any fields in it are lost and a new Rank is returned.
            reader.Skip();
            return new Rank();
        }
    }
}
