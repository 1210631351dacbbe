/*
 * Defines the request ("In") and response ("Out") message types for private coupon operations on
 * mass coupons, coupon templates, issued and user coupon lookups, and targeted issuing, together
 * with the Json.NET converters that give each type a fixed JSON shape. Request classes are mutable
 * property bags whose converters write scalar identifiers as strings and skip optional members
 * that are null. Response types are closed hierarchies: an abstract base with a private
 * constructor, sealed nested cases that each wrap one value, and a visitor interface for
 * dispatching on the case. Their converters encode the case as a single-property object whose key
 * is the case name, and decode by switching on the first property's name. Because a
 * [JsonConverter] attribute is on the type, Json.NET picks the matching converter wherever one of
 * these types is serialized or deserialized.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Bookkeeper
{
	

	// PrivateCouponsService:Net.Sylerex.Services.Bookkeeper

	public static class PrivateCouponsService
	{
		

	
		/// <summary>
		/// Request to register a mass coupon for an app, optionally with a caller-chosen id. The
		/// attribute routes Json.NET through InRegisterMassCoupon_JsonNetConverter, so property
		/// attributes or naming settings on this class have no effect on the wire format.
		/// </summary>
		[JsonConverter(typeof(InRegisterMassCoupon_JsonNetConverter))]
		public class InRegisterMassCoupon
		{
			
			/// <summary>
			/// The dotted package name is lower case and so differs from the C# namespace casing.
			/// RTTI_FULLCLASSNAME is the package name, a dot and RTTI_CLASSNAME.
			/// </summary>
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InRegisterMassCoupon";
			/// <summary>
			/// These are static readonly fields rather than const, so they are read at run time and
			/// not copied into other assemblies when those are compiled.
			/// </summary>
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InRegisterMassCoupon";
			
			/// <summary>
			/// Instance wrappers over the static RTTI strings, so the name can be read from an
			/// object without knowing its static type.
			/// </summary>
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves App, Coupon and Id null; App and Coupon must be set before writing, or
			/// WriteJson throws on them.
			/// </summary>
			public InRegisterMassCoupon() { }
	
			/// <summary>
			/// Used by ReadJson, which passes the parsed values in this order: app, coupon, id. Id
			/// may be null when no id is supplied.
			/// </summary>
			public InRegisterMassCoupon(
					Net.Sylerex.Services.Shared.AppId app,
					             Net.Sylerex.Services.Bookkeeper.MassCouponData coupon,
					 			 Net.Sylerex.Services.Bookkeeper.CouponID id)
			{
				this.App = app;
				this.Coupon = coupon;
				this.Id = id;
			}
	
		    /// <summary>
		    /// Required on the wire: WriteJson calls ToString on it unconditionally.
		    /// </summary>
		    public Net.Sylerex.Services.Shared.AppId App
		    { get; set; }

		    /// <summary>
		    /// Written inside a wrapper object keyed by the coupon's full class name, not as a bare
		    /// object.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.MassCouponData Coupon
		    { get; set; }

		    /// <summary>
		    /// Optional: a null Id leaves the "id" property out of the JSON entirely rather than
		    /// writing JSON null.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.CouponID Id
		    { get; set; }

		}
	
		
		/// <summary>
		/// Hand-written JSON mapping for InRegisterMassCoupon with keys "app", "coupon" and
		/// optional "id".
		/// </summary>
		public class InRegisterMassCoupon_JsonNetConverter : JsonNetConverter<InRegisterMassCoupon>
		{
			/// <summary>
			/// Produces an object shaped like {"app": "&lt;app text&gt;", "coupon": {"&lt;coupon
			/// full class name&gt;": {...}}, "id": "&lt;id text&gt;"}, with "id" only present when
			/// Id is not null.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InRegisterMassCoupon v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("app");
				// AppId is written through ToString, so the reader must be able to turn that same
				// text back into an AppId with AppId.From.
				writer.WriteValue(v.App.ToString());
				// The coupon is nested one level deeper: an inner object whose single key is the
				// name returned by the coupon's GetFullClassName, holding the serializer's output
				// for the coupon itself.
				writer.WritePropertyName("coupon");
					writer.WriteStartObject();
					// Calling GetFullClassName on a null Coupon throws NullReferenceException
					// before anything is written for the coupon.
					writer.WritePropertyName(v.Coupon.GetFullClassName());
					// Delegates to the serializer, so the coupon's own converter or contract
					// decides the inner shape.
					serializer.Serialize(writer, v.Coupon);
					writer.WriteEndObject();
				// Only the presence test guards the id; a non-null Id whose text is empty is still
				// written.
				if(v.Id != null) {
					writer.WritePropertyName("id");
					writer.WriteValue(v.Id.ToString());
				}
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// Loads the whole object into a JObject first so properties can be read by name
			/// regardless of their order in the input.
			/// </summary>
			public override InRegisterMassCoupon ReadJson(JsonReader reader, Type objectType, InRegisterMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				// Consumes the full object from the reader; the reader ends positioned after it,
				// as Json.NET expects of a converter.
				JObject jObject = JObject.Load(reader);
				
	             // Stays null when "id" is absent or JSON null, matching the writer, which omits
	             // the key for a null Id.
	             Net.Sylerex.Services.Bookkeeper.CouponID tmp0 = null;
	            // The two-part test accepts both shapes of "no id": a missing key gives a null
	            // token, and an explicit null gives a token of type Null.
	            if(jObject["id"] != null && jObject["id"].Type != JTokenType.Null) {
					// Only string content is expected here; the id text is handed to CouponID.From
					// as is.
					tmp0 = Net.Sylerex.Services.Bookkeeper.CouponID.From(jObject["id"].Value<string>());
				} 

				// "app" and "coupon" are read with no presence check, so they are required. The
				// entire "coupon" token, including the class-name wrapper the writer added, is
				// passed to the serializer as MassCouponData.
				return new InRegisterMassCoupon(
				Net.Sylerex.Services.Shared.AppId.From(jObject["app"].Value<string>()),
	             serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MassCouponData>(jObject["coupon"].CreateReader()),
	 			tmp0);			}
		}

		/// <summary>
		/// Result of registering a mass coupon: exactly one of a new CouponID, a CommonFailure or
		/// an UnknownItemsFailure.
		/// </summary>
		[JsonConverter(typeof(OutRegisterMassCoupon_JsonNetConverter))]
		public abstract class OutRegisterMassCoupon
		{
			/// <summary>
			/// A private constructor means only the nested classes can derive from this base, so
			/// the three cases below are the complete set and visitors can rely on it.
			/// </summary>
			private OutRegisterMassCoupon() { }

			/// <summary>
			/// Double dispatch: each case overrides this to call the visitor overload for its own
			/// type, replacing type tests in caller code.
			/// </summary>
			public abstract void Visit(IOutRegisterMassCouponVisitor visitor);


			/// <summary>
			/// Implementers must handle every case; adding a case here forces every visitor to be
			/// updated at compile time.
			/// </summary>
			public interface IOutRegisterMassCouponVisitor
			{
				/// <summary>
				/// The parameter is named visitor but holds the visited case, not the visitor.
				/// </summary>
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutRegisterMassCoupon.CouponID visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutRegisterMassCoupon.CommonFailure visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutRegisterMassCoupon.UnknownItemsFailure visitor);
			}

			/// <summary>
			/// Success case carrying the registered coupon's id. It shares its simple name with the
			/// Net.Sylerex.Services.Bookkeeper.CouponID type it wraps, which is why that type is
			/// always written fully qualified here.
			/// </summary>
			public sealed class CouponID : OutRegisterMassCoupon
			{
			
				/// <summary>
				/// Accepts null; a null value would later be serialized as whatever the serializer
				/// writes for a null CouponID.
				/// </summary>
				public CouponID(Net.Sylerex.Services.Bookkeeper.CouponID value)
				{
					this.Value = value;
				}

				/// <summary>
				/// The setter is private, so the wrapped value is fixed after construction.
				/// </summary>
				public Net.Sylerex.Services.Bookkeeper.CouponID Value { get; private set; }

				/// <summary>
				/// Inside this sealed class the static type of this selects the CouponID overload
				/// of the visitor at compile time.
				/// </summary>
				public override void Visit(IOutRegisterMassCouponVisitor visitor)
				{
					visitor.Visit(this);
				}

				/// <summary>
				/// Unwraps the case. Casting a null case throws NullReferenceException because
				/// m.Value is read without a check.
				/// </summary>
				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.CouponID(CouponID m) {
					return m.Value;
				}

				/// <summary>
				/// Wraps a plain CouponID into this case; a null argument produces a case holding
				/// null rather than a null case.
				/// </summary>
				public static explicit operator
				CouponID(Net.Sylerex.Services.Bookkeeper.CouponID m) {
					return new CouponID(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure type; same wrap, unwrap and visit
			/// pattern as the success case.
			/// </summary>
			public sealed class CommonFailure : OutRegisterMassCoupon
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutRegisterMassCouponVisitor visitor)
				{
					visitor.Visit(this);
				}

				/// <summary>
				/// Unwraps to the shared failure value; throws NullReferenceException on a null
				/// case.
				/// </summary>
				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}
		
			/// <summary>
			/// Failure case carrying an UnknownItemsFailure, a Bookkeeper type distinct from the
			/// shared CommonFailure.
			/// </summary>
			public sealed class UnknownItemsFailure : OutRegisterMassCoupon
			{
			
				public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

				public override void Visit(IOutRegisterMassCouponVisitor visitor)
				{
					visitor.Visit(this);
				}

				/// <summary>
				/// Explicit in both directions, so switching between the wrapped value and the case
				/// is always visible at the call site.
				/// </summary>
				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) {
					return m.Value;
				}

				public static explicit operator
				UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) {
					return new UnknownItemsFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Encodes the response as a one-key object whose key names the case, such as
		/// {"CommonFailure": {...}}, and decodes it by that key.
		/// </summary>
		public class OutRegisterMassCoupon_JsonNetConverter : JsonNetConverter<OutRegisterMassCoupon>
		{
			/// <summary>
			/// Tests the runtime type against each case in turn; the first match writes its key and
			/// the serializer's output for the wrapped value.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutRegisterMassCoupon al, JsonSerializer serializer)
			{
				// The outer object is opened before the case is known, so the throw for an unknown
				// type leaves the writer with an unclosed object.
				writer.WriteStartObject();

				// The key strings written here must stay identical to the case labels in ReadJson,
				// or written values will not read back.
				if(al is OutRegisterMassCoupon.CouponID) {
					writer.WritePropertyName("CouponID");
					var value = (al as OutRegisterMassCoupon.CouponID).Value;
					// The wrapped CouponID is handed to the serializer, so its own converter or
					// contract decides whether it becomes a string or an object.
					serializer.Serialize(writer, value);
				}

				else if(al is OutRegisterMassCoupon.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutRegisterMassCoupon.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutRegisterMassCoupon.UnknownItemsFailure) {
					writer.WritePropertyName("UnknownItemsFailure");
					var value = (al as OutRegisterMassCoupon.UnknownItemsFailure).Value;
					// Same pattern for UnknownItemsFailure; the three branches are exclusive
					// because the cases are sealed siblings.
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutRegisterMassCoupon type: " + al);

				// Reached only when one branch matched, since the final else throws.
				writer.WriteEndObject();
			}

			/// <summary>
			/// Reads only the first property of the object; any further properties are ignored.
			/// </summary>
			public override OutRegisterMassCoupon ReadJson(JsonReader reader, Type objectType, OutRegisterMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				// Buffering into a JObject lets the case key be examined before the value is
				// deserialized.
				JObject jObject = JObject.Load(reader);
				// Enumerable.First throws InvalidOperationException on an empty object, so {} is
				// rejected before the switch is reached.
				var firstProperty = jObject.Properties().First();

				// Matching is case-sensitive and exact: "couponid" falls through to the default
				// branch.
				switch(firstProperty.Name) {
					case "CouponID":
						// CreateReader gives a fresh reader over just the property value, so the
						// nested deserialization cannot run past it into sibling properties.
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponID>(firstProperty.Value.CreateReader());
						return new OutRegisterMassCoupon.CouponID(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutRegisterMassCoupon.CommonFailure(t1);

					case "UnknownItemsFailure":
						var t2 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(firstProperty.Value.CreateReader());
						return new OutRegisterMassCoupon.UnknownItemsFailure(t2);

					// Any key other than the three case names raises an exception that includes
					// the key, for example "Unknown OutRegisterMassCoupon type: Foo".
					default: throw new System.Exception("Unknown OutRegisterMassCoupon type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to update an existing mass coupon; it carries a whole MassCoupon rather than
		/// separate id and data fields.
		/// </summary>
		[JsonConverter(typeof(InUpdateMassCoupon_JsonNetConverter))]
		public class InUpdateMassCoupon
		{
			
			/// <summary>
			/// Same RTTI naming scheme as the other request types, with this class's own name.
			/// </summary>
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InUpdateMassCoupon";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InUpdateMassCoupon";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves Coupon null; writing then serializes a null coupon value.
			/// </summary>
			public InUpdateMassCoupon() { }
	
			/// <summary>
			/// Used by ReadJson with the deserialized coupon.
			/// </summary>
			public InUpdateMassCoupon(
					Net.Sylerex.Services.Bookkeeper.MassCoupon coupon)
			{
				this.Coupon = coupon;
			}
	
		    /// <summary>
		    /// Unlike the register requests, the coupon here is written directly, not wrapped in a
		    /// class-name key.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.MassCoupon Coupon
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InUpdateMassCoupon with the single key "coupon".
		/// </summary>
		public class InUpdateMassCoupon_JsonNetConverter : JsonNetConverter<InUpdateMassCoupon>
		{
			/// <summary>
			/// Produces {"coupon": {...}}, delegating the coupon's shape to the serializer.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InUpdateMassCoupon v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("coupon");
				// No null check: a null Coupon is passed straight to the serializer.
				serializer.Serialize(writer, v.Coupon);
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// The "coupon" key is required; a missing key gives a null token, and calling
			/// CreateReader on it throws NullReferenceException.
			/// </summary>
			public override InUpdateMassCoupon ReadJson(JsonReader reader, Type objectType, InUpdateMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
				return new InUpdateMassCoupon(
	             serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MassCoupon>(jObject["coupon"].CreateReader()));			}
		}

		/// <summary>
		/// Result of updating a mass coupon: CommonSuccess, CommonFailure or UnknownItemsFailure.
		/// </summary>
		[JsonConverter(typeof(OutUpdateMassCoupon_JsonNetConverter))]
		public abstract class OutUpdateMassCoupon
		{
			/// <summary>
			/// Private constructor closes the hierarchy to the three nested cases.
			/// </summary>
			private OutUpdateMassCoupon() { }

			public abstract void Visit(IOutUpdateMassCouponVisitor visitor);


			/// <summary>
			/// Visitor with one overload per case; adding a case requires a new overload here and a
			/// new branch in both converter methods.
			/// </summary>
			public interface IOutUpdateMassCouponVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUpdateMassCoupon.CommonSuccess visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUpdateMassCoupon.CommonFailure visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUpdateMassCoupon.UnknownItemsFailure visitor);
			}

			/// <summary>
			/// Success case wrapping the shared CommonSuccess value.
			/// </summary>
			public sealed class CommonSuccess : OutUpdateMassCoupon
			{
			
				public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

				public override void Visit(IOutUpdateMassCouponVisitor visitor)
				{
					visitor.Visit(this);
				}

				/// <summary>
				/// Unwrapping cast; reading Value on a null case throws NullReferenceException.
				/// </summary>
				public static explicit operator
						Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) {
					return m.Value;
				}

				/// <summary>
				/// Wrapping cast; it always allocates a new case object.
				/// </summary>
				public static explicit operator
				CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) {
					return new CommonSuccess(m);
				}
			}
		
			/// <summary>
			/// Nested failure case; its name matches the shared CommonFailure it wraps, so the
			/// wrapped type is fully qualified.
			/// </summary>
			public sealed class CommonFailure : OutUpdateMassCoupon
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutUpdateMassCouponVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}
		
			/// <summary>
			/// Failure case for updates that refer to unknown items.
			/// </summary>
			public sealed class UnknownItemsFailure : OutUpdateMassCoupon
			{
			
				public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

				public override void Visit(IOutUpdateMassCouponVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) {
					return m.Value;
				}

				public static explicit operator
				UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) {
					return new UnknownItemsFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutUpdateMassCoupon, such as {"CommonSuccess": {...}}.
		/// </summary>
		public class OutUpdateMassCoupon_JsonNetConverter : JsonNetConverter<OutUpdateMassCoupon>
		{
			/// <summary>
			/// Writes the case name as the only key, then the wrapped value under it.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutUpdateMassCoupon al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				// Uses is followed by as; both see the same runtime type, so the cast after a
				// successful test is never null.
				if(al is OutUpdateMassCoupon.CommonSuccess) {
					writer.WritePropertyName("CommonSuccess");
					var value = (al as OutUpdateMassCoupon.CommonSuccess).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutUpdateMassCoupon.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutUpdateMassCoupon.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutUpdateMassCoupon.UnknownItemsFailure) {
					writer.WritePropertyName("UnknownItemsFailure");
					var value = (al as OutUpdateMassCoupon.UnknownItemsFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutUpdateMassCoupon type: " + al);

				// Closes the object opened at the start, after exactly one property has been
				// written.
				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes by the first property's name; keys are compared exactly.
			/// </summary>
			public override OutUpdateMassCoupon ReadJson(JsonReader reader, Type objectType, OutUpdateMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object makes First throw before any case is chosen.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CommonSuccess":
						// The CommonSuccess value is deserialized from a reader scoped to the
						// property value only.
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
						return new OutUpdateMassCoupon.CommonSuccess(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutUpdateMassCoupon.CommonFailure(t1);

					case "UnknownItemsFailure":
						var t2 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(firstProperty.Value.CreateReader());
						return new OutUpdateMassCoupon.UnknownItemsFailure(t2);

					// Unrecognised keys end in an exception carrying the key name.
					default: throw new System.Exception("Unknown OutUpdateMassCoupon type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to unregister a mass coupon by id alone.
		/// </summary>
		[JsonConverter(typeof(InUnregisterMassCoupon_JsonNetConverter))]
		public class InUnregisterMassCoupon
		{
			
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InUnregisterMassCoupon";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InUnregisterMassCoupon";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves Id null; WriteJson would then throw when calling ToString on it.
			/// </summary>
			public InUnregisterMassCoupon() { }
	
			/// <summary>
			/// Used by ReadJson with the id rebuilt from its string form.
			/// </summary>
			public InUnregisterMassCoupon(
					Net.Sylerex.Services.Bookkeeper.CouponID id)
			{
				this.Id = id;
			}
	
		    /// <summary>
		    /// Required: written unconditionally as text.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.CouponID Id
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InUnregisterMassCoupon with the single key "id".
		/// </summary>
		public class InUnregisterMassCoupon_JsonNetConverter : JsonNetConverter<InUnregisterMassCoupon>
		{
			/// <summary>
			/// Produces {"id": "&lt;id text&gt;"}; the id goes through ToString, so CouponID.From
			/// on the reading side must accept that text.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InUnregisterMassCoupon v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("id");
				// A null Id throws NullReferenceException here, after the object has already been
				// opened.
				writer.WriteValue(v.Id.ToString());
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// "id" is required: there is no presence check before Value&lt;string&gt;() is called
			/// on the token.
			/// </summary>
			public override InUnregisterMassCoupon ReadJson(JsonReader reader, Type objectType, InUnregisterMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
				// The string is converted back with CouponID.From, the inverse of the ToString
				// used when writing.
				return new InUnregisterMassCoupon(
				Net.Sylerex.Services.Bookkeeper.CouponID.From(jObject["id"].Value<string>()));			}
		}

		/// <summary>
		/// Result of unregistering a mass coupon: only CommonSuccess or CommonFailure; there is no
		/// UnknownItemsFailure case for this operation.
		/// </summary>
		[JsonConverter(typeof(OutUnregisterMassCoupon_JsonNetConverter))]
		public abstract class OutUnregisterMassCoupon
		{
			/// <summary>
			/// Private constructor closes the hierarchy to the two cases below.
			/// </summary>
			private OutUnregisterMassCoupon() { }

			public abstract void Visit(IOutUnregisterMassCouponVisitor visitor);


			/// <summary>
			/// Two overloads only, so visitors of this result cannot be handed an unknown-items
			/// failure.
			/// </summary>
			public interface IOutUnregisterMassCouponVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUnregisterMassCoupon.CommonSuccess visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUnregisterMassCoupon.CommonFailure visitor);
			}

			/// <summary>
			/// Success case wrapping the shared CommonSuccess.
			/// </summary>
			public sealed class CommonSuccess : OutUnregisterMassCoupon
			{
			
				public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

				public override void Visit(IOutUnregisterMassCouponVisitor visitor)
				{
					visitor.Visit(this);
				}

				/// <summary>
				/// Unwraps the shared success value; a null case throws.
				/// </summary>
				public static explicit operator
						Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) {
					return m.Value;
				}

				public static explicit operator
				CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) {
					return new CommonSuccess(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutUnregisterMassCoupon
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutUnregisterMassCouponVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				/// <summary>
				/// Wraps a CommonFailure; null input yields a case that holds null.
				/// </summary>
				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutUnregisterMassCoupon with keys "CommonSuccess" and
		/// "CommonFailure".
		/// </summary>
		public class OutUnregisterMassCoupon_JsonNetConverter : JsonNetConverter<OutUnregisterMassCoupon>
		{
			/// <summary>
			/// Writes a one-property object; only the two case types are accepted and anything else
			/// throws.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutUnregisterMassCoupon al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				// Branches follow the same order as the visitor overloads; since the cases are
				// sealed siblings, order does not change the result.
				if(al is OutUnregisterMassCoupon.CommonSuccess) {
					writer.WritePropertyName("CommonSuccess");
					var value = (al as OutUnregisterMassCoupon.CommonSuccess).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutUnregisterMassCoupon.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutUnregisterMassCoupon.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutUnregisterMassCoupon type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Reads the first property and switches on its name; later properties are ignored.
			/// </summary>
			public override OutUnregisterMassCoupon ReadJson(JsonReader reader, Type objectType, OutUnregisterMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object throws from First.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CommonSuccess":
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
						return new OutUnregisterMassCoupon.CommonSuccess(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutUnregisterMassCoupon.CommonFailure(t1);

					// A key such as "UnknownItemsFailure", valid for other results, is rejected
					// here because this result has no such case.
					default: throw new System.Exception("Unknown OutUnregisterMassCoupon type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to register a coupon template for an app, optionally with a caller-chosen
		/// template id; the template data travels in a property named Coupon.
		/// </summary>
		[JsonConverter(typeof(InRegisterCouponTemplate_JsonNetConverter))]
		public class InRegisterCouponTemplate
		{
			
			/// <summary>
			/// Same RTTI scheme; the full name joins the package and class name with a dot.
			/// </summary>
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InRegisterCouponTemplate";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InRegisterCouponTemplate";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves App, Coupon and Id null; App and Coupon must be set before writing.
			/// </summary>
			public InRegisterCouponTemplate() { }
	
			/// <summary>
			/// Used by ReadJson, which passes app, template data and optional id in that order.
			/// </summary>
			public InRegisterCouponTemplate(
					Net.Sylerex.Services.Shared.AppId app,
					             Net.Sylerex.Services.Bookkeeper.CouponTemplateData coupon,
					 			 Net.Sylerex.Services.Bookkeeper.CouponTemplateID id)
			{
				this.App = app;
				this.Coupon = coupon;
				this.Id = id;
			}
	
		    /// <summary>
		    /// Required: written unconditionally via ToString.
		    /// </summary>
		    public Net.Sylerex.Services.Shared.AppId App
		    { get; set; }

		    /// <summary>
		    /// Holds CouponTemplateData even though the property and JSON key are named coupon.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.CouponTemplateData Coupon
		    { get; set; }

		    /// <summary>
		    /// Optional: omitted from the JSON when null.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.CouponTemplateID Id
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InRegisterCouponTemplate with keys "app", "coupon" and optional "id".
		/// </summary>
		public class InRegisterCouponTemplate_JsonNetConverter : JsonNetConverter<InRegisterCouponTemplate>
		{
			/// <summary>
			/// Same layout as the mass coupon register request: the template data is wrapped in an
			/// object keyed by its full class name.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InRegisterCouponTemplate v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WritePropertyName("coupon");
					// Opens the wrapper object whose single key is the template data's full class
					// name.
					writer.WriteStartObject();
					// A null Coupon throws NullReferenceException here, after "app" has been
					// written.
					writer.WritePropertyName(v.Coupon.GetFullClassName());
					serializer.Serialize(writer, v.Coupon);
					writer.WriteEndObject();
				// The id is written only when present, giving the server the choice of id when it
				// is left out.
				if(v.Id != null) {
					writer.WritePropertyName("id");
					writer.WriteValue(v.Id.ToString());
				}
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// Rebuilds the request from a buffered JObject so key order in the input does not
			/// matter.
			/// </summary>
			public override InRegisterCouponTemplate ReadJson(JsonReader reader, Type objectType, InRegisterCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
	             // Null unless a non-null "id" value is present.
	             Net.Sylerex.Services.Bookkeeper.CouponTemplateID tmp0 = null;
	            // Treats a missing key and an explicit JSON null the same way.
	            if(jObject["id"] != null && jObject["id"].Type != JTokenType.Null) {
					tmp0 = Net.Sylerex.Services.Bookkeeper.CouponTemplateID.From(jObject["id"].Value<string>());
				} 

				// "app" and "coupon" are required. The whole "coupon" token, wrapper included, is
				// handed to the serializer as CouponTemplateData.
				return new InRegisterCouponTemplate(
				Net.Sylerex.Services.Shared.AppId.From(jObject["app"].Value<string>()),
	             serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponTemplateData>(jObject["coupon"].CreateReader()),
	 			tmp0);			}
		}

		/// <summary>
		/// Result of registering a coupon template: the new CouponTemplateID, a CommonFailure or an
		/// UnknownItemsFailure.
		/// </summary>
		[JsonConverter(typeof(OutRegisterCouponTemplate_JsonNetConverter))]
		public abstract class OutRegisterCouponTemplate
		{
			/// <summary>
			/// Private constructor restricts derivation to the three nested cases.
			/// </summary>
			private OutRegisterCouponTemplate() { }

			public abstract void Visit(IOutRegisterCouponTemplateVisitor visitor);


			/// <summary>
			/// Visitor contract listing the three cases.
			/// </summary>
			public interface IOutRegisterCouponTemplateVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutRegisterCouponTemplate.CouponTemplateID visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutRegisterCouponTemplate.CommonFailure visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutRegisterCouponTemplate.UnknownItemsFailure visitor);
			}

			/// <summary>
			/// Success case carrying the id of the registered template; its name repeats that of
			/// the Bookkeeper type it wraps.
			/// </summary>
			public sealed class CouponTemplateID : OutRegisterCouponTemplate
			{
			
				public CouponTemplateID(Net.Sylerex.Services.Bookkeeper.CouponTemplateID value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.CouponTemplateID Value { get; private set; }

				public override void Visit(IOutRegisterCouponTemplateVisitor visitor)
				{
					visitor.Visit(this);
				}

				/// <summary>
				/// Unwraps the template id; a null case throws NullReferenceException.
				/// </summary>
				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.CouponTemplateID(CouponTemplateID m) {
					return m.Value;
				}

				/// <summary>
				/// Wraps a template id into the success case.
				/// </summary>
				public static explicit operator
				CouponTemplateID(Net.Sylerex.Services.Bookkeeper.CouponTemplateID m) {
					return new CouponTemplateID(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutRegisterCouponTemplate
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutRegisterCouponTemplateVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}
		
			/// <summary>
			/// Failure case for registrations that refer to unknown items.
			/// </summary>
			public sealed class UnknownItemsFailure : OutRegisterCouponTemplate
			{
			
				public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

				public override void Visit(IOutRegisterCouponTemplateVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) {
					return m.Value;
				}

				public static explicit operator
				UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) {
					return new UnknownItemsFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutRegisterCouponTemplate, such as {"CouponTemplateID":
		/// ...}.
		/// </summary>
		public class OutRegisterCouponTemplate_JsonNetConverter : JsonNetConverter<OutRegisterCouponTemplate>
		{
			/// <summary>
			/// The key written for each case must match its case label in ReadJson below.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutRegisterCouponTemplate al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if(al is OutRegisterCouponTemplate.CouponTemplateID) {
					writer.WritePropertyName("CouponTemplateID");
					var value = (al as OutRegisterCouponTemplate.CouponTemplateID).Value;
					// The template id is serialized through the serializer here, while request
					// converters write ids as ToString text; the two forms agree only if
					// CouponTemplateID's own serialization produces that text.
					serializer.Serialize(writer, value);
				}

				else if(al is OutRegisterCouponTemplate.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutRegisterCouponTemplate.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutRegisterCouponTemplate.UnknownItemsFailure) {
					writer.WritePropertyName("UnknownItemsFailure");
					var value = (al as OutRegisterCouponTemplate.UnknownItemsFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutRegisterCouponTemplate type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes from the first property only.
			/// </summary>
			public override OutRegisterCouponTemplate ReadJson(JsonReader reader, Type objectType, OutRegisterCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// First throws InvalidOperationException when the object has no properties.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CouponTemplateID":
						// The wrapped id is deserialized from a reader scoped to the property
						// value.
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponTemplateID>(firstProperty.Value.CreateReader());
						return new OutRegisterCouponTemplate.CouponTemplateID(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutRegisterCouponTemplate.CommonFailure(t1);

					case "UnknownItemsFailure":
						var t2 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(firstProperty.Value.CreateReader());
						return new OutRegisterCouponTemplate.UnknownItemsFailure(t2);

					// Any other key throws with the key included in the message.
					default: throw new System.Exception("Unknown OutRegisterCouponTemplate type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to update an existing coupon template, carrying a whole CouponTemplate.
		/// </summary>
		[JsonConverter(typeof(InUpdateCouponTemplate_JsonNetConverter))]
		public class InUpdateCouponTemplate
		{
			
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InUpdateCouponTemplate";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InUpdateCouponTemplate";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves Coupon null; a null coupon is then serialized as a null value.
			/// </summary>
			public InUpdateCouponTemplate() { }
	
			/// <summary>
			/// Used by ReadJson with the deserialized template.
			/// </summary>
			public InUpdateCouponTemplate(
					Net.Sylerex.Services.Bookkeeper.CouponTemplate coupon)
			{
				this.Coupon = coupon;
			}
	
		    /// <summary>
		    /// Written directly under "coupon" with no class-name wrapper, unlike the register
		    /// request.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.CouponTemplate Coupon
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InUpdateCouponTemplate with the single key "coupon".
		/// </summary>
		public class InUpdateCouponTemplate_JsonNetConverter : JsonNetConverter<InUpdateCouponTemplate>
		{
			/// <summary>
			/// Produces {"coupon": {...}}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InUpdateCouponTemplate v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("coupon");
				serializer.Serialize(writer, v.Coupon);
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// "coupon" is required; a missing key leaves a null token, and CreateReader on it
			/// throws NullReferenceException.
			/// </summary>
			public override InUpdateCouponTemplate ReadJson(JsonReader reader, Type objectType, InUpdateCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
				return new InUpdateCouponTemplate(
	             serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponTemplate>(jObject["coupon"].CreateReader()));			}
		}

		/// <summary>
		/// Result of updating a coupon template: CommonSuccess, CommonFailure or
		/// UnknownItemsFailure.
		/// </summary>
		[JsonConverter(typeof(OutUpdateCouponTemplate_JsonNetConverter))]
		public abstract class OutUpdateCouponTemplate
		{
			/// <summary>
			/// Private constructor closes the hierarchy.
			/// </summary>
			private OutUpdateCouponTemplate() { }

			public abstract void Visit(IOutUpdateCouponTemplateVisitor visitor);


			/// <summary>
			/// One overload per case.
			/// </summary>
			public interface IOutUpdateCouponTemplateVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUpdateCouponTemplate.CommonSuccess visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUpdateCouponTemplate.CommonFailure visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUpdateCouponTemplate.UnknownItemsFailure visitor);
			}

			/// <summary>
			/// Success case wrapping the shared CommonSuccess.
			/// </summary>
			public sealed class CommonSuccess : OutUpdateCouponTemplate
			{
			
				public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

				public override void Visit(IOutUpdateCouponTemplateVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) {
					return m.Value;
				}

				public static explicit operator
				CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) {
					return new CommonSuccess(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutUpdateCouponTemplate
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutUpdateCouponTemplateVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}
		
			/// <summary>
			/// Failure case for updates naming unknown items.
			/// </summary>
			public sealed class UnknownItemsFailure : OutUpdateCouponTemplate
			{
			
				public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

				public override void Visit(IOutUpdateCouponTemplateVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) {
					return m.Value;
				}

				public static explicit operator
				UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) {
					return new UnknownItemsFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutUpdateCouponTemplate.
		/// </summary>
		public class OutUpdateCouponTemplate_JsonNetConverter : JsonNetConverter<OutUpdateCouponTemplate>
		{
			/// <summary>
			/// Writes exactly one property named after the case.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutUpdateCouponTemplate al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if(al is OutUpdateCouponTemplate.CommonSuccess) {
					writer.WritePropertyName("CommonSuccess");
					var value = (al as OutUpdateCouponTemplate.CommonSuccess).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutUpdateCouponTemplate.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutUpdateCouponTemplate.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutUpdateCouponTemplate.UnknownItemsFailure) {
					writer.WritePropertyName("UnknownItemsFailure");
					var value = (al as OutUpdateCouponTemplate.UnknownItemsFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutUpdateCouponTemplate type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes by the first property's name.
			/// </summary>
			public override OutUpdateCouponTemplate ReadJson(JsonReader reader, Type objectType, OutUpdateCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object throws from First.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CommonSuccess":
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
						return new OutUpdateCouponTemplate.CommonSuccess(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutUpdateCouponTemplate.CommonFailure(t1);

					case "UnknownItemsFailure":
						var t2 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(firstProperty.Value.CreateReader());
						return new OutUpdateCouponTemplate.UnknownItemsFailure(t2);

					// Unrecognised key: throws with the key in the message.
					default: throw new System.Exception("Unknown OutUpdateCouponTemplate type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to unregister a coupon template by id alone.
		/// </summary>
		[JsonConverter(typeof(InUnregisterCouponTemplate_JsonNetConverter))]
		public class InUnregisterCouponTemplate
		{
			
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InUnregisterCouponTemplate";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InUnregisterCouponTemplate";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves Id null; writing would then throw on Id.ToString.
			/// </summary>
			public InUnregisterCouponTemplate() { }
	
			/// <summary>
			/// Used by ReadJson with the id rebuilt from text.
			/// </summary>
			public InUnregisterCouponTemplate(
					Net.Sylerex.Services.Bookkeeper.CouponTemplateID id)
			{
				this.Id = id;
			}
	
		    /// <summary>
		    /// Required: written unconditionally.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.CouponTemplateID Id
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InUnregisterCouponTemplate with the single key "id".
		/// </summary>
		public class InUnregisterCouponTemplate_JsonNetConverter : JsonNetConverter<InUnregisterCouponTemplate>
		{
			/// <summary>
			/// Produces {"id": "&lt;template id text&gt;"}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InUnregisterCouponTemplate v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("id");
				writer.WriteValue(v.Id.ToString());
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// "id" is required; no presence check is made before reading it as a string.
			/// </summary>
			public override InUnregisterCouponTemplate ReadJson(JsonReader reader, Type objectType, InUnregisterCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
				// CouponTemplateID.From is the inverse of the ToString used by the writer.
				return new InUnregisterCouponTemplate(
				Net.Sylerex.Services.Bookkeeper.CouponTemplateID.From(jObject["id"].Value<string>()));			}
		}

		/// <summary>
		/// Result of unregistering a coupon template: CommonSuccess or CommonFailure only.
		/// </summary>
		[JsonConverter(typeof(OutUnregisterCouponTemplate_JsonNetConverter))]
		public abstract class OutUnregisterCouponTemplate
		{
			/// <summary>
			/// Private constructor closes the hierarchy to two cases.
			/// </summary>
			private OutUnregisterCouponTemplate() { }

			public abstract void Visit(IOutUnregisterCouponTemplateVisitor visitor);


			/// <summary>
			/// Two-case visitor.
			/// </summary>
			public interface IOutUnregisterCouponTemplateVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUnregisterCouponTemplate.CommonSuccess visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutUnregisterCouponTemplate.CommonFailure visitor);
			}

			/// <summary>
			/// Success case wrapping the shared CommonSuccess.
			/// </summary>
			public sealed class CommonSuccess : OutUnregisterCouponTemplate
			{
			
				public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

				public override void Visit(IOutUnregisterCouponTemplateVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) {
					return m.Value;
				}

				public static explicit operator
				CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) {
					return new CommonSuccess(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutUnregisterCouponTemplate
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutUnregisterCouponTemplateVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutUnregisterCouponTemplate.
		/// </summary>
		public class OutUnregisterCouponTemplate_JsonNetConverter : JsonNetConverter<OutUnregisterCouponTemplate>
		{
			/// <summary>
			/// Only "CommonSuccess" and "CommonFailure" are ever written.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutUnregisterCouponTemplate al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if(al is OutUnregisterCouponTemplate.CommonSuccess) {
					writer.WritePropertyName("CommonSuccess");
					var value = (al as OutUnregisterCouponTemplate.CommonSuccess).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutUnregisterCouponTemplate.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutUnregisterCouponTemplate.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutUnregisterCouponTemplate type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes the first property; an "UnknownItemsFailure" key is not accepted for this
			/// result.
			/// </summary>
			public override OutUnregisterCouponTemplate ReadJson(JsonReader reader, Type objectType, OutUnregisterCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object throws from First.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CommonSuccess":
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
						return new OutUnregisterCouponTemplate.CommonSuccess(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutUnregisterCouponTemplate.CommonFailure(t1);

					// Unrecognised key: throws.
					default: throw new System.Exception("Unknown OutUnregisterCouponTemplate type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to list an app's mass coupons, with an optional OffsetLimit for paging.
		/// </summary>
		[JsonConverter(typeof(InGetMassCoupons_JsonNetConverter))]
		public class InGetMassCoupons
		{
			
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InGetMassCoupons";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InGetMassCoupons";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves App and Iterator null; App must be set before writing.
			/// </summary>
			public InGetMassCoupons() { }
	
			/// <summary>
			/// Iterator may be null, in which case no paging object is sent.
			/// </summary>
			public InGetMassCoupons(
					Net.Sylerex.Services.Shared.AppId app,
					             Net.Sylerex.Services.Shared.OffsetLimit iterator)
			{
				this.App = app;
				this.Iterator = iterator;
			}
	
		    /// <summary>
		    /// Required: written unconditionally via ToString.
		    /// </summary>
		    public Net.Sylerex.Services.Shared.AppId App
		    { get; set; }

		    /// <summary>
		    /// Optional: the "iterator" key is omitted when null.
		    /// </summary>
		    public Net.Sylerex.Services.Shared.OffsetLimit Iterator
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InGetMassCoupons with keys "app" and optional "iterator".
		/// </summary>
		public class InGetMassCoupons_JsonNetConverter : JsonNetConverter<InGetMassCoupons>
		{
			/// <summary>
			/// Produces {"app": "&lt;app text&gt;", "iterator": {...}}, or only the "app" property
			/// when Iterator is null.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InGetMassCoupons v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				// Skipping a null Iterator means the reader sees a missing key, which it maps back
				// to null.
				if(v.Iterator != null) {
					writer.WritePropertyName("iterator");
					serializer.Serialize(writer, v.Iterator);
				}
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// Rebuilds the request from a buffered object.
			/// </summary>
			public override InGetMassCoupons ReadJson(JsonReader reader, Type objectType, InGetMassCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
	             // Null unless a non-null "iterator" value is present.
	             Net.Sylerex.Services.Shared.OffsetLimit tmp0 = null;
	            // A missing key and an explicit JSON null both leave the iterator null.
	            if(jObject["iterator"] != null && jObject["iterator"].Type != JTokenType.Null) {
					// The OffsetLimit is deserialized from a reader scoped to the "iterator"
					// value.
					tmp0 = serializer.Deserialize<Net.Sylerex.Services.Shared.OffsetLimit>(jObject["iterator"].CreateReader());
				} 

				// "app" is required; the optional iterator is passed through as tmp0.
				return new InGetMassCoupons(
				Net.Sylerex.Services.Shared.AppId.From(jObject["app"].Value<string>()),
	 			tmp0);			}
		}

		/// <summary>
		/// Result of listing mass coupons: a CouponsListResponse or a CommonFailure.
		/// </summary>
		[JsonConverter(typeof(OutGetMassCoupons_JsonNetConverter))]
		public abstract class OutGetMassCoupons
		{
			/// <summary>
			/// Private constructor closes the hierarchy to two cases.
			/// </summary>
			private OutGetMassCoupons() { }

			public abstract void Visit(IOutGetMassCouponsVisitor visitor);


			/// <summary>
			/// Visitor for the list response and the failure.
			/// </summary>
			public interface IOutGetMassCouponsVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutGetMassCoupons.CouponsListResponse visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutGetMassCoupons.CommonFailure visitor);
			}

			/// <summary>
			/// Success case wrapping the Bookkeeper CouponsListResponse, the same payload type
			/// returned when listing issued coupons.
			/// </summary>
			public sealed class CouponsListResponse : OutGetMassCoupons
			{
			
				public CouponsListResponse(Net.Sylerex.Services.Bookkeeper.CouponsListResponse value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.CouponsListResponse Value { get; private set; }

				public override void Visit(IOutGetMassCouponsVisitor visitor)
				{
					visitor.Visit(this);
				}

				/// <summary>
				/// Unwraps the list; a null case throws.
				/// </summary>
				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.CouponsListResponse(CouponsListResponse m) {
					return m.Value;
				}

				public static explicit operator
				CouponsListResponse(Net.Sylerex.Services.Bookkeeper.CouponsListResponse m) {
					return new CouponsListResponse(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutGetMassCoupons
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutGetMassCouponsVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutGetMassCoupons, such as {"CouponsListResponse": {...}}.
		/// </summary>
		public class OutGetMassCoupons_JsonNetConverter : JsonNetConverter<OutGetMassCoupons>
		{
			/// <summary>
			/// Writes one property named after the case.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutGetMassCoupons al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if(al is OutGetMassCoupons.CouponsListResponse) {
					writer.WritePropertyName("CouponsListResponse");
					var value = (al as OutGetMassCoupons.CouponsListResponse).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutGetMassCoupons.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutGetMassCoupons.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutGetMassCoupons type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes by the first property's name.
			/// </summary>
			public override OutGetMassCoupons ReadJson(JsonReader reader, Type objectType, OutGetMassCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object throws from First.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CouponsListResponse":
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponsListResponse>(firstProperty.Value.CreateReader());
						return new OutGetMassCoupons.CouponsListResponse(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutGetMassCoupons.CommonFailure(t1);

					// Unrecognised key: throws.
					default: throw new System.Exception("Unknown OutGetMassCoupons type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to list an app's coupon templates, with optional OffsetLimit paging; same layout
		/// as InGetMassCoupons.
		/// </summary>
		[JsonConverter(typeof(InGetCouponTemplates_JsonNetConverter))]
		public class InGetCouponTemplates
		{
			
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InGetCouponTemplates";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InGetCouponTemplates";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves App and Iterator null.
			/// </summary>
			public InGetCouponTemplates() { }
	
			/// <summary>
			/// Iterator may be null to send no paging object.
			/// </summary>
			public InGetCouponTemplates(
					Net.Sylerex.Services.Shared.AppId app,
					             Net.Sylerex.Services.Shared.OffsetLimit iterator)
			{
				this.App = app;
				this.Iterator = iterator;
			}
	
		    public Net.Sylerex.Services.Shared.AppId App
		    { get; set; }

		    /// <summary>
		    /// Optional: omitted from the JSON when null.
		    /// </summary>
		    public Net.Sylerex.Services.Shared.OffsetLimit Iterator
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InGetCouponTemplates with keys "app" and optional "iterator".
		/// </summary>
		public class InGetCouponTemplates_JsonNetConverter : JsonNetConverter<InGetCouponTemplates>
		{
			/// <summary>
			/// Writes "app" as text and "iterator" only when it is set.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InGetCouponTemplates v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				if(v.Iterator != null) {
					writer.WritePropertyName("iterator");
					serializer.Serialize(writer, v.Iterator);
				}
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// Reads "app" as required and "iterator" as optional.
			/// </summary>
			public override InGetCouponTemplates ReadJson(JsonReader reader, Type objectType, InGetCouponTemplates existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
	             Net.Sylerex.Services.Shared.OffsetLimit tmp0 = null;
	            // Missing or JSON null "iterator" gives a null Iterator.
	            if(jObject["iterator"] != null && jObject["iterator"].Type != JTokenType.Null) {
					tmp0 = serializer.Deserialize<Net.Sylerex.Services.Shared.OffsetLimit>(jObject["iterator"].CreateReader());
				} 

				// Arguments follow the constructor order: app, then iterator.
				return new InGetCouponTemplates(
				Net.Sylerex.Services.Shared.AppId.From(jObject["app"].Value<string>()),
	 			tmp0);			}
		}

		/// <summary>
		/// Result of listing coupon templates: CouponTemplatesListResponse or CommonFailure.
		/// </summary>
		[JsonConverter(typeof(OutGetCouponTemplates_JsonNetConverter))]
		public abstract class OutGetCouponTemplates
		{
			/// <summary>
			/// Private constructor closes the hierarchy.
			/// </summary>
			private OutGetCouponTemplates() { }

			public abstract void Visit(IOutGetCouponTemplatesVisitor visitor);


			/// <summary>
			/// Two-case visitor.
			/// </summary>
			public interface IOutGetCouponTemplatesVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutGetCouponTemplates.CouponTemplatesListResponse visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutGetCouponTemplates.CommonFailure visitor);
			}

			/// <summary>
			/// Success case wrapping the template list.
			/// </summary>
			public sealed class CouponTemplatesListResponse : OutGetCouponTemplates
			{
			
				public CouponTemplatesListResponse(Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse Value { get; private set; }

				public override void Visit(IOutGetCouponTemplatesVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse(CouponTemplatesListResponse m) {
					return m.Value;
				}

				public static explicit operator
				CouponTemplatesListResponse(Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse m) {
					return new CouponTemplatesListResponse(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutGetCouponTemplates
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutGetCouponTemplatesVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutGetCouponTemplates.
		/// </summary>
		public class OutGetCouponTemplates_JsonNetConverter : JsonNetConverter<OutGetCouponTemplates>
		{
			/// <summary>
			/// Writes the single case key, then the wrapped value.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutGetCouponTemplates al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if(al is OutGetCouponTemplates.CouponTemplatesListResponse) {
					writer.WritePropertyName("CouponTemplatesListResponse");
					var value = (al as OutGetCouponTemplates.CouponTemplatesListResponse).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutGetCouponTemplates.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutGetCouponTemplates.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutGetCouponTemplates type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes from the first property.
			/// </summary>
			public override OutGetCouponTemplates ReadJson(JsonReader reader, Type objectType, OutGetCouponTemplates existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object throws from First.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CouponTemplatesListResponse":
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse>(firstProperty.Value.CreateReader());
						return new OutGetCouponTemplates.CouponTemplatesListResponse(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutGetCouponTemplates.CommonFailure(t1);

					// Unrecognised key: throws.
					default: throw new System.Exception("Unknown OutGetCouponTemplates type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to list coupons issued from one template in an app, with optional paging.
		/// </summary>
		[JsonConverter(typeof(InGetIssuedCoupons_JsonNetConverter))]
		public class InGetIssuedCoupons
		{
			
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InGetIssuedCoupons";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InGetIssuedCoupons";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves all members null; App and TemplateId must be set before writing.
			/// </summary>
			public InGetIssuedCoupons() { }
	
			/// <summary>
			/// Used by ReadJson in the order app, template id, iterator.
			/// </summary>
			public InGetIssuedCoupons(
					Net.Sylerex.Services.Shared.AppId app,
					             Net.Sylerex.Services.Bookkeeper.CouponTemplateID templateId,
					             Net.Sylerex.Services.Shared.OffsetLimit iterator)
			{
				this.App = app;
				this.TemplateId = templateId;
				this.Iterator = iterator;
			}
	
		    public Net.Sylerex.Services.Shared.AppId App
		    { get; set; }

		    /// <summary>
		    /// Required: written unconditionally, so a null TemplateId throws when writing.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.CouponTemplateID TemplateId
		    { get; set; }

		    /// <summary>
		    /// Optional: omitted when null.
		    /// </summary>
		    public Net.Sylerex.Services.Shared.OffsetLimit Iterator
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InGetIssuedCoupons with keys "app", "templateId" and optional
		/// "iterator".
		/// </summary>
		public class InGetIssuedCoupons_JsonNetConverter : JsonNetConverter<InGetIssuedCoupons>
		{
			/// <summary>
			/// Produces {"app": "...", "templateId": "...", "iterator": {...}}, dropping "iterator"
			/// when it is null.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InGetIssuedCoupons v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WritePropertyName("templateId");
				// The template id is written through ToString and read back with
				// CouponTemplateID.From.
				writer.WriteValue(v.TemplateId.ToString());
				if(v.Iterator != null) {
					writer.WritePropertyName("iterator");
					serializer.Serialize(writer, v.Iterator);
				}
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// Reads the two required ids and the optional iterator from a buffered object.
			/// </summary>
			public override InGetIssuedCoupons ReadJson(JsonReader reader, Type objectType, InGetIssuedCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
	             Net.Sylerex.Services.Shared.OffsetLimit tmp0 = null;
	            // Iterator stays null when the key is missing or holds JSON null.
	            if(jObject["iterator"] != null && jObject["iterator"].Type != JTokenType.Null) {
					tmp0 = serializer.Deserialize<Net.Sylerex.Services.Shared.OffsetLimit>(jObject["iterator"].CreateReader());
				} 

				// "app" and "templateId" are required; neither is checked for presence first.
				return new InGetIssuedCoupons(
				Net.Sylerex.Services.Shared.AppId.From(jObject["app"].Value<string>()),
				Net.Sylerex.Services.Bookkeeper.CouponTemplateID.From(jObject["templateId"].Value<string>()),
	 			tmp0);			}
		}

		/// <summary>
		/// Result of listing issued coupons: CouponsListResponse or CommonFailure.
		/// </summary>
		[JsonConverter(typeof(OutGetIssuedCoupons_JsonNetConverter))]
		public abstract class OutGetIssuedCoupons
		{
			/// <summary>
			/// Private constructor closes the hierarchy.
			/// </summary>
			private OutGetIssuedCoupons() { }

			public abstract void Visit(IOutGetIssuedCouponsVisitor visitor);


			/// <summary>
			/// Two-case visitor.
			/// </summary>
			public interface IOutGetIssuedCouponsVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutGetIssuedCoupons.CouponsListResponse visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutGetIssuedCoupons.CommonFailure visitor);
			}

			/// <summary>
			/// Success case wrapping the same CouponsListResponse type used by OutGetMassCoupons,
			/// under a distinct nested class.
			/// </summary>
			public sealed class CouponsListResponse : OutGetIssuedCoupons
			{
			
				public CouponsListResponse(Net.Sylerex.Services.Bookkeeper.CouponsListResponse value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.CouponsListResponse Value { get; private set; }

				public override void Visit(IOutGetIssuedCouponsVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.CouponsListResponse(CouponsListResponse m) {
					return m.Value;
				}

				public static explicit operator
				CouponsListResponse(Net.Sylerex.Services.Bookkeeper.CouponsListResponse m) {
					return new CouponsListResponse(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutGetIssuedCoupons
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutGetIssuedCouponsVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutGetIssuedCoupons, using the same keys as
		/// OutGetMassCoupons; the target type alone decides which result a payload becomes.
		/// </summary>
		public class OutGetIssuedCoupons_JsonNetConverter : JsonNetConverter<OutGetIssuedCoupons>
		{
			/// <summary>
			/// Writes one property named after the case.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutGetIssuedCoupons al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if(al is OutGetIssuedCoupons.CouponsListResponse) {
					writer.WritePropertyName("CouponsListResponse");
					var value = (al as OutGetIssuedCoupons.CouponsListResponse).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutGetIssuedCoupons.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutGetIssuedCoupons.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutGetIssuedCoupons type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes from the first property.
			/// </summary>
			public override OutGetIssuedCoupons ReadJson(JsonReader reader, Type objectType, OutGetIssuedCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object throws from First.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CouponsListResponse":
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponsListResponse>(firstProperty.Value.CreateReader());
						return new OutGetIssuedCoupons.CouponsListResponse(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutGetIssuedCoupons.CommonFailure(t1);

					// Unrecognised key: throws.
					default: throw new System.Exception("Unknown OutGetIssuedCoupons type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request for one user's coupons within an app, identified by a Guid.
		/// </summary>
		[JsonConverter(typeof(InGetUserCoupons_JsonNetConverter))]
		public class InGetUserCoupons
		{
			
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InGetUserCoupons";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InGetUserCoupons";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// Leaves App null and UserId at the default Guid, since Guid is a value type.
			/// </summary>
			public InGetUserCoupons() { }
	
			/// <summary>
			/// Used by ReadJson with the Guid parsed from text.
			/// </summary>
			public InGetUserCoupons(
					Net.Sylerex.Services.Shared.AppId app,
					             System.Guid userId)
			{
				this.App = app;
				this.UserId = userId;
			}
	
		    public Net.Sylerex.Services.Shared.AppId App
		    { get; set; }

		    /// <summary>
		    /// A value type, so it is always written; there is no null case to skip.
		    /// </summary>
		    public System.Guid UserId
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InGetUserCoupons with keys "app" and "userId".
		/// </summary>
		public class InGetUserCoupons_JsonNetConverter : JsonNetConverter<InGetUserCoupons>
		{
			/// <summary>
			/// Produces {"app": "...", "userId": "&lt;guid text&gt;"}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InGetUserCoupons v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WritePropertyName("userId");
				// Guid.ToString() uses the default hyphenated 32-hex-digit form, which new
				// Guid(string) accepts when reading.
				writer.WriteValue(v.UserId.ToString());
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// Both keys are required.
			/// </summary>
			public override InGetUserCoupons ReadJson(JsonReader reader, Type objectType, InGetUserCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
				// new Guid(string) throws FormatException for text that is not a valid Guid, and
				// ArgumentNullException when the string is null.
				return new InGetUserCoupons(
				Net.Sylerex.Services.Shared.AppId.From(jObject["app"].Value<string>()),
				new System.Guid(jObject["userId"].Value<string>()));			}
		}

		/// <summary>
		/// Result of fetching a user's coupons: UserCouponsResponse or CommonFailure.
		/// </summary>
		[JsonConverter(typeof(OutGetUserCoupons_JsonNetConverter))]
		public abstract class OutGetUserCoupons
		{
			/// <summary>
			/// Private constructor closes the hierarchy.
			/// </summary>
			private OutGetUserCoupons() { }

			public abstract void Visit(IOutGetUserCouponsVisitor visitor);


			/// <summary>
			/// Two-case visitor.
			/// </summary>
			public interface IOutGetUserCouponsVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutGetUserCoupons.UserCouponsResponse visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutGetUserCoupons.CommonFailure visitor);
			}

			/// <summary>
			/// Success case wrapping the Bookkeeper UserCouponsResponse.
			/// </summary>
			public sealed class UserCouponsResponse : OutGetUserCoupons
			{
			
				public UserCouponsResponse(Net.Sylerex.Services.Bookkeeper.UserCouponsResponse value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.UserCouponsResponse Value { get; private set; }

				public override void Visit(IOutGetUserCouponsVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.UserCouponsResponse(UserCouponsResponse m) {
					return m.Value;
				}

				public static explicit operator
				UserCouponsResponse(Net.Sylerex.Services.Bookkeeper.UserCouponsResponse m) {
					return new UserCouponsResponse(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutGetUserCoupons
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutGetUserCouponsVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutGetUserCoupons.
		/// </summary>
		public class OutGetUserCoupons_JsonNetConverter : JsonNetConverter<OutGetUserCoupons>
		{
			/// <summary>
			/// Writes the single case key, then the wrapped value.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutGetUserCoupons al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if(al is OutGetUserCoupons.UserCouponsResponse) {
					writer.WritePropertyName("UserCouponsResponse");
					var value = (al as OutGetUserCoupons.UserCouponsResponse).Value;
					serializer.Serialize(writer, value);
				}

				else if(al is OutGetUserCoupons.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutGetUserCoupons.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutGetUserCoupons type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes from the first property.
			/// </summary>
			public override OutGetUserCoupons ReadJson(JsonReader reader, Type objectType, OutGetUserCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object throws from First.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "UserCouponsResponse":
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UserCouponsResponse>(firstProperty.Value.CreateReader());
						return new OutGetUserCoupons.UserCouponsResponse(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutGetUserCoupons.CommonFailure(t1);

					// Unrecognised key: throws.
					default: throw new System.Exception("Unknown OutGetUserCoupons type: " + firstProperty.Name);
				}
			}
		}
	
		/// <summary>
		/// Request to issue coupons from a template to a list of recipient Guids, with an optional
		/// message and an optional caller-chosen coupon id.
		/// </summary>
		[JsonConverter(typeof(InIssueTargeted_JsonNetConverter))]
		public class InIssueTargeted
		{
			
			public static readonly string RTTI_PACKAGE = @"net.sylerex.services.bookkeeper.PrivateCouponsService";
			public static readonly string RTTI_CLASSNAME = @"InIssueTargeted";
			public static readonly string RTTI_FULLCLASSNAME = @"net.sylerex.services.bookkeeper.PrivateCouponsService.InIssueTargeted";
			
			public string GetPackageName() { return RTTI_PACKAGE; }
			public string GetClassName() { return RTTI_CLASSNAME; }
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
	
			/// <summary>
			/// The parameterless constructor starts Recipients as an empty list, so a default-built
			/// request writes "recipients": [] rather than failing in the loop.
			/// </summary>
			public InIssueTargeted() { this.Recipients = new List<System.Guid>(); }

			/// <summary>
			/// Unlike the parameterless constructor, this one stores the given list as passed; a
			/// null list here makes WriteJson throw in its foreach.
			/// </summary>
			public InIssueTargeted(
					Net.Sylerex.Services.Bookkeeper.CouponTemplateID templateId,
					             List<System.Guid> recipients,
					             string message,
					 			 Net.Sylerex.Services.Bookkeeper.CouponID id)
			{
				// The list is stored by reference, so changes the caller makes to it later also
				// change this request.
				this.TemplateId = templateId;
				this.Recipients = recipients;
				this.Message = message;
				this.Id = id;
			}
	
		    public Net.Sylerex.Services.Bookkeeper.CouponTemplateID TemplateId
		    { get; set; }

		    /// <summary>
		    /// Written in list order; duplicates are kept, since the writer and reader copy
		    /// elements one by one without filtering.
		    /// </summary>
		    public List<System.Guid> Recipients
		    { get; set; }

		    /// <summary>
		    /// Optional: omitted when null; an empty string is still written.
		    /// </summary>
		    public string Message
		    { get; set; }

		    /// <summary>
		    /// Optional: omitted when null.
		    /// </summary>
		    public Net.Sylerex.Services.Bookkeeper.CouponID Id
		    { get; set; }

		}
	
		
		/// <summary>
		/// JSON mapping for InIssueTargeted with keys "templateId", "recipients", and optional
		/// "message" and "id".
		/// </summary>
		public class InIssueTargeted_JsonNetConverter : JsonNetConverter<InIssueTargeted>
		{
			/// <summary>
			/// With two recipients and a message but no id this produces {"templateId": "...",
			/// "recipients": ["&lt;guid&gt;", "&lt;guid&gt;"], "message": "..."}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InIssueTargeted v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
	
				writer.WritePropertyName("templateId");
				// A null TemplateId throws NullReferenceException here.
				writer.WriteValue(v.TemplateId.ToString());
				
				writer.WritePropertyName("recipients");
				// The array is always written, so an empty list becomes [] and the reader gets an
				// empty list back.
				writer.WriteStartArray();
				foreach(var element in v.Recipients) {
					// Each Guid is written as its string form, not through the serializer.
					writer.WriteValue(element.ToString());
				}
				writer.WriteEndArray();
				// The message is written only when not null.
				if(v.Message != null) {
					writer.WritePropertyName("message");
					writer.WriteValue(v.Message);
				}
				// Leaving the id out lets the reader rebuild it as null.
				if(v.Id != null) {
					writer.WritePropertyName("id");
					writer.WriteValue(v.Id.ToString());
				}
	
				writer.WriteEndObject();
			}
	
			/// <summary>
			/// Rebuilds the request: required template id and recipients, optional message and id.
			/// </summary>
			public override InIssueTargeted ReadJson(JsonReader reader, Type objectType, InIssueTargeted existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				
							 // Always a fresh list, so the result never shares a list with any
							 // other request.
							 List<System.Guid> tmp0 = new List<System.Guid>();
							// The cast and loop make "recipients" required: a missing key yields a
							// null JArray and the foreach throws NullReferenceException, and a
							// non-array value makes the cast throw InvalidCastException.
							foreach(JToken element in (JArray)jObject["recipients"]) {
								// Each element must be Guid text; a malformed entry throws
								// FormatException and aborts the whole read.
								System.Guid v = new System.Guid(element.Value<string>());
								// Order is kept, so recipients come back in the order they were
								// written.
								tmp0.Add(v);
							}
							
	             // Null unless a non-null "message" is present.
	             string tmp1 = null;
	            // A missing "message" and an explicit JSON null both give a null Message.
	            if(jObject["message"] != null && jObject["message"].Type != JTokenType.Null) {
					tmp1 = jObject["message"].Value<string>();
				} 
				
	             // Null unless a non-null "id" is present.
	             Net.Sylerex.Services.Bookkeeper.CouponID tmp2 = null;
	            if(jObject["id"] != null && jObject["id"].Type != JTokenType.Null) {
					// The id text goes through CouponID.From, the inverse of the writer's
					// ToString.
					tmp2 = Net.Sylerex.Services.Bookkeeper.CouponID.From(jObject["id"].Value<string>());
				} 

				// Arguments follow the constructor order: template id, recipients, message, id;
				// "templateId" is read without a presence check.
				return new InIssueTargeted(
				Net.Sylerex.Services.Bookkeeper.CouponTemplateID.From(jObject["templateId"].Value<string>()),
	            tmp0,
	 			tmp1,
	 			tmp2);			}
		}

		/// <summary>
		/// Result of a targeted issue: the CouponID of the issued coupon or a CommonFailure.
		/// </summary>
		[JsonConverter(typeof(OutIssueTargeted_JsonNetConverter))]
		public abstract class OutIssueTargeted
		{
			/// <summary>
			/// Private constructor closes the hierarchy to the two cases below.
			/// </summary>
			private OutIssueTargeted() { }

			public abstract void Visit(IOutIssueTargetedVisitor visitor);


			/// <summary>
			/// Two-case visitor; there is no UnknownItemsFailure case for this operation.
			/// </summary>
			public interface IOutIssueTargetedVisitor
			{
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutIssueTargeted.CouponID visitor);
				void Visit(Net.Sylerex.Services.Bookkeeper.PrivateCouponsService.OutIssueTargeted.CommonFailure visitor);
			}

			/// <summary>
			/// Success case carrying the coupon id; it shares its simple name with the Bookkeeper
			/// CouponID it wraps.
			/// </summary>
			public sealed class CouponID : OutIssueTargeted
			{
			
				public CouponID(Net.Sylerex.Services.Bookkeeper.CouponID value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.CouponID Value { get; private set; }

				public override void Visit(IOutIssueTargetedVisitor visitor)
				{
					visitor.Visit(this);
				}

				/// <summary>
				/// Unwraps the coupon id; a null case throws NullReferenceException.
				/// </summary>
				public static explicit operator
						Net.Sylerex.Services.Bookkeeper.CouponID(CouponID m) {
					return m.Value;
				}

				/// <summary>
				/// Wraps a coupon id into the success case.
				/// </summary>
				public static explicit operator
				CouponID(Net.Sylerex.Services.Bookkeeper.CouponID m) {
					return new CouponID(m);
				}
			}
		
			/// <summary>
			/// Failure case wrapping the shared CommonFailure.
			/// </summary>
			public sealed class CommonFailure : OutIssueTargeted
			{
			
				public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
				{
					this.Value = value;
				}

				public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

				public override void Visit(IOutIssueTargetedVisitor visitor)
				{
					visitor.Visit(this);
				}

				public static explicit operator
						Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
					return m.Value;
				}

				/// <summary>
				/// Wraps a CommonFailure; null input yields a case holding null.
				/// </summary>
				public static explicit operator
				CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
					return new CommonFailure(m);
				}
			}

		}
		
		/// <summary>
		/// Case-keyed JSON mapping for OutIssueTargeted with keys "CouponID" and "CommonFailure".
		/// </summary>
		public class OutIssueTargeted_JsonNetConverter : JsonNetConverter<OutIssueTargeted>
		{
			/// <summary>
			/// Writes one property named after the case; any other value throws after the object
			/// has been opened.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutIssueTargeted al, JsonSerializer serializer)
			{
				writer.WriteStartObject();

				if(al is OutIssueTargeted.CouponID) {
					writer.WritePropertyName("CouponID");
					var value = (al as OutIssueTargeted.CouponID).Value;
					// The coupon id is passed to the serializer, so its own converter or contract
					// decides its JSON form.
					serializer.Serialize(writer, value);
				}

				else if(al is OutIssueTargeted.CommonFailure) {
					writer.WritePropertyName("CommonFailure");
					var value = (al as OutIssueTargeted.CommonFailure).Value;
					serializer.Serialize(writer, value);
				}

				else throw new System.Exception("Unknown OutIssueTargeted type: " + al);

				writer.WriteEndObject();
			}

			/// <summary>
			/// Decodes from the first property only; extra properties are ignored.
			/// </summary>
			public override OutIssueTargeted ReadJson(JsonReader reader, Type objectType, OutIssueTargeted existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);
				// An empty object throws from First before the switch.
				var firstProperty = jObject.Properties().First();

				switch(firstProperty.Name) {
					case "CouponID":
						// The id is deserialized from a reader scoped to just the property value.
						var t0 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponID>(firstProperty.Value.CreateReader());
						return new OutIssueTargeted.CouponID(t0);

					case "CommonFailure":
						var t1 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
						return new OutIssueTargeted.CommonFailure(t1);

					// Any other key, including "UnknownItemsFailure", throws with the key in the
					// message.
					default: throw new System.Exception("Unknown OutIssueTargeted type: " + firstProperty.Name);
				}
			}
		}
	}
}
