/*
 * KPI is a closed tagged union with three cases, MAU, PaymentsAmount and PaymentsCount, each
 * wrapping a type of the same name from the enclosing namespace. The private constructor limits
 * the cases to the nested classes. The converter writes each case as a one-property object whose
 * key is the case name and whose value is the wrapped payload, serialized by that payload's own
 * converter. Reading reverses this by switching on the first property name.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Services.Crawler
{
    [JsonConverter(typeof(KPI_JsonNetConverter))]
    public abstract class KPI
    {
        /// <summary>
        /// Only nested classes can call a private constructor, so no outside type can derive from
        /// KPI, and the converter's three branches cover every instance.
        /// </summary>
        private KPI() {}

        public sealed class MAU : KPI
        {
            public MAU(global::Net.Sylerex.Services.Crawler.MAU value) { Value = value; }
            /// <summary>
            /// The global:: path is required because inside KPI the plain name MAU would resolve to
            /// this nested case class, not to the payload type.
            /// </summary>
            public global::Net.Sylerex.Services.Crawler.MAU Value { get; private set; }
        }

        public sealed class PaymentsAmount : KPI
        {
            public PaymentsAmount(global::Net.Sylerex.Services.Crawler.PaymentsAmount value) { Value = value; }
            public global::Net.Sylerex.Services.Crawler.PaymentsAmount Value { get; private set; }
        }

        public sealed class PaymentsCount : KPI
        {
            public PaymentsCount(global::Net.Sylerex.Services.Crawler.PaymentsCount value) { Value = value; }
            public global::Net.Sylerex.Services.Crawler.PaymentsCount Value { get; private set; }
        }
    }

    /// <summary>
    /// Writes a one-property object keyed by the case name, e.g. {"MAU": {...}}, and reads it back.
    /// </summary>
    public class KPI_JsonNetConverter : JsonNetConverter<KPI>
    {
        public override void WriteJson(JsonWriter writer, KPI al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // The case is chosen by runtime type checks in order. For example, a KPI.PaymentsCount
            // writes {"PaymentsCount": <payload>}.
            if (al is KPI.MAU) { writer.WritePropertyName("MAU"); serializer.Serialize(writer, ((KPI.MAU)al).Value); }
            else if (al is KPI.PaymentsAmount) { writer.WritePropertyName("PaymentsAmount"); serializer.Serialize(writer, ((KPI.PaymentsAmount)al).Value); }
            else if (al is KPI.PaymentsCount) { writer.WritePropertyName("PaymentsCount"); serializer.Serialize(writer, ((KPI.PaymentsCount)al).Value); }
            else throw new Exception("Unknown KPI type: " + al);
            writer.WriteEndObject();
        }

        public override KPI ReadJson(JsonReader reader, Type objectType, KPI existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only the first property decides the case, so extra keys are ignored. An empty object
            // makes First throw.
            var property = JObject.Load(reader).Properties().First();
            switch (property.Name)
            {
                // Passing the serializer to ToObject keeps its converters and settings for the
                // payload.
                case "MAU": return new KPI.MAU(property.Value.ToObject<global::Net.Sylerex.Services.Crawler.MAU>(serializer));
                case "PaymentsAmount": return new KPI.PaymentsAmount(property.Value.ToObject<global::Net.Sylerex.Services.Crawler.PaymentsAmount>(serializer));
                case "PaymentsCount": return new KPI.PaymentsCount(property.Value.ToObject<global::Net.Sylerex.Services.Crawler.PaymentsCount>(serializer));
                // Names are matched case-sensitively, so "mau" throws here.
                default: throw new Exception("Unknown KPI type: " + property.Name);
            }
        }
    }
}
