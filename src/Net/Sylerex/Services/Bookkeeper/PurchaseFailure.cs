// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCatchClause
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable SuggestVarOrType_SimpleTypes
// ReSharper disable UnusedAutoPropertyAccessor.Local




using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Marshaller;



namespace Net.Sylerex.Services.Bookkeeper {
	/// <summary>
	/// Closed union of the three ways a purchase can fail. Each case wraps the same-named type from
	/// this namespace and is read and written through PurchaseFailure_JsonNetConverter.
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(PurchaseFailure_JsonNetConverter))]
	public abstract class PurchaseFailure {
		/// <summary>
		/// The private constructor means only the nested case classes can derive, so these three
		/// cases are the only ones.
		/// </summary>
		private PurchaseFailure() {}
		
    	/// <summary>
    	/// Double dispatch: each case calls the visitor overload for its own type.
    	/// </summary>
    	abstract public void Visit(IPurchaseFailureVisitor visitor);
		
		/// <summary>
		/// The Value setter is private, so the wrapped failure is fixed once the case is
		/// constructed.
		/// </summary>
		public sealed class InvalidPaymentFailure : PurchaseFailure {
			public Net.Sylerex.Services.Bookkeeper.InvalidPaymentFailure Value {
				get;
				private set;
			}
			
			public InvalidPaymentFailure(Net.Sylerex.Services.Bookkeeper.InvalidPaymentFailure value) {
				this.Value = value;
			}
			
	    	public override void Visit(IPurchaseFailureVisitor visitor) {
	    		visitor.Visit(this);
	    	}
	    	
    		/// <summary>
    		/// Unwraps the case to its payload; the operator below wraps a payload in a new case.
    		/// </summary>
    		public static explicit operator Net.Sylerex.Services.Bookkeeper.InvalidPaymentFailure(InvalidPaymentFailure m) {
				return m.Value;
			}
			
    		public static explicit operator InvalidPaymentFailure(Net.Sylerex.Services.Bookkeeper.InvalidPaymentFailure m) {
				return new InvalidPaymentFailure(m);
			}
		}
		
		public sealed class UnknownPaymentFailure : PurchaseFailure {
			public Net.Sylerex.Services.Bookkeeper.UnknownPaymentFailure Value {
				get;
				private set;
			}
			
			public UnknownPaymentFailure(Net.Sylerex.Services.Bookkeeper.UnknownPaymentFailure value) {
				this.Value = value;
			}
			
	    	public override void Visit(IPurchaseFailureVisitor visitor) {
	    		visitor.Visit(this);
	    	}
	    	
    		public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownPaymentFailure(UnknownPaymentFailure m) {
				return m.Value;
			}
			
    		public static explicit operator UnknownPaymentFailure(Net.Sylerex.Services.Bookkeeper.UnknownPaymentFailure m) {
				return new UnknownPaymentFailure(m);
			}
		}
		
		public sealed class UnknownPackageFailure : PurchaseFailure {
			public Net.Sylerex.Services.Bookkeeper.UnknownPackageFailure Value {
				get;
				private set;
			}
			
			public UnknownPackageFailure(Net.Sylerex.Services.Bookkeeper.UnknownPackageFailure value) {
				this.Value = value;
			}
			
	    	public override void Visit(IPurchaseFailureVisitor visitor) {
	    		visitor.Visit(this);
	    	}
	    	
    		public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownPackageFailure(UnknownPackageFailure m) {
				return m.Value;
			}
			
    		public static explicit operator UnknownPackageFailure(Net.Sylerex.Services.Bookkeeper.UnknownPackageFailure m) {
				return new UnknownPackageFailure(m);
			}
		}
		
    	/// <summary>
    	/// A visitor must handle all three cases, so adding a case forces every visitor to be
    	/// updated.
    	/// </summary>
    	public interface IPurchaseFailureVisitor {
    		void Visit(InvalidPaymentFailure visitor);
    		void Visit(UnknownPaymentFailure visitor);
    		void Visit(UnknownPackageFailure visitor);
		}
	}
	
	/// <summary>
	/// Encodes a failure as a one-property object keyed by the case name, for example
	/// {"UnknownPackageFailure": {...}}.
	/// </summary>
	public class PurchaseFailure_JsonNetConverter : JsonNetConverter<PurchaseFailure> {
	    public override void WriteJson(JsonWriter writer, PurchaseFailure al, JsonSerializer serializer) {
	    	writer.WriteStartObject();
	    	// The case classes are sealed and unrelated to each other, so at most one of these
	    	// type tests matches and their order does not matter.
	    	if (al is PurchaseFailure.InvalidPaymentFailure) {
	    		writer.WritePropertyName("InvalidPaymentFailure");
	    		var _value = (al as PurchaseFailure.InvalidPaymentFailure).Value;
	    		serializer.Serialize(writer, _value);
	    	} else if (al is PurchaseFailure.UnknownPaymentFailure) {
	    		writer.WritePropertyName("UnknownPaymentFailure");
	    		var _value = (al as PurchaseFailure.UnknownPaymentFailure).Value;
	    		serializer.Serialize(writer, _value);
	    	} else if (al is PurchaseFailure.UnknownPackageFailure) {
	    		writer.WritePropertyName("UnknownPackageFailure");
	    		var _value = (al as PurchaseFailure.UnknownPackageFailure).Value;
	    		serializer.Serialize(writer, _value);
	    	} else {
	    		// Also reached for null, after the opening brace has been written.
	    		throw new Exception("Unknown PurchaseFailure type: " + al);
	    	}
	    	writer.WriteEndObject();
	    }

	    /// <summary>
	    /// The case is chosen by the first property's name alone, and any other properties are
	    /// ignored; an empty object makes First() throw.
	    /// </summary>
	    public override PurchaseFailure ReadJson(JsonReader reader, Type objectType, PurchaseFailure existingValue, bool hasExistingValue, JsonSerializer serializer) {
			JObject jsonObject = JObject.Load(reader);
			var property = jsonObject.Properties().First();
			switch (property.Name) {
	    		case "InvalidPaymentFailure": {
					var _value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.InvalidPaymentFailure>(property.Value.CreateReader());
					return new PurchaseFailure.InvalidPaymentFailure(_value);
				}
	    		case "UnknownPaymentFailure": {
					var _value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownPaymentFailure>(property.Value.CreateReader());
					return new PurchaseFailure.UnknownPaymentFailure(_value);
				}
	    		case "UnknownPackageFailure": {
					var _value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownPackageFailure>(property.Value.CreateReader());
					return new PurchaseFailure.UnknownPackageFailure(_value);
				}
	    		// An unknown key throws instead of producing a case, so both sides must use the
	    		// same three case names.
	    		default: throw new Exception("Unknown PurchaseFailure type: " + property.Name);
			}
	    }
	}
    
}
