/*
 * Serializes the BookkeeperOperation cases the same way the failure converter does: each value
 * becomes a JSON object with one property named after its case, holding the serialized payload.
 * Reading switches on that first property name to rebuild the matching wrapper. Five cases are
 * handled: InventoryGrant, InventoryDispose, InventoryTrade, InventoryDrop and PurchaseMigrate.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using IRT.Marshaller;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class BookkeeperOperation_JsonNetConverter : JsonNetConverter<BookkeeperOperation>
    {
        public BookkeeperOperation_JsonNetConverter() {}
        /// <summary>
        /// Writes an InventoryTrade, for example, as {"InventoryTrade": &lt;payload JSON&gt;}; a
        /// null operation or any case outside the five reaches the final else and throws after the
        /// object has been opened.
        /// </summary>
        public override void WriteJson(JsonWriter writer, BookkeeperOperation al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            
            // Tags are string literals, so the wire name stays the same if a case type is renamed;
            // a new case needs a branch here and a matching label in ReadJson.
            if (al is BookkeeperOperation.InventoryGrant) {
                writer.WritePropertyName("InventoryGrant");
                var value = (al as BookkeeperOperation.InventoryGrant).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperation.InventoryDispose) {
                writer.WritePropertyName("InventoryDispose");
                var value = (al as BookkeeperOperation.InventoryDispose).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperation.InventoryTrade) {
                writer.WritePropertyName("InventoryTrade");
                var value = (al as BookkeeperOperation.InventoryTrade).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperation.InventoryDrop) {
                writer.WritePropertyName("InventoryDrop");
                var value = (al as BookkeeperOperation.InventoryDrop).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperation.PurchaseMigrate) {
                writer.WritePropertyName("PurchaseMigrate");
                var value = (al as BookkeeperOperation.PurchaseMigrate).Value;
                serializer.Serialize(writer, value);
            } else {
                throw new System.Exception("Unknown BookkeeperOperation type: " + al);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// existingValue is ignored and a new wrapper is built on each call; the input must be a
        /// JSON object, and an empty one makes First throw.
        /// </summary>
        public override BookkeeperOperation ReadJson(JsonReader reader, System.Type objectType, BookkeeperOperation existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // Only the first property counts; any later properties are dropped without error.
            JProperty singleProp = jsonObject.Properties().First();
            switch (singleProp.Name)
            {
                case "InventoryGrant": {
                    // The payload is read from a separate reader over the property value, using
                    // the caller's serializer so that its converters apply.
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.InventoryGrant>(singleProp.Value.CreateReader());
                    return new BookkeeperOperation.InventoryGrant(tval);
                }
                case "InventoryDispose": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.InventoryDispose>(singleProp.Value.CreateReader());
                    return new BookkeeperOperation.InventoryDispose(tval);
                }
                case "InventoryTrade": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.InventoryTrade>(singleProp.Value.CreateReader());
                    return new BookkeeperOperation.InventoryTrade(tval);
                }
                case "InventoryDrop": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.InventoryDrop>(singleProp.Value.CreateReader());
                    return new BookkeeperOperation.InventoryDrop(tval);
                }
                case "PurchaseMigrate": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.PurchaseMigrate>(singleProp.Value.CreateReader());
                    return new BookkeeperOperation.PurchaseMigrate(tval);
                }
                default:
                    // Tags compare case-sensitively, so any other spelling ends here.
                    throw new System.Exception("Unknown BookkeeperOperation type: " + singleProp.Name);
            }
        }
    }
}
