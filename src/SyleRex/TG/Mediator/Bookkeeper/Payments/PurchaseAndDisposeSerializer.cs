/*
 * A purchase request that also disposes items, either all of them or only the listed ones, plus a
 * write-only Json.NET converter that writes the request in a fixed shape. The converter writes
 * each field by hand, so the callbacks, the store controller and the session never appear in the
 * JSON.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using SyleRex.TG.Mediator.Bookkeeper;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    [JsonConverter(typeof(PurchaseAndDisposeSerializer))]
    public class PurchaseAndDisposeRequest : BasePurchaseRequest
    {
        public List<ItemUnit> DisposeItems;
        public bool DisposeAll;

        public PurchaseAndDisposeRequest(Payment payment, BucketID bucketId, bool disposeAll, List<ItemUnit> disposeItems, Action onSuccess, Action<Exception> onFail) : base(payment, bucketId, onSuccess, onFail)
        {
            DisposeItems = disposeItems;
            DisposeAll = disposeAll;
        }

        public override void Process(Action<PurchaseResponse> onSuccess, Action<Exception> onFail)
        {
            // storeController must have been set through SetValue first; otherwise this throws a
            // NullReferenceException.
            storeController.ProcessPurchaseAndDisposeRequest(Payment, BucketId, DisposeAll, DisposeItems, onSuccess, onFail);
        }
    }
    
    public class PurchaseAndDisposeSerializer : JsonNetConverter<PurchaseAndDisposeRequest>
    {
        /// <summary>
        /// Because CanRead is false, Json.NET does not use this converter when reading this type.
        /// </summary>
        public override bool CanRead => false;

        public override void WriteJson(JsonWriter writer, PurchaseAndDisposeRequest value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // This imitates Json.NET's own type tag: the type's FullName, then a comma, then the
            // assembly's simple name, with no version or public key.
            if (serializer.TypeNameHandling == TypeNameHandling.All)
            {
                writer.WritePropertyName("$type");
                Type t = value.GetType();
                writer.WriteValue(t.FullName + ", " + (t.Assembly.GetName().Name));
            }

            if (value.Payment != null)
            {
                // The payment is wrapped in an object keyed by its full class name, so the
                // concrete payment subtype is recorded next to its data.
                writer.WritePropertyName("Payment");
                writer.WriteStartObject();
                writer.WritePropertyName(value.Payment.GetFullClassName());
                serializer.Serialize(writer, value.Payment);
                writer.WriteEndObject();
            }

            if (value.BucketId != null)
            {
                writer.WritePropertyName("BucketId");
                serializer.Serialize(writer, value.BucketId);
            }

            // The unprocessed flag is written only when it is true and is omitted otherwise.
            if (value.IsNeverProcessed())
            {
                writer.WritePropertyName("unprocessed");
                serializer.Serialize(writer, true);
            }

            // DisposeAll is always written. DisposeItems is skipped only when null, so an empty
            // list is still written as [].
            writer.WritePropertyName("DisposeAll");
            writer.WriteValue(value.DisposeAll);
            
            if (value.DisposeItems != null)
            {
                writer.WritePropertyName("DisposeItems");
                writer.WriteStartArray();
                foreach (var item in value.DisposeItems)
                {
                    serializer.Serialize(writer, item);
                }
                writer.WriteEndArray();
            }
            
            writer.WriteEndObject();
        }
        
        public override PurchaseAndDisposeRequest ReadJson(JsonReader reader, Type objectType, PurchaseAndDisposeRequest existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
			throw new NotSupportedException();
		}
	}
}
