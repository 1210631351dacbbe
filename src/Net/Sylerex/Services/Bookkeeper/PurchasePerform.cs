// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCatchClause
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable SuggestVarOrType_SimpleTypes
// ReSharper disable UnusedAutoPropertyAccessor.Local



using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;



namespace Net.Sylerex.Services.Bookkeeper {
	/// <summary>
	/// Request to perform a purchase: an optional target bucket plus one payment. Its JSON shape is
	/// fixed by PurchasePerform_JsonNetConverter.
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(PurchasePerform_JsonNetConverter))]
	public class PurchasePerform {
		/// <summary>
		/// Leaves TargetBucket and Payment null; Payment must be set before serializing, because
		/// WriteJson reads it unconditionally.
		/// </summary>
		public PurchasePerform() {}
		public PurchasePerform(
			BucketID targetBucket,
			Payment payment) {
			this.TargetBucket = targetBucket;
			this.Payment = payment;
		}
		
    	public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
    	public static readonly string RTTI_CLASSNAME = "PurchasePerform";
    	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PurchasePerform";

    	public string GetPackageName() { return RTTI_PACKAGE; }
    	public string GetClassName() { return RTTI_CLASSNAME; }
    	public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
        /// <summary>
        /// Optional; a null value is simply left out of the JSON.
        /// </summary>
        public BucketID TargetBucket {
	        get;set;
	    }
        		
        public Payment Payment {
	        get;set;
	    }
        		
	}
	
	public class PurchasePerform_JsonNetConverter : JsonNetConverter<PurchasePerform> {
		public override void WriteJson(JsonWriter writer, PurchasePerform v, JsonSerializer serializer) {
			writer.WriteStartObject();
			// TargetBucket is written as its string form only when present, and ReadJson rebuilds
			// it with BucketID.From.
			if (v.TargetBucket != null) {
				writer.WritePropertyName("targetBucket");
				writer.WriteValue(v.TargetBucket.ToString());
			}
			writer.WritePropertyName("payment");
			writer.WriteStartObject();
			// The payment is nested under its full class name, for example {"payment": {"<full
			// class name>": {...}}}, which records the concrete payment type.
			writer.WritePropertyName(v.Payment.GetFullClassName());
			serializer.Serialize(writer, v.Payment);
			writer.WriteEndObject();
			writer.WriteEndObject();
		}

		public override PurchasePerform ReadJson(JsonReader reader, Type objectType, PurchasePerform existingValue, bool hasExistingValue, JsonSerializer serializer) {
			JObject jsonObject = JObject.Load(reader);

			// A missing key and an explicit JSON null both leave TargetBucket null.
			BucketID _targetBucket = null;
			if (jsonObject["targetBucket"] != null && jsonObject["targetBucket"].Type != JTokenType.Null) {
				_targetBucket = BucketID.From(jsonObject["targetBucket"].Value<string>());
			}

			// The whole "payment" object, class-name wrapper included, is handed to Payment
			// deserialization, so its shape must match what WriteJson produced.
			return new PurchasePerform(
				_targetBucket,
				serializer.Deserialize<Payment>(jsonObject["payment"].CreateReader()));
		}
	}
}
