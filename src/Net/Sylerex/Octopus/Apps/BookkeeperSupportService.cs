/*
 * Defines the JSON request and reply shapes for six operations: Retrieve, Grant, Dispose, Drop,
 * GetPurchases and GetCoupons. Each request is a mutable In class that carries identifiers such as
 * user, app, environment and bucket, plus fixed RTTI name strings. Each reply is an Out class
 * whose two cases are either a result value or BasicSuccess, and a BasicFailure. A
 * JsonConverterAttribute ties every type to its own converter, so Json.NET sends both directions
 * through these hand-written readers and writers. Requests flatten identifiers to strings with
 * ToString and rebuild them with Guid parsing or From factories, so each pair must agree; replies
 * are written as an object whose single property name selects the case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps {
	/// <summary>
	/// Only a container: it holds no state of its own, and every type here is reached as
	/// BookkeeperSupportService.X.
	/// </summary>
	public static class BookkeeperSupportService {
		/// <summary>
		/// Request for Retrieve, keyed by user, app and environment. The attribute makes Json.NET
		/// serialize it through InRetrieve_JsonNetConverter instead of reflecting over the public
		/// properties, so the wire names are the lowercase ones written there.
		/// </summary>
		[JsonConverterAttribute(typeof(InRetrieve_JsonNetConverter))]
		public class InRetrieve
		{
			/// <summary>
			/// Leaves every property at its type's default value; the converter never calls this
			/// constructor and always builds through the three-argument one.
			/// </summary>
			public InRetrieve() 
			{
			}

			/// <summary>
			/// Stores the arguments as given, with no validation; ReadJson calls this with named
			/// arguments.
			/// </summary>
			public InRetrieve(
					System.Guid user, 
					AppID app, 
					Net.Sylerex.Octopus.Common.Environment env 
			)
			{
				User = user;
				App = app;
				Env = env;
			}

			/// <summary>
			/// Every request class here returns the same package string, so the package alone
			/// cannot tell InRetrieve from InGrant; use the class name or full class name for that.
			/// </summary>
			public String GetPackageName() {
				return RTTI_PACKAGE;
			}

			public String GetClassName() {
				return RTTI_CLASSNAME;
			}

			/// <summary>
			/// The full name is the package, a dot, then the class name, e.g.
			/// "net.sylerex.octopus.apps.BookkeeperSupportService" + "." + "InRetrieve".
			/// </summary>
			public String GetFullClassName() {
				return RTTI_FULLCLASSNAME;
			}

			/// <summary>
			/// These are static readonly rather than const, so other assemblies read the current
			/// values at run time. RTTI_FULLCLASSNAME is spelled out separately, so it must be kept
			/// equal to RTTI_PACKAGE plus a dot plus RTTI_CLASSNAME by hand.
			/// </summary>
			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.BookkeeperSupportService";
			public static readonly string RTTI_CLASSNAME = "InRetrieve";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.BookkeeperSupportService.InRetrieve";
			/// <summary>
			/// Guid is a value type, so User is never null and WriteJson always has something to
			/// write for it.
			/// </summary>
			public System.Guid User { get;  set; }
			public AppID App { get;  set; }
			public Net.Sylerex.Octopus.Common.Environment Env { get;  set; }
			



		}

		/// <summary>
		/// Converts InRetrieve to and from a flat JSON object with the keys user, app and env.
		/// </summary>
		public class InRetrieve_JsonNetConverter: JsonNetConverter<InRetrieve>
		{
			public InRetrieve_JsonNetConverter() 
			{
			}

			/// <summary>
			/// Writes exactly three string properties in the order user, app, env. Each value is
			/// whatever ToString yields, so none may be null, and the App and Env text must be
			/// accepted back by AppID.From and EnvironmentHelpers.From or a round trip fails.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InRetrieve v, JsonSerializer serializer) {
				writer.WriteStartObject();

				writer.WritePropertyName("user");
				// Guid.ToString() gives the default hyphenated form of 32 hex digits in groups of
				// 8-4-4-4-12, which the Guid(string) constructor in ReadJson parses back.
				writer.WriteValue(v.User.ToString());
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WritePropertyName("env");
				writer.WriteValue(v.Env.ToString());
				writer.WriteEndObject();
			}

			/// <summary>
			/// Loads the whole object into a JObject first, so the order of properties in the input
			/// does not matter. The user, app and env keys are all required: a missing key or a
			/// malformed Guid string makes the call throw. existingValue is ignored, and a new
			/// instance is always returned.
			/// </summary>
			public override InRetrieve ReadJson(JsonReader reader, Type objectType, InRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				return new InRetrieve(
					user: new Guid(o["user"].Value<string>()),
					app: AppID.From(o["app"].Value<string>()),
					env: EnvironmentHelpers.From(o["env"].Value<string>())
				);
			}
		}
		/// <summary>
		/// Reply to Retrieve: either the user's inventory or a failure. The private constructor
		/// lets only the nested sealed classes derive, so a visitor that implements both Visit
		/// overloads covers every possible value.
		/// </summary>
		[JsonConverterAttribute(typeof(OutRetrieve_JsonNetConverter))]
		public abstract class OutRetrieve
		{
			/// <summary>
			/// Callers branch on the case by implementing this interface and calling Visit on a
			/// reply, instead of testing types themselves.
			/// </summary>
			public interface IOutRetrieveVisitor {
				void Visit(UserInventory visitor);
				void Visit(AppsServiceFailure visitor);
			}

			/// <summary>
			/// Each case overrides this to call visitor.Visit(this). Inside the override, this has
			/// the case's own static type, so overload resolution picks the matching interface
			/// method.
			/// </summary>
			public abstract void Visit(IOutRetrieveVisitor visitor);

			private OutRetrieve() { }

			/// <summary>
			/// Inside OutRetrieve the simple name UserInventory means this nested case, so the
			/// wrapped Bookkeeper type has to be written out in full everywhere here. Value can
			/// only be set by the constructor.
			/// </summary>
			public sealed class UserInventory : 	OutRetrieve {
				public UserInventory(Net.Sylerex.Services.Bookkeeper.UserInventory value) {
					Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.UserInventory Value { get; private set; }

				public override void Visit (IOutRetrieveVisitor visitor) {
					visitor.Visit(this);
				}

				/// <summary>
				/// The two explicit casts convert between the wrapper and the wrapped value. The
				/// wrapping cast always allocates a new case object, and the unwrapping cast throws
				/// when given a null wrapper, because it reads m.Value.
				/// </summary>
				public static explicit operator Net.Sylerex.Services.Bookkeeper.UserInventory(UserInventory m) {
					return m.Value;
				}

				public static explicit operator UserInventory(Net.Sylerex.Services.Bookkeeper.UserInventory m) {
					return new UserInventory(m);
				}

			}
			/// <summary>
			/// Failure case carrying a BasicFailure. Every reply type here writes its failure under
			/// the same property name, AppsServiceFailure.
			/// </summary>
			public sealed class AppsServiceFailure : 	OutRetrieve {
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

				public override void Visit (IOutRetrieveVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
					return m.Value;
				}

				public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
					return new AppsServiceFailure(m);
				}

			}
		}

		/// <summary>
		/// Converts an OutRetrieve to and from an object that holds one property, whose name tells
		/// which case it is.
		/// </summary>
		public class OutRetrieve_JsonNetConverter: JsonNetConverter<OutRetrieve>
		{
			public OutRetrieve_JsonNetConverter() 
			{
			}

			/// <summary>
			/// A UserInventory reply becomes {"UserInventory": &lt;inventory JSON&gt;}. The inner
			/// value goes through the same serializer, so its own converters and settings apply.
			/// The is tests run in order, and any other value, including null, fails both tests and
			/// reaches the exception.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutRetrieve al, JsonSerializer serializer) {
				writer.WriteStartObject();
				if (al is OutRetrieve.UserInventory) {
					writer.WritePropertyName("UserInventory");
					var value = ((OutRetrieve.UserInventory)al).Value;
					serializer.Serialize(writer, value);
				} else if (al is OutRetrieve.AppsServiceFailure) {
					writer.WritePropertyName("AppsServiceFailure");
					var value = ((OutRetrieve.AppsServiceFailure)al).Value;
					serializer.Serialize(writer, value);
				} else {
					throw new Exception("Unknown OutRetrieve type: " + al);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Chooses the payload type from the property name before deserializing, so a failure
			/// body is never attempted as an inventory. prop.Value.CreateReader() gives the nested
			/// call a reader over just the payload.
			/// </summary>
			public override OutRetrieve ReadJson(JsonReader reader, Type objectType, OutRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				// Only the first property is read and any others are ignored, so
				// {"AppsServiceFailure":{...},"UserInventory":{...}} yields a failure. An empty
				// object makes First() throw InvalidOperationException.
				var prop = o.Properties().First();
				switch(prop.Name) {
					case "UserInventory":
						var value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UserInventory>(prop.Value.CreateReader());
						return new OutRetrieve.UserInventory(value);
					case "AppsServiceFailure":
						var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
						return new OutRetrieve.AppsServiceFailure(failure);
					default:
						// The message includes the unrecognised name, which is useful when a peer
						// sends a case this code does not know.
						throw new Exception("Unknown OutRetrieve type: " + prop.Name);
				}
			}
		}
		/// <summary>
		/// Request for Grant: the environment and bucket to act on and the item units involved.
		/// Unlike the user-keyed requests, it carries no user or app.
		/// </summary>
		[JsonConverterAttribute(typeof(InGrant_JsonNetConverter))]
		public class InGrant
		{
			/// <summary>
			/// Starts Items as an empty list, so a default-built request can be added to and
			/// serialized directly. The three-argument constructor does not do this and stores
			/// whatever list it is given, null included.
			/// </summary>
			public InGrant() 
			{
				Items = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
			}

			public InGrant(
					Net.Sylerex.Octopus.Common.Environment env, 
					Net.Sylerex.Services.Bookkeeper.BucketID bucket, 
					List<Net.Sylerex.Services.Bookkeeper.ItemUnit> items 
			)
			{
				Env = env;
				Bucket = bucket;
				// Keeps the caller's list reference, so later changes to that list show up in this
				// request.
				Items = items;
			}

			public String GetPackageName() {
				return RTTI_PACKAGE;
			}

			public String GetClassName() {
				return RTTI_CLASSNAME;
			}

			public String GetFullClassName() {
				return RTTI_FULLCLASSNAME;
			}

			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.BookkeeperSupportService";
			public static readonly string RTTI_CLASSNAME = "InGrant";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.BookkeeperSupportService.InGrant";
			public Net.Sylerex.Octopus.Common.Environment Env { get;  set; }
			public Net.Sylerex.Services.Bookkeeper.BucketID Bucket { get;  set; }
			/// <summary>
			/// Order is kept on the wire: WriteJson emits the items in list order and ReadJson
			/// appends them in array order.
			/// </summary>
			public List<Net.Sylerex.Services.Bookkeeper.ItemUnit> Items { get;  set; }
			



		}

		/// <summary>
		/// Converts InGrant to and from an object with the keys env, bucket and items.
		/// </summary>
		public class InGrant_JsonNetConverter: JsonNetConverter<InGrant>
		{
			public InGrant_JsonNetConverter() 
			{
			}

			/// <summary>
			/// Writes env and bucket as strings and items as a JSON array whose elements go through
			/// the serializer one by one, so each ItemUnit uses whatever converter is registered
			/// for it. An empty list becomes "items":[], and a null Items fails in the foreach.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InGrant v, JsonSerializer serializer) {
				writer.WriteStartObject();

				writer.WritePropertyName("env");
				writer.WriteValue(v.Env.ToString());
				writer.WritePropertyName("bucket");
				writer.WriteValue(v.Bucket.ToString());
				writer.WritePropertyName("items");
				writer.WriteStartArray();
					foreach (var vv in v.Items) {
						serializer.Serialize(writer, vv);
					}
				writer.WriteEndArray();
				writer.WriteEndObject();
			}

			public override InGrant ReadJson(JsonReader reader, Type objectType, InGrant existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				// Parses the items before the other fields. The cast requires "items" to be a JSON
				// array: any other token type throws InvalidCastException, and a missing key
				// leaves array null so the foreach throws. An empty array yields an empty list,
				// never null.
				JObject o = JObject.Load(reader);
				var items = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
				{
					JArray array = (JArray)o["items"];
					foreach (JToken jt in array) {
						var result = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemUnit>(jt.CreateReader());
						items.Add(result);
					}
				}
				// BucketID.From must accept exactly what BucketID.ToString wrote, or a round trip
				// changes or rejects the bucket.
				return new InGrant(
					env: EnvironmentHelpers.From(o["env"].Value<string>()),
					bucket: Net.Sylerex.Services.Bookkeeper.BucketID.From(o["bucket"].Value<string>()),
					items: items
				);
			}
		}
		/// <summary>
		/// Reply to Grant: BasicSuccess or BasicFailure, with no result payload.
		/// </summary>
		[JsonConverterAttribute(typeof(OutGrant_JsonNetConverter))]
		public abstract class OutGrant
		{
			public interface IOutGrantVisitor {
				void Visit(AppsServiceSuccess visitor);
				void Visit(AppsServiceFailure visitor);
			}

			public abstract void Visit(IOutGrantVisitor visitor);

			private OutGrant() { }

			/// <summary>
			/// The JSON property name AppsServiceSuccess is shared with OutDispose and OutDrop, so
			/// the same JSON text can be read as any of those three reply types, and only the
			/// requested target type decides which.
			/// </summary>
			public sealed class AppsServiceSuccess : 	OutGrant {
				public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

				public override void Visit (IOutGrantVisitor visitor) {
					visitor.Visit(this);
				}

				/// <summary>
				/// Unwraps to the BasicSuccess; the opposite cast below wraps a value in a new case
				/// object.
				/// </summary>
				public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) {
					return m.Value;
				}

				public static explicit operator AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
					return new AppsServiceSuccess(m);
				}

			}
			public sealed class AppsServiceFailure : 	OutGrant {
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

				public override void Visit (IOutGrantVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
					return m.Value;
				}

				public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
					return new AppsServiceFailure(m);
				}

			}
		}

		/// <summary>
		/// Converts OutGrant to and from an object with a single case-named property.
		/// </summary>
		public class OutGrant_JsonNetConverter: JsonNetConverter<OutGrant>
		{
			public OutGrant_JsonNetConverter() 
			{
			}

			/// <summary>
			/// A success is written as {"AppsServiceSuccess": &lt;BasicSuccess JSON&gt;} and a
			/// failure as {"AppsServiceFailure": &lt;BasicFailure JSON&gt;}. Any other value throws
			/// before the object is closed.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutGrant al, JsonSerializer serializer) {
				writer.WriteStartObject();
				if (al is OutGrant.AppsServiceSuccess) {
					writer.WritePropertyName("AppsServiceSuccess");
					var value = ((OutGrant.AppsServiceSuccess)al).Value;
					serializer.Serialize(writer, value);
				} else if (al is OutGrant.AppsServiceFailure) {
					writer.WritePropertyName("AppsServiceFailure");
					var value = ((OutGrant.AppsServiceFailure)al).Value;
					serializer.Serialize(writer, value);
				} else {
					throw new Exception("Unknown OutGrant type: " + al);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Reads only the first property; an empty object throws from First(), and a name other
			/// than the two cases throws with that name in the message.
			/// </summary>
			public override OutGrant ReadJson(JsonReader reader, Type objectType, OutGrant existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				var prop = o.Properties().First();
				switch(prop.Name) {
					case "AppsServiceSuccess":
						var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
						return new OutGrant.AppsServiceSuccess(value);
					case "AppsServiceFailure":
						var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
						return new OutGrant.AppsServiceFailure(failure);
					default:
						throw new Exception("Unknown OutGrant type: " + prop.Name);
				}
			}
		}
		/// <summary>
		/// Has the same fields and JSON layout as InGrant, so a serialized InGrant also parses as
		/// an InDispose; only the C# type and the RTTI names tell them apart.
		/// </summary>
		[JsonConverterAttribute(typeof(InDispose_JsonNetConverter))]
		public class InDispose
		{
			public InDispose() 
			{
				// Same default as InGrant: an empty, non-null list.
				Items = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
			}

			/// <summary>
			/// Stores the given list reference as is; passing null leaves Items null, and WriteJson
			/// then fails in its foreach.
			/// </summary>
			public InDispose(
					Net.Sylerex.Octopus.Common.Environment env, 
					Net.Sylerex.Services.Bookkeeper.BucketID bucket, 
					List<Net.Sylerex.Services.Bookkeeper.ItemUnit> items 
			)
			{
				Env = env;
				Bucket = bucket;
				Items = items;
			}

			public String GetPackageName() {
				return RTTI_PACKAGE;
			}

			public String GetClassName() {
				return RTTI_CLASSNAME;
			}

			public String GetFullClassName() {
				return RTTI_FULLCLASSNAME;
			}

			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.BookkeeperSupportService";
			public static readonly string RTTI_CLASSNAME = "InDispose";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.BookkeeperSupportService.InDispose";
			public Net.Sylerex.Octopus.Common.Environment Env { get;  set; }
			public Net.Sylerex.Services.Bookkeeper.BucketID Bucket { get;  set; }
			public List<Net.Sylerex.Services.Bookkeeper.ItemUnit> Items { get;  set; }
			



		}

		/// <summary>
		/// Converts InDispose to and from an object with the keys env, bucket and items.
		/// </summary>
		public class InDispose_JsonNetConverter: JsonNetConverter<InDispose>
		{
			public InDispose_JsonNetConverter() 
			{
			}

			/// <summary>
			/// Property order is env, bucket, items, and each item is serialized separately inside
			/// one array.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InDispose v, JsonSerializer serializer) {
				writer.WriteStartObject();

				writer.WritePropertyName("env");
				writer.WriteValue(v.Env.ToString());
				writer.WritePropertyName("bucket");
				writer.WriteValue(v.Bucket.ToString());
				writer.WritePropertyName("items");
				writer.WriteStartArray();
					foreach (var vv in v.Items) {
						serializer.Serialize(writer, vv);
					}
				writer.WriteEndArray();
				writer.WriteEndObject();
			}

			/// <summary>
			/// All three keys are required. items must be a JSON array, and a missing or null one
			/// throws instead of producing an empty list.
			/// </summary>
			public override InDispose ReadJson(JsonReader reader, Type objectType, InDispose existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				var items = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
				{
					JArray array = (JArray)o["items"];
					foreach (JToken jt in array) {
						var result = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemUnit>(jt.CreateReader());
						items.Add(result);
					}
				}
				return new InDispose(
					env: EnvironmentHelpers.From(o["env"].Value<string>()),
					bucket: Net.Sylerex.Services.Bookkeeper.BucketID.From(o["bucket"].Value<string>()),
					items: items
				);
			}
		}
		/// <summary>
		/// Reply to Dispose, with the same shape and case names as OutGrant.
		/// </summary>
		[JsonConverterAttribute(typeof(OutDispose_JsonNetConverter))]
		public abstract class OutDispose
		{
			public interface IOutDisposeVisitor {
				void Visit(AppsServiceSuccess visitor);
				void Visit(AppsServiceFailure visitor);
			}

			public abstract void Visit(IOutDisposeVisitor visitor);

			/// <summary>
			/// The private constructor closes the set of cases to the two nested classes.
			/// </summary>
			private OutDispose() { }

			public sealed class AppsServiceSuccess : 	OutDispose {
				public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

				public override void Visit (IOutDisposeVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) {
					return m.Value;
				}

				public static explicit operator AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
					return new AppsServiceSuccess(m);
				}

			}
			public sealed class AppsServiceFailure : 	OutDispose {
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

				public override void Visit (IOutDisposeVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
					return m.Value;
				}

				public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
					return new AppsServiceFailure(m);
				}

			}
		}

		/// <summary>
		/// Converts OutDispose to and from an object with a single case-named property.
		/// </summary>
		public class OutDispose_JsonNetConverter: JsonNetConverter<OutDispose>
		{
			public OutDispose_JsonNetConverter() 
			{
			}

			/// <summary>
			/// A success becomes {"AppsServiceSuccess": ...}; null or any unknown subtype reaches
			/// the exception.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutDispose al, JsonSerializer serializer) {
				writer.WriteStartObject();
				if (al is OutDispose.AppsServiceSuccess) {
					writer.WritePropertyName("AppsServiceSuccess");
					var value = ((OutDispose.AppsServiceSuccess)al).Value;
					serializer.Serialize(writer, value);
				} else if (al is OutDispose.AppsServiceFailure) {
					writer.WritePropertyName("AppsServiceFailure");
					var value = ((OutDispose.AppsServiceFailure)al).Value;
					serializer.Serialize(writer, value);
				} else {
					throw new Exception("Unknown OutDispose type: " + al);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Chooses the payload type from the first property's name before deserializing, so a
			/// BasicSuccess body is never attempted as a BasicFailure.
			/// </summary>
			public override OutDispose ReadJson(JsonReader reader, Type objectType, OutDispose existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				var prop = o.Properties().First();
				switch(prop.Name) {
					case "AppsServiceSuccess":
						var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
						return new OutDispose.AppsServiceSuccess(value);
					case "AppsServiceFailure":
						var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
						return new OutDispose.AppsServiceFailure(failure);
					default:
						throw new Exception("Unknown OutDispose type: " + prop.Name);
				}
			}
		}
		/// <summary>
		/// Request for Drop: only environment and bucket, with no items. The parameterless
		/// constructor leaves both at their defaults.
		/// </summary>
		[JsonConverterAttribute(typeof(InDrop_JsonNetConverter))]
		public class InDrop
		{
			public InDrop() 
			{
			}

			public InDrop(
					Net.Sylerex.Octopus.Common.Environment env, 
					Net.Sylerex.Services.Bookkeeper.BucketID bucket 
			)
			{
				Env = env;
				Bucket = bucket;
			}

			public String GetPackageName() {
				return RTTI_PACKAGE;
			}

			public String GetClassName() {
				return RTTI_CLASSNAME;
			}

			public String GetFullClassName() {
				return RTTI_FULLCLASSNAME;
			}

			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.BookkeeperSupportService";
			public static readonly string RTTI_CLASSNAME = "InDrop";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.BookkeeperSupportService.InDrop";
			public Net.Sylerex.Octopus.Common.Environment Env { get;  set; }
			public Net.Sylerex.Services.Bookkeeper.BucketID Bucket { get;  set; }
			



		}

		/// <summary>
		/// Converts InDrop to and from an object with the keys env and bucket.
		/// </summary>
		public class InDrop_JsonNetConverter: JsonNetConverter<InDrop>
		{
			public InDrop_JsonNetConverter() 
			{
			}

			/// <summary>
			/// Writes just {"env":..., "bucket":...}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InDrop v, JsonSerializer serializer) {
				writer.WriteStartObject();

				writer.WritePropertyName("env");
				writer.WriteValue(v.Env.ToString());
				writer.WritePropertyName("bucket");
				writer.WriteValue(v.Bucket.ToString());
				writer.WriteEndObject();
			}

			/// <summary>
			/// Reads only the env and bucket keys, so JSON that also has an items array, such as a
			/// serialized InGrant, still parses here and the extra key is ignored.
			/// </summary>
			public override InDrop ReadJson(JsonReader reader, Type objectType, InDrop existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				return new InDrop(
					env: EnvironmentHelpers.From(o["env"].Value<string>()),
					bucket: Net.Sylerex.Services.Bookkeeper.BucketID.From(o["bucket"].Value<string>())
				);
			}
		}
		/// <summary>
		/// Reply to Drop, with the same success and failure cases as OutGrant and OutDispose.
		/// </summary>
		[JsonConverterAttribute(typeof(OutDrop_JsonNetConverter))]
		public abstract class OutDrop
		{
			public interface IOutDropVisitor {
				void Visit(AppsServiceSuccess visitor);
				void Visit(AppsServiceFailure visitor);
			}

			public abstract void Visit(IOutDropVisitor visitor);

			private OutDrop() { }

			public sealed class AppsServiceSuccess : 	OutDrop {
				public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

				public override void Visit (IOutDropVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) {
					return m.Value;
				}

				public static explicit operator AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
					return new AppsServiceSuccess(m);
				}

			}
			public sealed class AppsServiceFailure : 	OutDrop {
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

				public override void Visit (IOutDropVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
					return m.Value;
				}

				public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
					return new AppsServiceFailure(m);
				}

			}
		}

		/// <summary>
		/// Converts OutDrop to and from an object with a single case-named property.
		/// </summary>
		public class OutDrop_JsonNetConverter: JsonNetConverter<OutDrop>
		{
			public OutDrop_JsonNetConverter() 
			{
			}

			/// <summary>
			/// Writes {"AppsServiceSuccess": ...} or {"AppsServiceFailure": ...}; anything else
			/// throws.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutDrop al, JsonSerializer serializer) {
				writer.WriteStartObject();
				if (al is OutDrop.AppsServiceSuccess) {
					writer.WritePropertyName("AppsServiceSuccess");
					var value = ((OutDrop.AppsServiceSuccess)al).Value;
					serializer.Serialize(writer, value);
				} else if (al is OutDrop.AppsServiceFailure) {
					writer.WritePropertyName("AppsServiceFailure");
					var value = ((OutDrop.AppsServiceFailure)al).Value;
					serializer.Serialize(writer, value);
				} else {
					throw new Exception("Unknown OutDrop type: " + al);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Only the first property counts; an empty object throws from First(), and an unknown
			/// name throws with that name in the message.
			/// </summary>
			public override OutDrop ReadJson(JsonReader reader, Type objectType, OutDrop existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				var prop = o.Properties().First();
				switch(prop.Name) {
					case "AppsServiceSuccess":
						var value = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
						return new OutDrop.AppsServiceSuccess(value);
					case "AppsServiceFailure":
						var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
						return new OutDrop.AppsServiceFailure(failure);
					default:
						throw new Exception("Unknown OutDrop type: " + prop.Name);
				}
			}
		}
		/// <summary>
		/// Request for GetPurchases: user, app and environment plus an optional Iterator. It is the
		/// only request here with an optional field.
		/// </summary>
		[JsonConverterAttribute(typeof(InGetPurchases_JsonNetConverter))]
		public class InGetPurchases
		{
			public InGetPurchases() 
			{
			}

			public InGetPurchases(
					System.Guid user, 
					AppID app, 
					Net.Sylerex.Octopus.Common.Environment env, 
					Net.Sylerex.Octopus.Common.Iterator iterator 
			)
			{
				User = user;
				App = app;
				Env = env;
				Iterator = iterator;
			}

			public String GetPackageName() {
				return RTTI_PACKAGE;
			}

			public String GetClassName() {
				return RTTI_CLASSNAME;
			}

			public String GetFullClassName() {
				return RTTI_FULLCLASSNAME;
			}

			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.BookkeeperSupportService";
			public static readonly string RTTI_CLASSNAME = "InGetPurchases";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.BookkeeperSupportService.InGetPurchases";
			public System.Guid User { get;  set; }
			public AppID App { get;  set; }
			public Net.Sylerex.Octopus.Common.Environment Env { get;  set; }
			/// <summary>
			/// Null means no iterator; WriteJson then leaves the property out entirely.
			/// </summary>
			public Net.Sylerex.Octopus.Common.Iterator Iterator { get;  set; }
			



		}

		/// <summary>
		/// Converts InGetPurchases to and from an object with user, app and env, and iterator when
		/// one is set.
		/// </summary>
		public class InGetPurchases_JsonNetConverter: JsonNetConverter<InGetPurchases>
		{
			public InGetPurchases_JsonNetConverter() 
			{
			}

			/// <summary>
			/// user, app and env are always written; iterator is written only when non-null. Both
			/// {"user":...,"app":...,"env":...} and the same object with an "iterator" key are
			/// valid outputs.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InGetPurchases v, JsonSerializer serializer) {
				writer.WriteStartObject();

				writer.WritePropertyName("user");
				writer.WriteValue(v.User.ToString());
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WritePropertyName("env");
				writer.WriteValue(v.Env.ToString());
				if (v.Iterator != null) {
					writer.WritePropertyName("iterator");
					// The Iterator goes through the serializer instead of ToString, so it keeps
					// its own JSON structure.
					serializer.Serialize(writer, v.Iterator);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// A missing iterator and an explicit "iterator":null are treated the same: both leave
			/// iterator null.
			/// </summary>
			public override InGetPurchases ReadJson(JsonReader reader, Type objectType, InGetPurchases existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				Net.Sylerex.Octopus.Common.Iterator iterator = null;
				// The Type test is needed because an explicit JSON null comes back from
				// o["iterator"] as a token, not as a C# null, so the null check alone would not
				// catch it.
				if (o["iterator"] != null && o["iterator"].Type != JTokenType.Null) {
					iterator = serializer.Deserialize<Net.Sylerex.Octopus.Common.Iterator>(o["iterator"].CreateReader());
				}
				return new InGetPurchases(
					user: new Guid(o["user"].Value<string>()),
					app: AppID.From(o["app"].Value<string>()),
					env: EnvironmentHelpers.From(o["env"].Value<string>()),
					iterator: iterator
				);
			}
		}
		/// <summary>
		/// Reply to GetPurchases: the user's purchases or a failure.
		/// </summary>
		[JsonConverterAttribute(typeof(OutGetPurchases_JsonNetConverter))]
		public abstract class OutGetPurchases
		{
			public interface IOutGetPurchasesVisitor {
				void Visit(UserPurchases visitor);
				void Visit(AppsServiceFailure visitor);
			}

			public abstract void Visit(IOutGetPurchasesVisitor visitor);

			private OutGetPurchases() { }

			/// <summary>
			/// The nested name matches the wrapped Bookkeeper type's simple name, so the wrapped
			/// type is written out in full here.
			/// </summary>
			public sealed class UserPurchases : 	OutGetPurchases {
				public UserPurchases(Net.Sylerex.Services.Bookkeeper.UserPurchases value) {
					Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.UserPurchases Value { get; private set; }

				public override void Visit (IOutGetPurchasesVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Services.Bookkeeper.UserPurchases(UserPurchases m) {
					return m.Value;
				}

				public static explicit operator UserPurchases(Net.Sylerex.Services.Bookkeeper.UserPurchases m) {
					return new UserPurchases(m);
				}

			}
			public sealed class AppsServiceFailure : 	OutGetPurchases {
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

				public override void Visit (IOutGetPurchasesVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
					return m.Value;
				}

				public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
					return new AppsServiceFailure(m);
				}

			}
		}

		/// <summary>
		/// Converts OutGetPurchases to and from an object with a single case-named property.
		/// </summary>
		public class OutGetPurchases_JsonNetConverter: JsonNetConverter<OutGetPurchases>
		{
			public OutGetPurchases_JsonNetConverter() 
			{
			}

			/// <summary>
			/// A purchases result becomes {"UserPurchases": &lt;purchases JSON&gt;}; null or an
			/// unknown subtype reaches the exception.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutGetPurchases al, JsonSerializer serializer) {
				writer.WriteStartObject();
				if (al is OutGetPurchases.UserPurchases) {
					writer.WritePropertyName("UserPurchases");
					var value = ((OutGetPurchases.UserPurchases)al).Value;
					serializer.Serialize(writer, value);
				} else if (al is OutGetPurchases.AppsServiceFailure) {
					writer.WritePropertyName("AppsServiceFailure");
					var value = ((OutGetPurchases.AppsServiceFailure)al).Value;
					serializer.Serialize(writer, value);
				} else {
					throw new Exception("Unknown OutGetPurchases type: " + al);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Only the first property is inspected, and any later properties are ignored.
			/// </summary>
			public override OutGetPurchases ReadJson(JsonReader reader, Type objectType, OutGetPurchases existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				var prop = o.Properties().First();
				switch(prop.Name) {
					case "UserPurchases":
						var value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UserPurchases>(prop.Value.CreateReader());
						return new OutGetPurchases.UserPurchases(value);
					case "AppsServiceFailure":
						var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
						return new OutGetPurchases.AppsServiceFailure(failure);
					default:
						throw new Exception("Unknown OutGetPurchases type: " + prop.Name);
				}
			}
		}
		/// <summary>
		/// Has the same fields and JSON layout as InRetrieve (user, app and env, all required), so
		/// the same JSON text parses as either type.
		/// </summary>
		[JsonConverterAttribute(typeof(InGetCoupons_JsonNetConverter))]
		public class InGetCoupons
		{
			public InGetCoupons() 
			{
			}

			public InGetCoupons(
					System.Guid user, 
					AppID app, 
					Net.Sylerex.Octopus.Common.Environment env 
			)
			{
				User = user;
				App = app;
				Env = env;
			}

			public String GetPackageName() {
				return RTTI_PACKAGE;
			}

			public String GetClassName() {
				return RTTI_CLASSNAME;
			}

			public String GetFullClassName() {
				return RTTI_FULLCLASSNAME;
			}

			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.BookkeeperSupportService";
			public static readonly string RTTI_CLASSNAME = "InGetCoupons";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.BookkeeperSupportService.InGetCoupons";
			public System.Guid User { get;  set; }
			public AppID App { get;  set; }
			public Net.Sylerex.Octopus.Common.Environment Env { get;  set; }
			



		}

		/// <summary>
		/// Converts InGetCoupons to and from a flat object of three strings.
		/// </summary>
		public class InGetCoupons_JsonNetConverter: JsonNetConverter<InGetCoupons>
		{
			public InGetCoupons_JsonNetConverter() 
			{
			}

			/// <summary>
			/// Writes user, app and env in that order, each as its ToString text.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InGetCoupons v, JsonSerializer serializer) {
				writer.WriteStartObject();

				writer.WritePropertyName("user");
				writer.WriteValue(v.User.ToString());
				writer.WritePropertyName("app");
				writer.WriteValue(v.App.ToString());
				writer.WritePropertyName("env");
				writer.WriteValue(v.Env.ToString());
				writer.WriteEndObject();
			}

			/// <summary>
			/// Requires all three keys, and the user value must be a parseable Guid string.
			/// </summary>
			public override InGetCoupons ReadJson(JsonReader reader, Type objectType, InGetCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				return new InGetCoupons(
					user: new Guid(o["user"].Value<string>()),
					app: AppID.From(o["app"].Value<string>()),
					env: EnvironmentHelpers.From(o["env"].Value<string>())
				);
			}
		}
		/// <summary>
		/// Reply to GetCoupons: a coupons response or a failure.
		/// </summary>
		[JsonConverterAttribute(typeof(OutGetCoupons_JsonNetConverter))]
		public abstract class OutGetCoupons
		{
			public interface IOutGetCouponsVisitor {
				void Visit(UserCouponsResponse visitor);
				void Visit(AppsServiceFailure visitor);
			}

			public abstract void Visit(IOutGetCouponsVisitor visitor);

			private OutGetCoupons() { }

			/// <summary>
			/// The JSON property name for this case is the same text as the class name,
			/// "UserCouponsResponse".
			/// </summary>
			public sealed class UserCouponsResponse : 	OutGetCoupons {
				public UserCouponsResponse(Net.Sylerex.Services.Bookkeeper.UserCouponsResponse value) {
					Value = value;
				}

				public Net.Sylerex.Services.Bookkeeper.UserCouponsResponse Value { get; private set; }

				public override void Visit (IOutGetCouponsVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Services.Bookkeeper.UserCouponsResponse(UserCouponsResponse m) {
					return m.Value;
				}

				public static explicit operator UserCouponsResponse(Net.Sylerex.Services.Bookkeeper.UserCouponsResponse m) {
					return new UserCouponsResponse(m);
				}

			}
			public sealed class AppsServiceFailure : 	OutGetCoupons {
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
					Value = value;
				}

				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

				public override void Visit (IOutGetCouponsVisitor visitor) {
					visitor.Visit(this);
				}

				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
					return m.Value;
				}

				public static explicit operator AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
					return new AppsServiceFailure(m);
				}

			}
		}

		/// <summary>
		/// Converts OutGetCoupons to and from an object with a single case-named property.
		/// </summary>
		public class OutGetCoupons_JsonNetConverter: JsonNetConverter<OutGetCoupons>
		{
			public OutGetCoupons_JsonNetConverter() 
			{
			}

			/// <summary>
			/// Writes {"UserCouponsResponse": ...} or {"AppsServiceFailure": ...}; anything else
			/// throws before the object is closed.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutGetCoupons al, JsonSerializer serializer) {
				writer.WriteStartObject();
				if (al is OutGetCoupons.UserCouponsResponse) {
					writer.WritePropertyName("UserCouponsResponse");
					var value = ((OutGetCoupons.UserCouponsResponse)al).Value;
					serializer.Serialize(writer, value);
				} else if (al is OutGetCoupons.AppsServiceFailure) {
					writer.WritePropertyName("AppsServiceFailure");
					var value = ((OutGetCoupons.AppsServiceFailure)al).Value;
					serializer.Serialize(writer, value);
				} else {
					throw new Exception("Unknown OutGetCoupons type: " + al);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Reads the first property's name to choose the payload type, then deserializes only
			/// that property's value.
			/// </summary>
			public override OutGetCoupons ReadJson(JsonReader reader, Type objectType, OutGetCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				JObject o = JObject.Load(reader);
				var prop = o.Properties().First();
				switch(prop.Name) {
					case "UserCouponsResponse":
						var value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UserCouponsResponse>(prop.Value.CreateReader());
						return new OutGetCoupons.UserCouponsResponse(value);
					case "AppsServiceFailure":
						var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
						return new OutGetCoupons.AppsServiceFailure(failure);
					default:
						throw new Exception("Unknown OutGetCoupons type: " + prop.Name);
				}
			}
		}
	}

}
