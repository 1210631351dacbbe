/*
 * Defines the request and response types of a spaces service with create, update, delete and get
 * calls, their JSON converters, a client that sends them, and a dispatcher that routes incoming
 * calls to a server. On the client side, each call wraps its arguments in an In type and hands it
 * to the transport together with the service name "SpacesService" and a method name. On the server
 * side, the dispatcher matches the same method name, unmarshals the In type, calls the server and
 * marshals the Out result. Each Out type is a closed sum of a success variant and a BasicFailure
 * variant, and is written to JSON as a single-key object whose key names the variant. The
 * method-name strings in the client, the methods array and the dispatcher switch must stay equal
 * for a call to reach its handler.
 */
using System.Linq;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Space = Net.Sylerex.Octopus.Apps.Space;
using BasicFailure = Net.Sylerex.Octopus.Common.BasicFailure;
using BasicSuccess = Net.Sylerex.Octopus.Common.BasicSuccess;
using GetSpacesResponse = Net.Sylerex.Octopus.Apps.GetSpacesResponse;

namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Auto-generated class-friendly wrapper for `SpacesService`.
	/// </summary>
	public static class SpacesService
	{
		/// <summary>
		/// Auto-generated class-friendly wrapper for `SpacesService.InCreate`.
		/// </summary>
		[JsonConverter(typeof(InCreate_JsonNetConverter))]
		public class InCreate
		{
			/// <summary>
			/// Leaves Content null, and WriteJson below needs it set before this object is
			/// serialized.
			/// </summary>
			public InCreate() {}
			/// <summary>
			/// Stores content as given, without checks; a null here only fails later, when
			/// WriteJson calls Content.GetFullClassName.
			/// </summary>
			public InCreate(SpaceContent content)
			{
				Content = content;
			}
			/// <summary>
			/// Calling `GetPackageName()` method is a convenient alternative to using
			/// RTTI_PACKAGE constant and allows to statically dispatch calls.
			/// </summary>
			public string GetPackageName() { return RTTI_PACKAGE; }
			/// <summary>
			/// Calling `GetClassName()` method is a convenient alternative to 
			/// RTTI_CLASSNAME constant and allows to statically dispatch calls.
			/// </summary>
			public string GetClassName() { return RTTI_CLASSNAME; }
			/// <summary>
			/// Calling `GetFullClassName()` method is a convenient alternative to 
			/// RTTI_FULLCLASSNAME constant and allows to statically dispatch calls.
			/// </summary>
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

			public SpaceContent Content { get; set; }

			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.SpacesService";
			public static readonly string RTTI_CLASSNAME = "InCreate";
			/// <summary>
			/// Equals RTTI_PACKAGE + "." + RTTI_CLASSNAME, i.e.
			/// "net.sylerex.octopus.apps.SpacesService" + "." + "InCreate".
			/// </summary>
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.SpacesService.InCreate";
		}

		/// <summary>
		/// Auto-generated JSON converter for `SpacesService.InCreate`.
		/// </summary>
		public class InCreate_JsonNetConverter : JsonNetConverter<InCreate>
		{
			/// <summary>
			/// Writes a two-level object: a content value c comes out as {"content":
			/// {c.GetFullClassName(): serialized c}}, so the inner key records the content's full
			/// class name next to its data.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
				writer.WritePropertyName("content");
				writer.WriteStartObject();
				// The key is taken from the content object itself, which must not be null at this
				// point or this call throws.
				writer.WritePropertyName(v.Content.GetFullClassName());
				serializer.Serialize(writer, v.Content);
				writer.WriteEndObject();
				writer.WriteEndObject();
			}
			public override InCreate ReadJson(JsonReader reader, Type objectType, InCreate existingValue,
				bool hasExistingValue, JsonSerializer serializer)
			{
				// Loads the whole object into memory so the content value can be looked up by key,
				// whatever the property order.
				JObject val = JObject.Load(reader);
				// The full value under "content" is passed to the serializer for SpaceContent,
				// class-name wrapper included; a missing "content" key makes the indexer yield
				// null, and CreateReader then throws.
				return new InCreate(
					serializer.Deserialize<SpaceContent>(val["content"].CreateReader())
				);
			}
		}

		/// <summary>
		/// Auto-generated class-friendly wrapper for `SpacesService.OutCreate`.
		/// </summary>
		[JsonConverter(typeof(OutCreate_JsonNetConverter))]
		public abstract class OutCreate
		{
			/// <summary>
			/// Success variant holding the created space; inside OutCreate this nested name shadows
			/// the Space alias, which is why the wrapped type is written fully qualified.
			/// </summary>
			public sealed class Space : OutCreate 
			{
				public Space(Net.Sylerex.Octopus.Apps.Space value)
				{
					Value = value;
				}
				public Net.Sylerex.Octopus.Apps.Space Value { get; private set; }
	
				/// <summary>
				/// Inside this sealed class, this has static type Space, so overload resolution
				/// picks IOutCreateVisitor.Visit(Space) without any runtime type test.
				/// </summary>
				public override void Visit(IOutCreateVisitor visitor)
				{
					visitor.Visit(this);
				}
				
				/// <summary>
				/// Unwraps the space; a null m throws on the Value access.
				/// </summary>
				public static explicit operator Net.Sylerex.Octopus.Apps.Space (Space m)
				{
					return m.Value;
				}
				
				/// <summary>
				/// Wraps without checks, so converting a null space yields a variant whose Value is
				/// null.
				/// </summary>
				public static explicit operator Space (Net.Sylerex.Octopus.Apps.Space m)
				{
					return new Space(m);
				}
			}
			/// <summary>
			/// Failure variant carrying a BasicFailure from the Common namespace; the same failure
			/// shape repeats in every Out type of this service.
			/// </summary>
			public sealed class AppsServiceFailure : OutCreate 
			{
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
				{
					Value = value;
				}
				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
	
				public override void Visit(IOutCreateVisitor visitor)
				{
					visitor.Visit(this);
				}
				
				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure (AppsServiceFailure m)
				{
					return m.Value;
				}
				
				public static explicit operator AppsServiceFailure (Net.Sylerex.Octopus.Common.BasicFailure m)
				{
					return new AppsServiceFailure(m);
				}
			}
	
			/// <summary>
			/// Each variant implements this by calling the visitor overload for its own type, so
			/// callers handle both cases through IOutCreateVisitor instead of casting.
			/// </summary>
			public abstract void Visit(IOutCreateVisitor visitor);
			
			// Suppress default constructor to disallow instantiation outside this
			// expression tree.
			private OutCreate() { }
			
			/// <summary>
			/// Auto-generated visitor interface for the current sum type.
			/// </summary>
			public interface IOutCreateVisitor
			{
				/// <summary>
				/// There is one overload per variant; a new variant needs an overload here, its own
				/// Visit override, and a branch in both converter methods.
				/// </summary>
				void Visit(Space visitor);
				void Visit(AppsServiceFailure visitor);
			}
		}
		
		/// <summary>
		/// Auto-generated JSON converter for OutCreate.
		/// </summary>
		public class OutCreate_JsonNetConverter : JsonNetConverter<OutCreate>
		{
			/// <summary>
			/// Writes a single-key object tagged by variant; for example, an AppsServiceFailure
			/// holding f becomes {"AppsServiceFailure": serialized f}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, OutCreate al, JsonSerializer serializer)
			{
				writer.WriteStartObject();
				
				// Because the base constructor is private, only nested types can derive, so the
				// final else is reached for null or for a variant with no branch here.
				if (al is OutCreate.Space)
				{
					writer.WritePropertyName("Space");
					var m = (al as OutCreate.Space).Value;
					serializer.Serialize(writer, m);
				}
				else if (al is OutCreate.AppsServiceFailure)
				{
					writer.WritePropertyName("AppsServiceFailure");
					var m = (al as OutCreate.AppsServiceFailure).Value;
					serializer.Serialize(writer, m);
				}
				else
				{
					// The opening brace has already been written when this throws, so the writer
					// is left inside an unfinished object.
					throw new Exception("Unknown OutCreate type: " + al);
				}
	
				writer.WriteEndObject();
			}
			
			public override OutCreate ReadJson(JsonReader reader, Type type, OutCreate v, bool hasValue, JsonSerializer serializer)
			{
				JObject jsonObject = JObject.Load(reader);
				// Only the first property is consulted: an empty object {} makes First throw
				// InvalidOperationException, and any properties after the first are ignored.
				var firstProperty = jsonObject.Properties().First();
				
				// Tags are matched case-sensitively and must equal the names WriteJson writes.
				switch (firstProperty.Name)
				{
					case "Space":
						// The value under the tag is deserialized as the wrapped type; for
						// example, {"Space": {...}} yields OutCreate.Space around the deserialized
						// space.
						var variantValueSpace = serializer.Deserialize<Net.Sylerex.Octopus.Apps.Space>(firstProperty.Value.CreateReader());
						return new OutCreate.Space(variantValueSpace);
					case "AppsServiceFailure":
						var variantValueAppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
						return new OutCreate.AppsServiceFailure(variantValueAppsServiceFailure);
					default:
						// An unrecognised first key throws, with that key in the message.
						throw new System.Exception("Unknown OutCreate type: " + firstProperty.Name);
				}
			}
		}

		/// <summary>
		/// Auto-generated class-friendly wrapper for `SpacesService.InUpdate`.
		/// </summary>
		[JsonConverter(typeof(InUpdate_JsonNetConverter))]
		public class InUpdate
		{
			public InUpdate() {}
			/// <summary>
			/// At this level, Space resolves to the using alias Net.Sylerex.Octopus.Apps.Space,
			/// since no nested Space type is in scope.
			/// </summary>
			public InUpdate(Space space)
			{
				Space = space;
			}
			/// <summary>
			/// Calling `GetPackageName()` method is a convenient alternative to using
			/// RTTI_PACKAGE constant and allows to statically dispatch calls.
			/// </summary>
			public string GetPackageName() { return RTTI_PACKAGE; }
			/// <summary>
			/// Calling `GetClassName()` method is a convenient alternative to 
			/// RTTI_CLASSNAME constant and allows to statically dispatch calls.
			/// </summary>
			public string GetClassName() { return RTTI_CLASSNAME; }
			/// <summary>
			/// Calling `GetFullClassName()` method is a convenient alternative to 
			/// RTTI_FULLCLASSNAME constant and allows to statically dispatch calls.
			/// </summary>
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

			public Space Space { get; set; }

			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.SpacesService";
			public static readonly string RTTI_CLASSNAME = "InUpdate";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.SpacesService.InUpdate";
		}

		/// <summary>
		/// Auto-generated JSON converter for `SpacesService.InUpdate`.
		/// </summary>
		public class InUpdate_JsonNetConverter : JsonNetConverter<InUpdate>
		{
			/// <summary>
			/// Unlike InCreate, the space is written directly with no class-name wrapper, giving
			/// {"space": serialized space}.
			/// </summary>
			public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
				writer.WritePropertyName("space");
				serializer.Serialize(writer, v.Space);
				writer.WriteEndObject();
			}
			public override InUpdate ReadJson(JsonReader reader, Type objectType, InUpdate existingValue,
				bool hasExistingValue, JsonSerializer serializer)
			{
				// Reads back by key, so property order does not matter; a missing "space" key
				// makes CreateReader throw on null.
				JObject val = JObject.Load(reader);
				return new InUpdate(
					serializer.Deserialize<Space>(val["space"].CreateReader())
				);
			}
		}

		/// <summary>
		/// Auto-generated class-friendly wrapper for `SpacesService.OutUpdate`.
		/// </summary>
		[JsonConverter(typeof(OutUpdate_JsonNetConverter))]
		public abstract class OutUpdate
		{
			/// <summary>
			/// On success, update carries back only a BasicSuccess rather than the updated space;
			/// otherwise it carries a BasicFailure.
			/// </summary>
			public sealed class AppsServiceSuccess : OutUpdate 
			{
				public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
				{
					Value = value;
				}
				public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
	
				public override void Visit(IOutUpdateVisitor visitor)
				{
					visitor.Visit(this);
				}
				
				public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess (AppsServiceSuccess m)
				{
					return m.Value;
				}
				
				public static explicit operator AppsServiceSuccess (Net.Sylerex.Octopus.Common.BasicSuccess m)
				{
					return new AppsServiceSuccess(m);
				}
			}
			public sealed class AppsServiceFailure : OutUpdate 
			{
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
				{
					Value = value;
				}
				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
	
				public override void Visit(IOutUpdateVisitor visitor)
				{
					visitor.Visit(this);
				}
				
				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure (AppsServiceFailure m)
				{
					return m.Value;
				}
				
				public static explicit operator AppsServiceFailure (Net.Sylerex.Octopus.Common.BasicFailure m)
				{
					return new AppsServiceFailure(m);
				}
			}
	
			public abstract void Visit(IOutUpdateVisitor visitor);
			
			// Suppress default constructor to disallow instantiation outside this
			// expression tree.
			private OutUpdate() { }
			
			/// <summary>
			/// Auto-generated visitor interface for the current sum type.
			/// </summary>
			public interface IOutUpdateVisitor
			{
				void Visit(AppsServiceSuccess visitor);
				void Visit(AppsServiceFailure visitor);
			}
		}
		
		/// <summary>
		/// Auto-generated JSON converter for OutUpdate.
		/// </summary>
		public class OutUpdate_JsonNetConverter : JsonNetConverter<OutUpdate>
		{
			public override void WriteJson(JsonWriter writer, OutUpdate al, JsonSerializer serializer)
			{
				writer.WriteStartObject();
				
				// Same tagging scheme as OutCreate: {"AppsServiceSuccess": ...} or
				// {"AppsServiceFailure": ...}, with null falling through to the throw.
				if (al is OutUpdate.AppsServiceSuccess)
				{
					writer.WritePropertyName("AppsServiceSuccess");
					var m = (al as OutUpdate.AppsServiceSuccess).Value;
					serializer.Serialize(writer, m);
				}
				else if (al is OutUpdate.AppsServiceFailure)
				{
					writer.WritePropertyName("AppsServiceFailure");
					var m = (al as OutUpdate.AppsServiceFailure).Value;
					serializer.Serialize(writer, m);
				}
				else
				{
					throw new Exception("Unknown OutUpdate type: " + al);
				}
	
				writer.WriteEndObject();
			}
			
			public override OutUpdate ReadJson(JsonReader reader, Type type, OutUpdate v, bool hasValue, JsonSerializer serializer)
			{
				JObject jsonObject = JObject.Load(reader);
				// As in the other Out converters, only the first property decides the variant, and
				// an empty object throws.
				var firstProperty = jsonObject.Properties().First();
				
				switch (firstProperty.Name)
				{
					case "AppsServiceSuccess":
						var variantValueAppsServiceSuccess = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(firstProperty.Value.CreateReader());
						return new OutUpdate.AppsServiceSuccess(variantValueAppsServiceSuccess);
					case "AppsServiceFailure":
						var variantValueAppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
						return new OutUpdate.AppsServiceFailure(variantValueAppsServiceFailure);
					default:
						throw new System.Exception("Unknown OutUpdate type: " + firstProperty.Name);
				}
			}
		}

		/// <summary>
		/// Auto-generated class-friendly wrapper for `SpacesService.InDelete`.
		/// </summary>
		[JsonConverter(typeof(InDelete_JsonNetConverter))]
		public class InDelete
		{
			public InDelete() {}
			/// <summary>
			/// The id is the only field a delete request carries.
			/// </summary>
			public InDelete(SpaceID id)
			{
				Id = id;
			}
			/// <summary>
			/// Calling `GetPackageName()` method is a convenient alternative to using
			/// RTTI_PACKAGE constant and allows to statically dispatch calls.
			/// </summary>
			public string GetPackageName() { return RTTI_PACKAGE; }
			/// <summary>
			/// Calling `GetClassName()` method is a convenient alternative to 
			/// RTTI_CLASSNAME constant and allows to statically dispatch calls.
			/// </summary>
			public string GetClassName() { return RTTI_CLASSNAME; }
			/// <summary>
			/// Calling `GetFullClassName()` method is a convenient alternative to 
			/// RTTI_FULLCLASSNAME constant and allows to statically dispatch calls.
			/// </summary>
			public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

			public SpaceID Id { get; set; }

			public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.SpacesService";
			public static readonly string RTTI_CLASSNAME = "InDelete";
			public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.SpacesService.InDelete";
		}

		/// <summary>
		/// Auto-generated JSON converter for `SpacesService.InDelete`.
		/// </summary>
		public class InDelete_JsonNetConverter : JsonNetConverter<InDelete>
		{
			public override void WriteJson(JsonWriter writer, InDelete v, JsonSerializer serializer)
			{
				writer.WriteStartObject();
				writer.WritePropertyName("id");
				// The id is written as a JSON string through ToString, so a null Id throws here.
				writer.WriteValue(v.Id.ToString());
				writer.WriteEndObject();
			}
			public override InDelete ReadJson(JsonReader reader, Type objectType, InDelete existingValue,
				bool hasExistingValue, JsonSerializer serializer)
			{
				JObject val = JObject.Load(reader);
				// Reads "id" as a string and rebuilds it with SpaceID.From, so a round trip
				// depends on From accepting whatever ToString produced.
				return new InDelete(
					SpaceID.From(val["id"].Value<string>())
				);
			}
		}

		/// <summary>
		/// Auto-generated class-friendly wrapper for `SpacesService.OutDelete`.
		/// </summary>
		[JsonConverter(typeof(OutDelete_JsonNetConverter))]
		public abstract class OutDelete
		{
			/// <summary>
			/// Delete answers with the same success and failure pair as update, but as separate
			/// types, so each method keeps its own visitor interface.
			/// </summary>
			public sealed class AppsServiceSuccess : OutDelete 
			{
				public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value)
				{
					Value = value;
				}
				public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }
	
				public override void Visit(IOutDeleteVisitor visitor)
				{
					visitor.Visit(this);
				}
				
				public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess (AppsServiceSuccess m)
				{
					return m.Value;
				}
				
				public static explicit operator AppsServiceSuccess (Net.Sylerex.Octopus.Common.BasicSuccess m)
				{
					return new AppsServiceSuccess(m);
				}
			}
			public sealed class AppsServiceFailure : OutDelete 
			{
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
				{
					Value = value;
				}
				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
	
				public override void Visit(IOutDeleteVisitor visitor)
				{
					visitor.Visit(this);
				}
				
				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure (AppsServiceFailure m)
				{
					return m.Value;
				}
				
				public static explicit operator AppsServiceFailure (Net.Sylerex.Octopus.Common.BasicFailure m)
				{
					return new AppsServiceFailure(m);
				}
			}
	
			public abstract void Visit(IOutDeleteVisitor visitor);
			
			// Suppress default constructor to disallow instantiation outside this
			// expression tree.
			private OutDelete() { }
			
			/// <summary>
			/// Auto-generated visitor interface for the current sum type.
			/// </summary>
			public interface IOutDeleteVisitor
			{
				void Visit(AppsServiceSuccess visitor);
				void Visit(AppsServiceFailure visitor);
			}
		}
		
		/// <summary>
		/// Auto-generated JSON converter for OutDelete.
		/// </summary>
		public class OutDelete_JsonNetConverter : JsonNetConverter<OutDelete>
		{
			public override void WriteJson(JsonWriter writer, OutDelete al, JsonSerializer serializer)
			{
				writer.WriteStartObject();
				
				if (al is OutDelete.AppsServiceSuccess)
				{
					writer.WritePropertyName("AppsServiceSuccess");
					var m = (al as OutDelete.AppsServiceSuccess).Value;
					serializer.Serialize(writer, m);
				}
				else if (al is OutDelete.AppsServiceFailure)
				{
					writer.WritePropertyName("AppsServiceFailure");
					var m = (al as OutDelete.AppsServiceFailure).Value;
					serializer.Serialize(writer, m);
				}
				else
				{
					throw new Exception("Unknown OutDelete type: " + al);
				}
	
				writer.WriteEndObject();
			}
			
			public override OutDelete ReadJson(JsonReader reader, Type type, OutDelete v, bool hasValue, JsonSerializer serializer)
			{
				JObject jsonObject = JObject.Load(reader);
				// The first property picks the variant; for example, {"AppsServiceSuccess": {...}}
				// yields OutDelete.AppsServiceSuccess.
				var firstProperty = jsonObject.Properties().First();
				
				switch (firstProperty.Name)
				{
					case "AppsServiceSuccess":
						var variantValueAppsServiceSuccess = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(firstProperty.Value.CreateReader());
						return new OutDelete.AppsServiceSuccess(variantValueAppsServiceSuccess);
					case "AppsServiceFailure":
						var variantValueAppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
						return new OutDelete.AppsServiceFailure(variantValueAppsServiceFailure);
					default:
						throw new System.Exception("Unknown OutDelete type: " + firstProperty.Name);
				}
			}
		}

		/// <summary>
		/// Auto-generated class-friendly wrapper for `SpacesService.OutGet`.
		/// </summary>
		[JsonConverter(typeof(OutGet_JsonNetConverter))]
		public abstract class OutGet
		{
			/// <summary>
			/// OutGet has no In counterpart because get takes no arguments; this nested
			/// GetSpacesResponse shadows the aliased type of the same name, so the wrapped type is
			/// fully qualified.
			/// </summary>
			public sealed class GetSpacesResponse : OutGet 
			{
				public GetSpacesResponse(Net.Sylerex.Octopus.Apps.GetSpacesResponse value)
				{
					Value = value;
				}
				public Net.Sylerex.Octopus.Apps.GetSpacesResponse Value { get; private set; }
	
				public override void Visit(IOutGetVisitor visitor)
				{
					visitor.Visit(this);
				}
				
				public static explicit operator Net.Sylerex.Octopus.Apps.GetSpacesResponse (GetSpacesResponse m)
				{
					return m.Value;
				}
				
				public static explicit operator GetSpacesResponse (Net.Sylerex.Octopus.Apps.GetSpacesResponse m)
				{
					return new GetSpacesResponse(m);
				}
			}
			public sealed class AppsServiceFailure : OutGet 
			{
				public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value)
				{
					Value = value;
				}
				public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
	
				public override void Visit(IOutGetVisitor visitor)
				{
					visitor.Visit(this);
				}
				
				public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure (AppsServiceFailure m)
				{
					return m.Value;
				}
				
				public static explicit operator AppsServiceFailure (Net.Sylerex.Octopus.Common.BasicFailure m)
				{
					return new AppsServiceFailure(m);
				}
			}
	
			public abstract void Visit(IOutGetVisitor visitor);
			
			// Suppress default constructor to disallow instantiation outside this
			// expression tree.
			private OutGet() { }
			
			/// <summary>
			/// Auto-generated visitor interface for the current sum type.
			/// </summary>
			public interface IOutGetVisitor
			{
				void Visit(GetSpacesResponse visitor);
				void Visit(AppsServiceFailure visitor);
			}
		}
		
		/// <summary>
		/// Auto-generated JSON converter for OutGet.
		/// </summary>
		public class OutGet_JsonNetConverter : JsonNetConverter<OutGet>
		{
			public override void WriteJson(JsonWriter writer, OutGet al, JsonSerializer serializer)
			{
				writer.WriteStartObject();
				
				// Writes {"GetSpacesResponse": serialized response} for success or
				// {"AppsServiceFailure": serialized failure} otherwise.
				if (al is OutGet.GetSpacesResponse)
				{
					writer.WritePropertyName("GetSpacesResponse");
					var m = (al as OutGet.GetSpacesResponse).Value;
					serializer.Serialize(writer, m);
				}
				else if (al is OutGet.AppsServiceFailure)
				{
					writer.WritePropertyName("AppsServiceFailure");
					var m = (al as OutGet.AppsServiceFailure).Value;
					serializer.Serialize(writer, m);
				}
				else
				{
					throw new Exception("Unknown OutGet type: " + al);
				}
	
				writer.WriteEndObject();
			}
			
			public override OutGet ReadJson(JsonReader reader, Type type, OutGet v, bool hasValue, JsonSerializer serializer)
			{
				JObject jsonObject = JObject.Load(reader);
				// The tag names read here must match those written above, including case.
				var firstProperty = jsonObject.Properties().First();
				
				switch (firstProperty.Name)
				{
					case "GetSpacesResponse":
						var variantValueGetSpacesResponse = serializer.Deserialize<Net.Sylerex.Octopus.Apps.GetSpacesResponse>(firstProperty.Value.CreateReader());
						return new OutGet.GetSpacesResponse(variantValueGetSpacesResponse);
					case "AppsServiceFailure":
						var variantValueAppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(firstProperty.Value.CreateReader());
						return new OutGet.AppsServiceFailure(variantValueAppsServiceFailure);
					default:
						throw new System.Exception("Unknown OutGet type: " + firstProperty.Name);
				}
			}
		}
	}
	
	/// <summary>
	/// Auto-generated client-friendly wrapper for SpacesService.
	/// </summary>
	public class SpacesServiceClientGeneric<C> : ISpacesServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
	{
		/// <summary>
		/// Starts with the given transport; SetHTTPTransport can replace it later.
		/// </summary>
		public SpacesServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t)
		{
			Transport = t;
		}

		public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

		/// <summary>
		/// Auto-generated convenient method for changing transport.
		/// </summary>
		public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
		{
			// A true blocking flag picks the synchronous HTTP transport, otherwise the
			// asynchronous one; both get the same endpoint, marshaller and timeout, and the
			// Transport reference is replaced either way.
			if (blocking)
			{
				Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			}
			else
			{
				Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			}
		}

		/// <summary>
		/// Wraps content in InCreate and sends it as "SpacesService"/"create", bundling the three
		/// callbacks into a ClientTransportCallback typed for OutCreate; ctx and onAny are
		/// optional.
		/// </summary>
		public void Create(SpaceContent content, System.Action<SpacesService.OutCreate> onSuccess, System.Action<Exception> onFailure, System.Action onAny = null, C ctx = null)
		{	
			var rq = new SpacesService.InCreate(content);
			Transport.Send<SpacesService.InCreate, SpacesService.OutCreate>("SpacesService", "create", rq, new IRT.Transport.Client.ClientTransportCallback<SpacesService.OutCreate>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Same pattern as Create: the space goes into InUpdate and the method name "update" must
		/// match the dispatcher's case label.
		/// </summary>
		public void Update(Space space, System.Action<SpacesService.OutUpdate> onSuccess, System.Action<Exception> onFailure, System.Action onAny = null, C ctx = null)
		{	
			var rq = new SpacesService.InUpdate(space);
			Transport.Send<SpacesService.InUpdate, SpacesService.OutUpdate>("SpacesService", "update", rq, new IRT.Transport.Client.ClientTransportCallback<SpacesService.OutUpdate>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Sends the id inside InDelete, which its converter writes as a string.
		/// </summary>
		public void Delete(SpaceID id, System.Action<SpacesService.OutDelete> onSuccess, System.Action<Exception> onFailure, System.Action onAny = null, C ctx = null)
		{	
			var rq = new SpacesService.InDelete(id);
			Transport.Send<SpacesService.InDelete, SpacesService.OutDelete>("SpacesService", "delete", rq, new IRT.Transport.Client.ClientTransportCallback<SpacesService.OutDelete>(onSuccess, onFailure, onAny), ctx);
		}

		public void Get(System.Action<SpacesService.OutGet> onSuccess, System.Action<Exception> onFailure, System.Action onAny = null, C ctx = null)
		{	
			// Sends a null body typed as object, which fits the dispatcher, since it reads nothing
			// from data for "get".
			Transport.Send<object, SpacesService.OutGet>("SpacesService", "get", null, new IRT.Transport.Client.ClientTransportCallback<SpacesService.OutGet>(onSuccess, onFailure, onAny), ctx);
		}
	}
	
	/// <summary>
	/// Auto-generated default client for SpacesService.
	/// </summary>
	public class SpacesServiceClient : SpacesServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
	{
		public SpacesServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t): base(t)
		{}
	}
	
	
	/// <summary>
	/// Auto-generated service dispatcher for SpacesService.
	/// </summary>
	public class SpacesServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D>
	{
		
		/// <summary>
		/// server may be null when this is called from SpacesServiceServer, which sets it
		/// immediately afterwards.
		/// </summary>
		public SpacesServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, ISpacesServiceServer<C> server)
		{
			this.marshaller = marshaller;
			this.server = server;
		}

		protected IRT.Marshaller.IMarshaller<D> marshaller;
		protected ISpacesServiceServer<C> server;

		/// <summary>
		/// Returns "SpacesService".
		/// </summary>
		public string GetSupportedService()
		{
			return "SpacesService";
		}

		/// <summary>
		/// Returns all methods of SpacesService.
		/// </summary>
		public string[] GetSupportedMethods()
		{
			return methods;
		}

		/// <summary>
		/// Must list the same names as the case labels in Dispatch, since callers can use it to
		/// learn which methods this dispatcher accepts.
		/// </summary>
		private static readonly string[] methods = {
		 "create", "update", "delete", "get"
		};
		
		/// <summary>
		/// Auto-generated method for dispatching request to the server.
		/// </summary>
		public D Dispatch(C ctx, string method, D data)
		{
			// Each case unmarshals data into the method's In type, passes its fields to the server
			// and marshals the Out result back to D; for example, "delete" with data {"id": "..."}
			// becomes server.Delete(ctx, id).
			switch (method)
			{
					case "create":
					{
						var rq = marshaller.Unmarshal<SpacesService.InCreate>(data);
						return marshaller.Marshal<SpacesService.OutCreate>(server.Create(ctx, rq.Content));
					}

					case "update":
					{
						var rq = marshaller.Unmarshal<SpacesService.InUpdate>(data);
						return marshaller.Marshal<SpacesService.OutUpdate>(server.Update(ctx, rq.Space));
					}

					case "delete":
					{
						var rq = marshaller.Unmarshal<SpacesService.InDelete>(data);
						return marshaller.Marshal<SpacesService.OutDelete>(server.Delete(ctx, rq.Id));
					}

					case "get":
					{
						// Get has no input, so data is not read.
						return marshaller.Marshal<SpacesService.OutGet>(server.Get(ctx));
					}
				
				// Any other name, including one that differs only in case, raises
				// DispatcherException with the name in its message.
				default:
					throw new IRT.DispatcherException(string.Format("Method {0} is not supported by SpacesServiceDispatcher.", method));
			}
		}
	}
	
	/// <summary>
	/// Auto-generated abstract class for implementing SpacesService server-side handler.
	/// </summary>
	public abstract class SpacesServiceServer<C, D> : SpacesServiceDispatcher<C, D>, ISpacesServiceServer<C>
	{
		/// <summary>
		/// this cannot be passed in a constructor initializer, so the base receives null and server
		/// is pointed at this instance right after, routing Dispatch to the overrides below.
		/// </summary>
		public SpacesServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null)
		{
			server = this;
		}

		
		/// <summary>
		/// Auto-generated virtual method for create.
		/// </summary>
		public virtual SpacesService.OutCreate Create(C ctx, SpaceContent content)
		{
			// An implementation that doesn't override this returns null, which Dispatch hands to
			// the marshaller as is; the other three defaults behave the same way.
			return null;
		}
		
		/// <summary>
		/// Auto-generated virtual method for update.
		/// </summary>
		public virtual SpacesService.OutUpdate Update(C ctx, Space space)
		{
			return null;
		}
		
		/// <summary>
		/// Auto-generated virtual method for delete.
		/// </summary>
		public virtual SpacesService.OutDelete Delete(C ctx, SpaceID id)
		{
			return null;
		}
		
		/// <summary>
		/// Auto-generated virtual method for get.
		/// </summary>
		public virtual SpacesService.OutGet Get(C ctx)
		{
			return null;
		}
	}
}
