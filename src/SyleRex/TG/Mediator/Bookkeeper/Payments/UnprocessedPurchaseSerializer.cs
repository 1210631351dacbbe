/*
 * Reads and writes UnprocessedPurchase and its purchase-and-dispose subtype as JSON. The object
 * carries a Type discriminator, either purchase or purchaseAndDispose, followed by BucketId,
 * PackageId, optional AnalyticsData and, for the subtype, DisposeAll and DisposeItems. ReadJson
 * picks the concrete class from Type before filling the fields, so the writer and the reader must
 * keep the same property names.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Mediator.Analytics;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public class UnprocessedPurchaseSerializer : JsonNetConverter<UnprocessedPurchase>
	{
		private const string PURCHASE = "purchase";
		private const string PURCHASE_AND_DISPOSE = "purchaseAndDispose";

		public override void WriteJson(JsonWriter writer, UnprocessedPurchase value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// This subtype check decides both the Type tag and whether the dispose fields are
			// written.
			var shouldWriteDisposeParamets = value is UnprocessedPurchaseAndDispose;
			writer.WritePropertyName("Type");
			writer.WriteValue(shouldWriteDisposeParamets ? PURCHASE_AND_DISPOSE : PURCHASE);

			writer.WritePropertyName("BucketId");
			writer.WriteValue(value.BucketId);
			
			writer.WritePropertyName("PackageId");
			// The Guid is written as its string form, which ReadJson parses back with new Guid.
			writer.WriteValue(value.PackageId);

			if (value.AnalyticsData != null)
			{
				writer.WritePropertyName("AnalyticsData");
				serializer.Serialize(writer, value.AnalyticsData);
			}

			if (shouldWriteDisposeParamets)
			{
				var disposeValue = (UnprocessedPurchaseAndDispose) value;
				writer.WritePropertyName("DisposeAll");
				writer.WriteValue(disposeValue.DisposeAll);
				
				writer.WritePropertyName("DisposeItems");
				writer.WriteStartArray();
				foreach (var item in disposeValue.DisposeItems)
				{
					serializer.Serialize(writer, item);
				}
				writer.WriteEndArray();
			}

			writer.WriteEndObject();
		}

		public override UnprocessedPurchase ReadJson(JsonReader reader, Type objectType, UnprocessedPurchase existingValue,
			bool hasExistingValue, JsonSerializer serializer)
		{
			// A JSON null yields a null purchase rather than an error.
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			var obj = JToken.Load(reader);

			var type = obj["Type"];

			// A missing Type, or any value other than the two constants, throws a JsonException.
			if (type == null)
			{
				throw new JsonException("Can't find \"type\" value.");
			}

			UnprocessedPurchase value;
			bool readDisposeParamets = false;

			switch ((string) type)
			{
				case PURCHASE_AND_DISPOSE:
					value = new UnprocessedPurchaseAndDispose();
					readDisposeParamets = true;
					break;
				case PURCHASE:
					value = new UnprocessedPurchase();
					break;
				default:
					throw new JsonException($"Can't find \"{type}\" type of UnprocessedPurchase.");
			}

			value.BucketId = obj["BucketId"].Value<string>();
			value.PackageId = new Guid(obj["PackageId"].Value<string>());
			var analyticsData = obj["AnalyticsData"];
			// AnalyticsData is optional. If it is absent or null, it stays unset. If it fails to
			// populate, it is dropped silently and the rest of the purchase still loads.
			if (analyticsData != null && analyticsData.Type != JTokenType.Null)
			{
				var analyticsDataObject = new AnalyticsCustomVariables();
				try
				{
					serializer.Populate(analyticsData.CreateReader(), analyticsDataObject);
					value.AnalyticsData = analyticsDataObject;
				}
				catch
				{}
			}

			if (readDisposeParamets)
			{
				var disposeValue = (UnprocessedPurchaseAndDispose) value;
				disposeValue.DisposeAll = obj["DisposeAll"].Value<bool>();
				var itemsArray = (JArray) obj["DisposeItems"];
				foreach (JToken itemObj in itemsArray)
				{
					// Each dispose item is populated into a fresh ItemUnit and appended to the
					// subtype's DisposeItems list.
					var itemUnit = new ItemUnit();
					serializer.Populate(itemObj.CreateReader(), itemUnit);
					disposeValue.DisposeItems.Add(itemUnit);
				}
			}
			
			return value;
		}
	}
}
