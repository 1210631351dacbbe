/*
 * Turns a NakedPayment into a flat JSON object with five fields, and reads one back. The package
 * and id are written as their ToString text and rebuilt with PackageID.From and PaymentID.From.
 * The amount is an Int32 and the currency a plain string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  NakedPayment_JsonNetConverter
    /// </summary>
    public class NakedPayment_JsonNetConverter : IRT.Marshaller.JsonNetConverter<NakedPayment>
    {

        public NakedPayment_JsonNetConverter() : base()
        {

        }

        public override void WriteJson(JsonWriter writer, NakedPayment v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("package");
            writer.WriteValue(v.Package.ToString());
            writer.WritePropertyName("amount");
            writer.WriteValue(v.Amount);
            writer.WritePropertyName("at");
            // The pattern depends on the DateTime's Kind. A Utc value is formatted with
            // TsuDefault, and a Local or Unspecified value with TszDefault.
            writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("currency");
            writer.WriteValue(v.Currency);
            writer.WriteEndObject();

        }

        public override NakedPayment ReadJson(JsonReader reader, Type objectType, NakedPayment existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);

            // Every key is required. A missing one makes the indexer return null and the Value
            // call throw. "at" is parsed with the single Tsz pattern under the invariant culture,
            // whichever of the two patterns wrote it.
            return new NakedPayment(package: Net.Sylerex.Services.Bookkeeper.PackageID.From(jo["package"].Value<System.String>()), amount: jo["amount"].Value<System.Int32>(), at: System.DateTime.ParseExact(jo["at"].Value<System.String>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture), id: Net.Sylerex.Services.Bookkeeper.PaymentID.From(jo["id"].Value<System.String>()), currency: jo["currency"].Value<System.String>());
        }
    }
}
