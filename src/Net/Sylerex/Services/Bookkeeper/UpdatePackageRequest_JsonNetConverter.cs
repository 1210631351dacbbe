/*
 * Writes an UpdatePackageRequest as one JSON object with eleven camel-case properties and reads
 * that shape back into a new request. Plain scalars are written directly; Id, AnchorCurrency and
 * Type go out as their ToString text; the two dictionaries become nested objects keyed by the
 * key's string form; and the two lists become arrays whose elements are handed to the serializer.
 * ReadJson first loads the whole object into a JObject so properties can be found by name in any
 * order, then parses each back through its From helper and passes all eleven to the full
 * constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using IRT.Transport;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class UpdatePackageRequest_JsonNetConverter : JsonNetConverter<UpdatePackageRequest>
    {
        public UpdatePackageRequest_JsonNetConverter()
        {
        }

        override public void WriteJson(JsonWriter writer, UpdatePackageRequest v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);

            writer.WritePropertyName("storeID");
            writer.WriteStartObject();
            // Each Store key becomes a property name through ToString, so reading back needs
            // StoreHelpers.From to accept that same text; a null StoreID throws when the loop
            // starts.
            foreach (KeyValuePair<Store, string> entry in v.StoreID)
            {
                writer.WritePropertyName(entry.Key.ToString());
                writer.WriteValue(entry.Value);
            }
            writer.WriteEndObject();

            writer.WritePropertyName("anchorCost");
            writer.WriteValue(v.AnchorCost);

            writer.WritePropertyName("public");
            writer.WriteValue(v.Public);

            writer.WritePropertyName("id");
            // Id is written in its string form, which ReadJson hands to PackageID.From to rebuild
            // it.
            writer.WriteValue(v.Id.ToString());

            writer.WritePropertyName("meta");
            writer.WriteStartObject();
            // Meta keys are already strings, so ToString returns them as they are; for example
            // Meta {"tier": "gold"} is written as "meta": {"tier": "gold"}.
            foreach (KeyValuePair<String, String> entry in v.Meta)
            {
                writer.WritePropertyName(entry.Key.ToString());
                writer.WriteValue(entry.Value);
            }
            writer.WriteEndObject();

            writer.WritePropertyName("anchorCurrency");
            writer.WriteValue(v.AnchorCurrency.ToString());

            writer.WritePropertyName("deliveries");
            writer.WriteStartArray();
            // Elements go out in list order, each written by the serializer, and an empty list
            // yields []; a null Deliveries throws on Count.
            for (int i=0 ; i<v.Deliveries.Count ; i++)
            {
                serializer.Serialize(writer, v.Deliveries[i]);
            }
            writer.WriteEndArray();

            writer.WritePropertyName("goods");
            writer.WriteStartArray();
            for (int i=0 ; i<v.Goods.Count ; i++)
            {
                serializer.Serialize(writer, v.Goods[i]);
            }
            writer.WriteEndArray();

            writer.WritePropertyName("disabled");
            writer.WriteValue(v.Disabled);

            writer.WritePropertyName("type");
            writer.WriteValue(v.Type.ToString());

            // The properties appear in a fixed order here, but ReadJson does not rely on it
            // because it looks each one up by name.
            writer.WriteEndObject();
        }

        override public UpdatePackageRequest ReadJson(JsonReader reader, Type objectType, UpdatePackageRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Every property is required: when one is absent the indexer returns null, and the
            // cast, loop or Value call on it below throws.
            JObject jsonObj = JObject.Load(reader);
            Dictionary<Store, string> StoreIDValue = new Dictionary<Store, string>();
            foreach (var jproperty in ((JObject)jsonObj["storeID"]).Properties())
            {
                string k_value = (string) ((JToken)jproperty.Value).Value<string>(); // value of jproperty
                // Dictionary.Add throws ArgumentException when two property names resolve to the
                // same Store, instead of keeping the last one.
                StoreIDValue.Add(StoreHelpers.From(jproperty.Name), k_value);
            }
            Dictionary<String, String> MetaValue = new Dictionary<String, String>();
            foreach (var jproperty in ((JObject)jsonObj["meta"]).Properties())
            {
                string k_value = (string) ((JToken)jproperty.Value).Value<string>(); // value of jproperty
                MetaValue.Add(jproperty.Name, k_value);
            }
            List<Delivery> DeliveriesValue = new List<Delivery>();
            foreach (var k in ((JArray)jsonObj["deliveries"]))
            {
                // Each array element gets its own reader, so the serializer sees exactly one
                // Delivery value per call and the list keeps array order.
                Delivery k_value = (Delivery)serializer.Deserialize<Delivery>(k.CreateReader());
                DeliveriesValue.Add(k_value);
            }
            List<ItemUnit> GoodsValue = new List<ItemUnit>();
            foreach (var k in ((JArray)jsonObj["goods"]))
            {
                ItemUnit k_value = (ItemUnit)serializer.Deserialize<ItemUnit>(k.CreateReader());
                GoodsValue.Add(k_value);
            }
            // Arguments follow the constructor's order: name, storeID, anchorCost, public, id,
            // meta, anchorCurrency, deliveries, goods, disabled, type. A text property such as
            // "type" is parsed by its From helper, and a number outside int range cannot be read
            // as anchorCost.
            return new UpdatePackageRequest((string) jsonObj["name"].Value<string>(), StoreIDValue, (int)jsonObj["anchorCost"].Value<int>(), (bool)jsonObj["public"].Value<bool>(), PackageID.From((string)jsonObj["id"].Value<string>()), MetaValue, StoreCurrencyHelpers.From((string)jsonObj["anchorCurrency"].Value<string>()), DeliveriesValue, GoodsValue, (bool)jsonObj["disabled"].Value<bool>(), PackageTypeHelpers.From((string)jsonObj["type"].Value<string>()));
        }
    }
}
