/*
 * Converts a MultiStorePackage to and from a flat JSON object with camelCase keys. Every field is
 * always written, and every key is required on read. Dictionaries become JSON objects whose
 * property names are the keys' text. Store, StoreCurrency and PackageType values are written
 * through ToString and read back through StoreHelpers.From, StoreCurrencyHelpers.From and
 * PackageTypeHelpers.From. Nested StorePackage, Delivery and ItemUnit values are delegated to the
 * serializer, and reading rebuilds each collection fresh before calling the thirteen-argument
 * constructor.
 */
#pragma warning disable 219, 162

namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    using System.Collections.Generic;
    
    using IRT;
    using IRT.Marshaller;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    public class MultiStorePackage_JsonNetConverter : JsonNetConverter<MultiStorePackage>
    {
        public MultiStorePackage_JsonNetConverter() { }
        
        public override void WriteJson(JsonWriter writer, MultiStorePackage v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WritePropertyName("updatedAt");
            // UTC values use TsuDefault and all other Kinds use TszDefault. A default-constructed
            // package holds an Unspecified MinValue here, so it takes TszDefault.
            writer.WriteValue(v.UpdatedAt.ToString(v.UpdatedAt.Kind == System.DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("storeID");
            {
                writer.WriteStartObject();
                // Each Store key becomes a property name through ToString, which StoreHelpers.From
                // must accept on read. A null store id value is written as JSON null.
                foreach (var item in v.StoreID)
                {
                    writer.WritePropertyName(item.Key.ToString());
                    writer.WriteValue(item.Value);
                }
                writer.WriteEndObject();
            }
            writer.WritePropertyName("anchorCost");
            writer.WriteValue(v.AnchorCost);
            writer.WritePropertyName("public");
            writer.WriteValue(v.Public);
            writer.WritePropertyName("stores");
            {
                writer.WriteStartObject();
                // Each nested StorePackage is handed to the serializer under its store's name.
                foreach (var item in v.Stores)
                {
                    writer.WritePropertyName(item.Key.ToString());
                    serializer.Serialize(writer, item.Value);
                }
                writer.WriteEndObject();
            }
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("meta");
            {
                writer.WriteStartObject();
                // Meta keys are already strings, so they appear as property names exactly as
                // stored.
                foreach (var item in v.Meta)
                {
                    writer.WritePropertyName(item.Key.ToString());
                    writer.WriteValue(item.Value);
                }
                writer.WriteEndObject();
            }
            writer.WritePropertyName("anchorCurrency");
            // StoreCurrencyHelpers.From in ReadJson must accept this text for the value to
            // round-trip.
            writer.WriteValue(v.AnchorCurrency.ToString());
            writer.WritePropertyName("deliveries");
            {
                writer.WriteStartArray();
                {
                    foreach (var item in v.Deliveries)
                    {
                        serializer.Serialize(writer, item);
                    }
                }
                writer.WriteEndArray();
            }
            writer.WritePropertyName("goods");
            {
                writer.WriteStartArray();
                {
                    foreach (var item in v.Goods)
                    {
                        serializer.Serialize(writer, item);
                    }
                }
                writer.WriteEndArray();
            }
            writer.WritePropertyName("disabled");
            writer.WriteValue(v.Disabled);
            writer.WritePropertyName("type");
            writer.WriteValue(v.Type.ToString());
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Keys are read by name, so their order in the input does not matter. Nothing here is
        /// optional: a missing key makes the lookup null and the read throw. existingValue is
        /// ignored.
        /// </summary>
        public override MultiStorePackage ReadJson(JsonReader reader, Type objectType, MultiStorePackage existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            var name = jo["name"].Value<String>();
            // updatedAt is parsed only with the Tsz pattern and the invariant culture, so text in
            // another shape throws FormatException.
            var updatedAt = DateTime.ParseExact(jo["updatedAt"].Value<String>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture);
            var storeID = new System.Collections.Generic.Dictionary<Store, String>();
            {
                // The cast requires storeID to be a JSON object. Add throws ArgumentException if
                // two property names resolve to the same Store through StoreHelpers.From.
                foreach (var p in ((JObject)jo["storeID"]).Properties())
                {
                    var p_val = p.Value.Value<String>();
                    storeID.Add(StoreHelpers.From(p.Name), p_val);
                }
            }
            var anchorCost = jo["anchorCost"].Value<Int32>();
            var @public = jo["public"].Value<Boolean>();
            var stores = new System.Collections.Generic.Dictionary<Store, StorePackage>();
            {
                foreach (var p in ((JObject)jo["stores"]).Properties())
                {
                    // Each store's value is deserialized as a StorePackage from its own
                    // sub-reader.
                    var p_val = serializer.Deserialize<StorePackage>(p.Value.CreateReader());
                    stores.Add(StoreHelpers.From(p.Name), p_val);
                }
            }
            var id = PackageID.From(jo["id"].Value<String>());
            var meta = new System.Collections.Generic.Dictionary<String, String>();
            {
                foreach (var p in ((JObject)jo["meta"]).Properties())
                {
                    var p_val = p.Value.Value<String>();
                    // Meta property names are used unchanged as keys, and their values are read as
                    // strings.
                    meta.Add(p.Name, p_val);
                }
            }
            var anchorCurrency = StoreCurrencyHelpers.From(jo["anchorCurrency"].Value<String>());
            var deliveries = new System.Collections.Generic.List<Delivery>();
            {
                // Both arrays keep their JSON element order. A value that is not an array makes
                // the as-cast return null and the loop throw.
                foreach (var item in jo["deliveries"] as JArray)
                {
                    {
                        var item_item = serializer.Deserialize<Delivery>(item.CreateReader());
                        deliveries.Add(item_item);
                    }
                }
            }
            var goods = new System.Collections.Generic.List<ItemUnit>();
            {
                foreach (var item in jo["goods"] as JArray)
                {
                    {
                        var item_item = serializer.Deserialize<ItemUnit>(item.CreateReader());
                        goods.Add(item_item);
                    }
                }
            }
            var disabled = jo["disabled"].Value<Boolean>();
            // type is required like every other key, and PackageTypeHelpers.From turns its text
            // back into a PackageType.
            var type = PackageTypeHelpers.From(jo["type"].Value<String>());
            // The returned package owns all the collections built above.
            return new MultiStorePackage(name, updatedAt, storeID, anchorCost, @public, stores, id, meta, anchorCurrency, deliveries, goods, disabled, type);
        }
    }
}
