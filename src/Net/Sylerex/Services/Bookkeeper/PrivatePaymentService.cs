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
using Net.Sylerex.Services.Shared;



namespace Net.Sylerex.Services.Bookkeeper {
    /// <summary>
    /// Holds the request and reply message types for the getPurchases call of
    /// PrivatePaymentService, together with their JSON converters.
    /// </summary>
    public static class PrivatePaymentService {
		/// <summary>
		/// Request arguments for getPurchases; JSON.NET always reads and writes it through
		/// InGetPurchases_JsonNetConverter.
		/// </summary>
		[Newtonsoft.Json.JsonConverter(typeof(InGetPurchases_JsonNetConverter))]
    	public class InGetPurchases {
    		/// <summary>
    		/// Leaves every property at its default, so Iterator is null until set.
    		/// </summary>
    		public InGetPurchases() {}
    		public InGetPurchases(
    			AppId app,
    			Guid userId,
    			OffsetLimit iterator) {
				this.App = app;
				this.UserId = userId;
				this.Iterator = iterator;
    		}
    		
	    	/// <summary>
	    	/// Names the message for runtime type information; RTTI_FULLCLASSNAME is the package
	    	/// name joined to the class name with a dot.
	    	/// </summary>
	    	public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivatePaymentService";
	    	public static readonly string RTTI_CLASSNAME = "InGetPurchases";
	    	public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivatePaymentService.InGetPurchases";
	
	    	public string GetPackageName() { return RTTI_PACKAGE; }
	    	public string GetClassName() { return RTTI_CLASSNAME; }
	    	public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    		
            public AppId App {
		        get;set;
		    }
    		
            public Guid UserId {
		        get;set;
		    }
    		
            /// <summary>
            /// Optional; a null Iterator is simply left out of the JSON.
            /// </summary>
            public OffsetLimit Iterator {
		        get;set;
		    }
            		
    	}
    	
		public class InGetPurchases_JsonNetConverter : JsonNetConverter<InGetPurchases> {
			/// <summary>
			/// Writes app with AppId.ToString and userId as the Guid's default hyphenated string,
			/// so ReadJson can rebuild both from strings.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InGetPurchases v, JsonSerializer serializer) {
				writer.WriteStartObject();
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WritePropertyName("userId");
				writer.WriteValue(v.UserId.ToString());
				// A null Iterator gets no property at all, not a JSON null; ReadJson treats both
				// the same.
				if (v.Iterator != null) {
					writer.WritePropertyName("iterator");
					serializer.Serialize(writer, v.Iterator);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Iterator becomes null if its key is missing or holds JSON null. App and userId are
			/// read with no presence check.
			/// </summary>
			public override InGetPurchases ReadJson(JsonReader reader, Type objectType, InGetPurchases existingValue, bool hasExistingValue, JsonSerializer serializer) {
				JObject jsonObject = JObject.Load(reader);

				OffsetLimit _iterator = null;
				if (jsonObject["iterator"] != null && jsonObject["iterator"].Type != JTokenType.Null) {
					_iterator = serializer.Deserialize<OffsetLimit>(jsonObject["iterator"].CreateReader());
				}

				// new Guid(string) throws FormatException when userId is not a valid GUID string.
				return new InGetPurchases(
					AppId.From(jsonObject["app"].Value<string>()),
					new Guid(jsonObject["userId"].Value<string>()),
					_iterator);
			}
		}
		/// <summary>
		/// Reply to getPurchases, modelled as a closed union of two cases: UserPurchases on success
		/// or CommonFailure.
		/// </summary>
		[Newtonsoft.Json.JsonConverter(typeof(OutGetPurchases_JsonNetConverter))]
    	public abstract class OutGetPurchases {
    		/// <summary>
    		/// The private constructor lets only the nested case classes derive from this type,
    		/// which keeps the set of cases fixed.
    		/// </summary>
    		private OutGetPurchases() {}
    		
