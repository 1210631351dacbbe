// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCatchClause
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable SuggestVarOrType_SimpleTypes
// ReSharper disable UnusedAutoPropertyAccessor.Local



using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;



namespace Net.Sylerex.Services.Bookkeeper {
	[Newtonsoft.Json.JsonConverter(typeof(PurchaseMigrate_JsonNetConverter))]
	public class PurchaseMigrate {
		/// <summary>
		/// Starts with an empty list, so a default-built instance serializes as "payments": []
		/// instead of failing in the loop.
		/// </summary>
		public PurchaseMigrate() {
			this.Payments = new List<Payment>();
		}
		/// <summary>
		/// Stores the given list as it is, with no copy and no null check.
		/// </summary>
		public PurchaseMigrate(
			List<Payment> payments) {
			this.Payments = payments;
		}
		
    	public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
    	public static readonly string RTTI_CLASSNAME = "PurchaseMigrate";
    	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PurchaseMigrate";

    	public string GetPackageName() { return RTTI_PACKAGE; }
    	public string GetClassName() { return RTTI_CLASSNAME; }
    	public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		
        public List<Payment> Payments {
	        get;set;
	    }
        		
	}
	
	public class PurchaseMigrate_JsonNetConverter : JsonNetConverter<PurchaseMigrate> {
		public override void WriteJson(JsonWriter writer, PurchaseMigrate v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WritePropertyName("payments");
			writer.WriteStartArray();
			// Each payment is wrapped in an object keyed by its full class name, for example
			// [{"net...SomePayment": {...}}], so the concrete payment type travels with the data.
			foreach (var _element in v.Payments) {
				writer.WriteStartObject();
				writer.WritePropertyName(_element.GetFullClassName());
				serializer.Serialize(writer, _element);
				writer.WriteEndObject();
			}
			writer.WriteEndArray();
			writer.WriteEndObject();
		}

		/// <summary>
		/// Expects "payments" to be a JSON array; the cast to JArray fails if it is anything else.
		/// </summary>
		public override PurchaseMigrate ReadJson(JsonReader reader, Type objectType, PurchaseMigrate existingValue, bool hasExistingValue, JsonSerializer serializer) {
			JObject jsonObject = JObject.Load(reader);

			var _payments = new List<Payment>();
			// Each element, still wrapped in its class-name key, is deserialized as Payment.
			// Round-tripping works only if Payment deserialization accepts that wrapped form.
			foreach (var elem in (JArray)jsonObject["payments"]) {
				var _tmp = serializer.Deserialize<Payment>(elem.CreateReader());
				_payments.Add(_tmp);
			}

			return new PurchaseMigrate(
				_payments);
		}
	}
}