	    	/// <summary>
	    	/// Each case calls the visitor overload for its own type, so callers can branch on the
	    	/// case without type tests.
	    	/// </summary>
	    	abstract public void Visit(IOutGetPurchasesVisitor visitor);
    		
    		public sealed class UserPurchases : OutGetPurchases {
				public Net.Sylerex.Services.Bookkeeper.UserPurchases Value {
					get;
					private set;
				}
    			
    			public UserPurchases(Net.Sylerex.Services.Bookkeeper.UserPurchases value) {
    				this.Value = value;
    			}
    			
		    	public override void Visit(IOutGetPurchasesVisitor visitor) {
		    		visitor.Visit(this);
		    	}
		    	
	    		/// <summary>
	    		/// Unwraps the case to the value it carries; the reverse operator below wraps a
	    		/// value in a new case object.
	    		/// </summary>
	    		public static explicit operator Net.Sylerex.Services.Bookkeeper.UserPurchases(UserPurchases m) {
					return m.Value;
				}
				
	    		public static explicit operator UserPurchases(Net.Sylerex.Services.Bookkeeper.UserPurchases m) {
					return new UserPurchases(m);
				}
    		}
    		
    		public sealed class CommonFailure : OutGetPurchases {
				public Net.Sylerex.Services.Shared.CommonFailure Value {
					get;
					private set;
				}
    			
    			public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
    				this.Value = value;
    			}
    			
		    	public override void Visit(IOutGetPurchasesVisitor visitor) {
		    		visitor.Visit(this);
		    	}
		    	
	    		public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}
				
	    		public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
    		}
    		
	    	public interface IOutGetPurchasesVisitor {
	    		void Visit(UserPurchases visitor);
	    		void Visit(CommonFailure visitor);
			}
		}
		
		/// <summary>
		/// Encodes a case as an object with one property named after the case, for example
		/// {"CommonFailure": {...}} with the payload serialized inside it.
		/// </summary>
		public class OutGetPurchases_JsonNetConverter : JsonNetConverter<OutGetPurchases> {
		    public override void WriteJson(JsonWriter writer, OutGetPurchases al, JsonSerializer serializer) {
		    	writer.WriteStartObject();
		    	if (al is OutGetPurchases.UserPurchases) {
		    		writer.WritePropertyName("UserPurchases");
		    		var _value = (al as OutGetPurchases.UserPurchases).Value;
		    		serializer.Serialize(writer, _value);
		    	} else if (al is OutGetPurchases.CommonFailure) {
		    		writer.WritePropertyName("CommonFailure");
		    		var _value = (al as OutGetPurchases.CommonFailure).Value;
		    		serializer.Serialize(writer, _value);
		    	} else {
		    		// Reached for any value that is neither case, including null. The object has
		    		// already been opened at that point.
		    		throw new Exception("Unknown OutGetPurchases type: " + al);
		    	}
		    	writer.WriteEndObject();
		    }

		    /// <summary>
		    /// Only the first property picks the case, and any further properties are ignored.
		    /// First() throws InvalidOperationException on an empty object.
		    /// </summary>
		    public override OutGetPurchases ReadJson(JsonReader reader, Type objectType, OutGetPurchases existingValue, bool hasExistingValue, JsonSerializer serializer) {
				JObject jsonObject = JObject.Load(reader);
				var property = jsonObject.Properties().First();
				switch (property.Name) {
		    		case "UserPurchases": {
						var _value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UserPurchases>(property.Value.CreateReader());
						return new OutGetPurchases.UserPurchases(_value);
					}
		    		case "CommonFailure": {
						var _value = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(property.Value.CreateReader());
						return new OutGetPurchases.CommonFailure(_value);
					}
		    		// A key that names neither case fails here instead of returning null.
		    		default: throw new Exception("Unknown OutGetPurchases type: " + property.Name);
				}
		    }
		}

	}
}
