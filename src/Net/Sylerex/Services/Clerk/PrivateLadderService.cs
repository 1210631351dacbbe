/*
 * Defines the request and reply messages for six ladder operations: register, retrieve one,
 * retrieve all for an app, reset info, delete and update. Each operation has two parts: an In
 * class that carries the request fields, and an abstract Out class whose nested sealed cases wrap
 * the possible results. Every class is bound to its own Json.NET converter. In converters write
 * flat objects, with ids written as strings through ToString and read back through the id type's
 * From. Out converters write an object with one property, named after the case, and read it back
 * by switching on the first property's name.
 */
#pragma warning disable 0659 // Suppress warning about Object.GetHashCode() when overriding Object.Equals()
namespace Net.Sylerex.Services.Clerk
{
    using System;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;

	/// <summary>
	/// A static container, so it holds no state. Each message type and its converter is nested
	/// here, which makes the C# names read as PrivateLadderService.InRetrieve,
	/// PrivateLadderService.OutRetrieve and so on.
	/// </summary>
	public static class PrivateLadderService
	{

	    /// <summary>
	    /// Because of this attribute, Json.NET sends every serialization of InRegisterLadder
	    /// through the converter below rather than through default property mapping. That is why
	    /// the JSON keys are the lower-case "appId" and "data" even though the properties are AppId
	    /// and Data.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(PrivateLadderService.InRegisterLadder_JsonNetConverter))]
	    public class InRegisterLadder
	    {
	        /// <summary>
	        /// The full name is the package, a dot, then the class name:
	        /// "net.sylerex.services.clerk.PrivateLadderService" + "." + "InRegisterLadder". Keep
	        /// the three strings in step when renaming.
	        /// </summary>
	        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.PrivateLadderService";
	        public static readonly string RTTI_CLASSNAME = "InRegisterLadder";
	        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.PrivateLadderService.InRegisterLadder";

	        /// <summary>
	        /// Leaves AppId and Data null. Set both before writing, because the converter calls
	        /// v.AppId.ToString() and v.Data.GetFullClassName() and would throw a
	        /// NullReferenceException on a null property.
	        /// </summary>
	        public InRegisterLadder() { }
	        /// <summary>
	        /// Stores both arguments exactly as given, with no checks. The converter's ReadJson
	        /// uses this constructor to build its result.
	        /// </summary>
	        public InRegisterLadder(Net.Sylerex.Services.Shared.AppId appId, Net.Sylerex.Services.Clerk.LadderData data)
	        {
	            this.AppId = appId;
	            this.Data = data;
	        }

	        public string GetPackageName() {
	           return RTTI_PACKAGE;
	        }
	        public string GetClassName() {
	           return RTTI_CLASSNAME;
	        }
	        /// <summary>
	        /// Returns the static constant from an instance, so code holding only an object can ask
	        /// it for its name. The register converter uses the same kind of call on Data to pick
	        /// the JSON key under "data".
	        /// </summary>
	        public string GetFullClassName() {
	           return RTTI_FULLCLASSNAME;
	        }

	        /// <summary>
	        /// On the wire this becomes the string from AppId.ToString(), and it is rebuilt with
	        /// AppId.From. A round trip therefore holds only if From accepts what ToString
	        /// produces.
	        /// </summary>
	        public Net.Sylerex.Services.Shared.AppId AppId { get; set; }
	        public Net.Sylerex.Services.Clerk.LadderData Data { get; set; }

	    }
	    /// <summary>
	    /// Produces, for example, {"appId":"&lt;AppId text&gt;","data":{"&lt;Data's full class
	    /// name&gt;":&lt;serialized Data&gt;}}. Unlike the other In converters here, the payload
	    /// sits one level deeper, inside an object keyed by a class name.
	    /// </summary>
	    public class InRegisterLadder_JsonNetConverter : JsonNetConverter<InRegisterLadder>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRegisterLadder v, Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // The id goes out as a plain JSON string, not as a nested object. A null AppId
	                // throws here, before anything after "appId" is written.
	                writer.WritePropertyName("appId"); writer.WriteValue(v.AppId.ToString());
	                // Opens a second object. This must be balanced by the inner WriteEndObject
	                // before the outer one, or the writer would close the wrong object.
	                writer.WritePropertyName("data"); writer.WriteStartObject();
	                {
	                    // The key comes from the runtime Data instance, not from a fixed literal.
	                    // The value is then serialized by whatever converter or contract the
	                    // serializer has for that Data object.
	                    writer.WritePropertyName(v.Data.GetFullClassName()); serializer.Serialize(writer, v.Data);
	                }
                    writer.WriteEndObject();
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.InRegisterLadder ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                     System.Type objectType, 
	        	                                                     PrivateLadderService.InRegisterLadder existingValue,
	                                                        	     bool hasExistingValue, 
	                                                        	     Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	// Loading the whole object into a JObject first makes the read independent of
	        	// property order, so "data" may come before "appId".
	        	var obj = JObject.Load(reader);
	            // If "appId" is absent, the JObject indexer returns null, and that null goes
	            // straight into Value<string>(). The key is not treated as optional.
	            var appId = Net.Sylerex.Services.Shared.AppId.From(obj["appId"].Value<string>());
	            // Hands the entire "data" token, wrapper object included, to the serializer as a
	            // LadderData. Whatever handles LadderData deserialization sees the class-name key.
	            var data = serializer.Deserialize<Net.Sylerex.Services.Clerk.LadderData>(obj["data"].CreateReader());
	            // Always builds a fresh instance. existingValue and hasExistingValue are ignored,
	            // so Json.NET's populate-existing behaviour has no effect on this type.
	            return new InRegisterLadder(appId, data);
	        }
	    }

	    /// <summary>
	    /// With the converter on the abstract base, any property or value typed as
	    /// OutRegisterLadder is read and written as the single-key tagged form described below.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(OutRegisterLadder_JsonNetConverter))]
	    public abstract class OutRegisterLadder
	    {
	        /// <summary>
	        /// Each case implements this by calling the visitor overload for its own type. The
	        /// caller gets the concrete case without a type test or cast.
	        /// </summary>
	        public abstract void Visit(IOutRegisterLadderVisitor visitor);
	        /// <summary>
	        /// The private constructor allows only classes nested inside OutRegisterLadder to
	        /// derive from it. The set of results is closed at these two cases, which is what the
	        /// visitor interface and the converter's branches rely on.
	        /// </summary>
	        private OutRegisterLadder() { }
	        /// <summary>
	        /// Inside OutRegisterLadder the simple name LadderId means this nested case. The
	        /// wrapped value therefore has to be spelled Net.Sylerex.Services.Clerk.LadderId in
	        /// full throughout the class.
	        /// </summary>
	        public sealed class LadderId : OutRegisterLadder
	        {
	            public LadderId(Net.Sylerex.Services.Clerk.LadderId value)
	            {
	                this.Value = value;
	            }
	            /// <summary>
	            /// The private setter means only the constructor assigns Value. From outside, a
	            /// case keeps the value it was built with.
	            /// </summary>
	            public Net.Sylerex.Services.Clerk.LadderId Value { get; private set; }
	            /// <summary>
	            /// Passing this picks the Visit(OutRegisterLadder.LadderId) overload at compile
	            /// time. Together with the virtual call, this gives double dispatch.
	            /// </summary>
	            public override void Visit(IOutRegisterLadderVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Clerk.LadderId(OutRegisterLadder.LadderId m) { return m.Value; }
	            /// <summary>
	            /// Each cast allocates a new wrapper. Two casts of the same LadderId give two
	            /// distinct objects, so compare by Value, not by reference.
	            /// </summary>
	            public static explicit operator OutRegisterLadder.LadderId(Net.Sylerex.Services.Clerk.LadderId m) { return new OutRegisterLadder.LadderId(m); }
	        }
	        /// <summary>
	        /// Wraps the shared CommonFailure type. The same-named case in each Out class here
	        /// wraps the same Net.Sylerex.Services.Shared.CommonFailure.
	        /// </summary>
	        public sealed class CommonFailure : OutRegisterLadder
	        {
	            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
	            public override void Visit(IOutRegisterLadderVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(OutRegisterLadder.CommonFailure m) { return m.Value; }
	            public static explicit operator OutRegisterLadder.CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new OutRegisterLadder.CommonFailure(m); }
	        }
	        /// <summary>
	        /// One method per case. Adding a case means adding a method here, which forces every
	        /// implementer to handle it, and also adding a branch to both converter methods with
	        /// the same tag string.
	        /// </summary>
	        public interface IOutRegisterLadderVisitor
	        {
	            void Visit(OutRegisterLadder.LadderId visitor);
	            void Visit(OutRegisterLadder.CommonFailure visitor);
	        }
	    }

	    public class OutRegisterLadder_JsonNetConverter : JsonNetConverter<OutRegisterLadder>
	    {
	        /// <summary>
	        /// Writes exactly one property whose name is the case tag. For example, a LadderId case
	        /// becomes {"LadderId":&lt;serialized Clerk.LadderId&gt;} and a failure becomes
	        /// {"CommonFailure":&lt;serialized failure&gt;}.
	        /// </summary>
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, 
	        	                           OutRegisterLadder al, 
	        	                           Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // The cases are sealed siblings, so at most one is test can match. The order
	                // of the branches changes nothing.
	                if (al is OutRegisterLadder.LadderId)
	                {
	                    // This tag string must equal the case label in ReadJson, or values written
	                    // here cannot be read back.
	                    writer.WritePropertyName("LadderId"); var pp = (al as OutRegisterLadder.LadderId).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutRegisterLadder.CommonFailure)
	                {
	                    writer.WritePropertyName("CommonFailure"); var pp = (al as OutRegisterLadder.CommonFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else
	                {
	                    // Because of the private base constructor, only a null al gets this far.
	                    // Concatenating null leaves the message ending in "type: ".
	                    throw new Exception("Unknown OutRegisterLadder type: " + al);
	                }
	            }
	            writer.WriteEndObject();
	        }

	        /// <summary>
	        /// Rebuilds the case from the tag: the name of the first property picks the case type,
	        /// and that property's value is deserialized into the wrapped type.
	        /// </summary>
	        public override PrivateLadderService.OutRegisterLadder ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                      System.Type objectType, 
	        	                                                      PrivateLadderService.OutRegisterLadder existingValue,
	                                                        	      bool hasExistingValue, 
	                                                        	      Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // First() throws InvalidOperationException on an empty object {}. Any properties
	            // after the first are ignored.
	            var prop = obj.Properties().First();
	            // The string switch compares ordinally and is case sensitive, so "ladderId" does
	            // not match "LadderId" and falls to the default branch.
	            switch (prop.Name)
	            {
	                // Here the id goes through serializer.Deserialize, whereas the In converters
	                // turn ids into strings with ToString and back with From. The two paths agree
	                // only if the serializer's handling of LadderId matches that string form.
	                case "LadderId": { var pp = serializer.Deserialize<Net.Sylerex.Services.Clerk.LadderId>(prop.Value.CreateReader()); return new PrivateLadderService.OutRegisterLadder.LadderId(pp); }
	                case "CommonFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutRegisterLadder.CommonFailure(pp); }
	                // An unrecognised tag raises a plain Exception that includes the tag, rather
	                // than returning null.
	                default: throw new Exception("Unknown OutRegisterLadder type: " + prop.Name);
	            }
	        }
	    }

	    /// <summary>
	    /// A request naming a single ladder by id. Its JSON is {"id":"&lt;LadderId text&gt;"}.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(PrivateLadderService.InRetrieve_JsonNetConverter))]
	    public class InRetrieve
	    {
	        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.PrivateLadderService";
	        public static readonly string RTTI_CLASSNAME = "InRetrieve";
	        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.PrivateLadderService.InRetrieve";

	        /// <summary>
	        /// Leaves Id null. Writing such an instance fails in the converter at Id.ToString().
	        /// </summary>
	        public InRetrieve() { }
	        public InRetrieve(Net.Sylerex.Services.Clerk.LadderId id)
	        {
	            this.Id = id;
	        }

	        public string GetPackageName() {
	           return RTTI_PACKAGE;
	        }
	        public string GetClassName() {
	           return RTTI_CLASSNAME;
	        }
	        public string GetFullClassName() {
	           return RTTI_FULLCLASSNAME;
	        }

	        /// <summary>
	        /// Written as the string from LadderId.ToString() and read back with LadderId.From. The
	        /// round trip depends on those two agreeing.
	        /// </summary>
	        public Net.Sylerex.Services.Clerk.LadderId Id { get; set; }

	    }
	    /// <summary>
	    /// Writes a flat one-property object. The delete and reset-info requests share this exact
	    /// JSON shape, so the JSON alone does not tell them apart.
	    /// </summary>
	    public class InRetrieve_JsonNetConverter : JsonNetConverter<InRetrieve>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRetrieve v, Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // A null Id throws a NullReferenceException here, after the object has already
	                // been opened on the writer.
	                writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.InRetrieve ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                               System.Type objectType, 
	        	                                               PrivateLadderService.InRetrieve existingValue,
	                                                	       bool hasExistingValue, 
	                                                	       Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // A missing "id" key gives null from the indexer, and that null goes into
	            // Value<string>(). Property names other than "id" are ignored.
	            var id = Net.Sylerex.Services.Clerk.LadderId.From(obj["id"].Value<string>());
	            return new InRetrieve(id);
	        }
	    }

	    /// <summary>
	    /// Three possible results: the ladder itself, a not-found failure, or the shared common
	    /// failure.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(OutRetrieve_JsonNetConverter))]
	    public abstract class OutRetrieve
	    {
	        public abstract void Visit(IOutRetrieveVisitor visitor);
	        /// <summary>
	        /// The private constructor closes the set at the three nested cases below. The
	        /// converter's three is branches cover every non-null value.
	        /// </summary>
	        private OutRetrieve() { }
	        /// <summary>
	        /// The case named Ladder hides the Clerk Ladder type inside this class, so the wrapped
	        /// value is written with its full namespace.
	        /// </summary>
	        public sealed class Ladder : OutRetrieve
	        {
	            public Ladder(Net.Sylerex.Services.Clerk.Ladder value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Clerk.Ladder Value { get; private set; }
	            public override void Visit(IOutRetrieveVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Clerk.Ladder(OutRetrieve.Ladder m) { return m.Value; }
	            public static explicit operator OutRetrieve.Ladder(Net.Sylerex.Services.Clerk.Ladder m) { return new OutRetrieve.Ladder(m); }
	        }
	        /// <summary>
	        /// Wraps the Clerk namespace's LadderNotFoundFailure, not the shared failure type. The
	        /// reset-info, delete and update results use this same wrapped type.
	        /// </summary>
	        public sealed class LadderNotFoundFailure : OutRetrieve
	        {
	            public LadderNotFoundFailure(Net.Sylerex.Services.Clerk.LadderNotFoundFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Clerk.LadderNotFoundFailure Value { get; private set; }
	            public override void Visit(IOutRetrieveVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Clerk.LadderNotFoundFailure(OutRetrieve.LadderNotFoundFailure m) { return m.Value; }
	            public static explicit operator OutRetrieve.LadderNotFoundFailure(Net.Sylerex.Services.Clerk.LadderNotFoundFailure m) { return new OutRetrieve.LadderNotFoundFailure(m); }
	        }
	        public sealed class CommonFailure : OutRetrieve
	        {
	            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
	            public override void Visit(IOutRetrieveVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(OutRetrieve.CommonFailure m) { return m.Value; }
	            public static explicit operator OutRetrieve.CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new OutRetrieve.CommonFailure(m); }
	        }
	        /// <summary>
	        /// Implementers must handle all three results. No default method exists, so a visitor
	        /// cannot skip the not-found case.
	        /// </summary>
	        public interface IOutRetrieveVisitor
	        {
	            void Visit(OutRetrieve.Ladder visitor);
	            void Visit(OutRetrieve.LadderNotFoundFailure visitor);
	            void Visit(OutRetrieve.CommonFailure visitor);
	        }
	    }

	    /// <summary>
	    /// Output is one of {"Ladder":…}, {"LadderNotFoundFailure":…} or {"CommonFailure":…}.
	    /// Exactly one key is written per value.
	    /// </summary>
	    public class OutRetrieve_JsonNetConverter : JsonNetConverter<OutRetrieve>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, 
	        	                           OutRetrieve al, 
	        	                           Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // Each branch first tests with is and then casts with as. The as cast cannot
	                // yield null here, because the is check has just passed.
	                if (al is OutRetrieve.Ladder)
	                {
	                    writer.WritePropertyName("Ladder"); var pp = (al as OutRetrieve.Ladder).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutRetrieve.LadderNotFoundFailure)
	                {
	                    writer.WritePropertyName("LadderNotFoundFailure"); var pp = (al as OutRetrieve.LadderNotFoundFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutRetrieve.CommonFailure)
	                {
	                    writer.WritePropertyName("CommonFailure"); var pp = (al as OutRetrieve.CommonFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else
	                {
	                    // Only a null OutRetrieve reaches this line. The private constructor rules
	                    // out any other subclass.
	                    throw new Exception("Unknown OutRetrieve type: " + al);
	                }
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.OutRetrieve ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                System.Type objectType, 
	        	                                                PrivateLadderService.OutRetrieve existingValue,
	                                                	        bool hasExistingValue, 
	                                                	        Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // An object with no properties makes First() throw. An object carrying two tags is
	            // read by the first one only.
	            var prop = obj.Properties().First();
	            switch (prop.Name)
	            {
	                // The tag names both the case and the type the payload is deserialized to. A
	                // Ladder payload is deserialized as Net.Sylerex.Services.Clerk.Ladder.
	                case "Ladder": { var pp = serializer.Deserialize<Net.Sylerex.Services.Clerk.Ladder>(prop.Value.CreateReader()); return new PrivateLadderService.OutRetrieve.Ladder(pp); }
	                case "LadderNotFoundFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Clerk.LadderNotFoundFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutRetrieve.LadderNotFoundFailure(pp); }
	                case "CommonFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutRetrieve.CommonFailure(pp); }
	                // Unknown or misspelled tags end here with an exception naming the tag.
	                default: throw new Exception("Unknown OutRetrieve type: " + prop.Name);
	            }
	        }
	    }

	    /// <summary>
	    /// A request scoped by application rather than by ladder. Its JSON is {"appId":"&lt;AppId
	    /// text&gt;"}.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(PrivateLadderService.InRetrieveAll_JsonNetConverter))]
	    public class InRetrieveAll
	    {
	        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.PrivateLadderService";
	        public static readonly string RTTI_CLASSNAME = "InRetrieveAll";
	        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.PrivateLadderService.InRetrieveAll";

	        /// <summary>
	        /// Leaves AppId null. Serializing this instance without setting it throws in the
	        /// converter.
	        /// </summary>
	        public InRetrieveAll() { }
	        public InRetrieveAll(Net.Sylerex.Services.Shared.AppId appId)
	        {
	            this.AppId = appId;
	        }

	        public string GetPackageName() {
	           return RTTI_PACKAGE;
	        }
	        public string GetClassName() {
	           return RTTI_CLASSNAME;
	        }
	        public string GetFullClassName() {
	           return RTTI_FULLCLASSNAME;
	        }

	        /// <summary>
	        /// Uses the same string form as InRegisterLadder.AppId: ToString when writing,
	        /// AppId.From when reading.
	        /// </summary>
	        public Net.Sylerex.Services.Shared.AppId AppId { get; set; }

	    }
	    public class InRetrieveAll_JsonNetConverter : JsonNetConverter<InRetrieveAll>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRetrieveAll v, Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // A null AppId fails here with a NullReferenceException.
	                writer.WritePropertyName("appId"); writer.WriteValue(v.AppId.ToString());
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.InRetrieveAll ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                  System.Type objectType, 
	        	                                                  PrivateLadderService.InRetrieveAll existingValue,
	                                                        	  bool hasExistingValue, 
	                                                        	  Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // A missing "appId" yields null from the JObject indexer, and that null goes
	            // straight into Value<string>().
	            var appId = Net.Sylerex.Services.Shared.AppId.From(obj["appId"].Value<string>());
	            return new InRetrieveAll(appId);
	        }
	    }

	    /// <summary>
	    /// Only two results: the list response or the common failure. Unlike the single-ladder
	    /// operations, there is no not-found case.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(OutRetrieveAll_JsonNetConverter))]
	    public abstract class OutRetrieveAll
	    {
	        public abstract void Visit(IOutRetrieveAllVisitor visitor);
	        /// <summary>
	        /// The private constructor closes the set at RetrieveLaddersResponse and CommonFailure,
	        /// so visitors and converters need exactly two branches.
	        /// </summary>
	        private OutRetrieveAll() { }
	        public sealed class RetrieveLaddersResponse : OutRetrieveAll
	        {
	            public RetrieveLaddersResponse(Net.Sylerex.Services.Clerk.RetrieveLaddersResponse value)
	            {
	                this.Value = value;
	            }
	            /// <summary>
	            /// Holds the Clerk RetrieveLaddersResponse exactly as given. This wrapper does not
	            /// inspect it or check it for null.
	            /// </summary>
	            public Net.Sylerex.Services.Clerk.RetrieveLaddersResponse Value { get; private set; }
	            public override void Visit(IOutRetrieveAllVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Clerk.RetrieveLaddersResponse(OutRetrieveAll.RetrieveLaddersResponse m) { return m.Value; }
	            public static explicit operator OutRetrieveAll.RetrieveLaddersResponse(Net.Sylerex.Services.Clerk.RetrieveLaddersResponse m) { return new OutRetrieveAll.RetrieveLaddersResponse(m); }
	        }
	        public sealed class CommonFailure : OutRetrieveAll
	        {
	            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
	            public override void Visit(IOutRetrieveAllVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(OutRetrieveAll.CommonFailure m) { return m.Value; }
	            public static explicit operator OutRetrieveAll.CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new OutRetrieveAll.CommonFailure(m); }
	        }
	        /// <summary>
	        /// Two methods, matching the two nested cases. A third case would need a third method
	        /// here and a matching branch in both converter methods.
	        /// </summary>
	        public interface IOutRetrieveAllVisitor
	        {
	            void Visit(OutRetrieveAll.RetrieveLaddersResponse visitor);
	            void Visit(OutRetrieveAll.CommonFailure visitor);
	        }
	    }

	    public class OutRetrieveAll_JsonNetConverter : JsonNetConverter<OutRetrieveAll>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, 
	        	                           OutRetrieveAll al, 
	        	                           Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // The tag written for the success case is the class name
	                // "RetrieveLaddersResponse", the same text the reader matches.
	                if (al is OutRetrieveAll.RetrieveLaddersResponse)
	                {
	                    writer.WritePropertyName("RetrieveLaddersResponse"); var pp = (al as OutRetrieveAll.RetrieveLaddersResponse).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutRetrieveAll.CommonFailure)
	                {
	                    writer.WritePropertyName("CommonFailure"); var pp = (al as OutRetrieveAll.CommonFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else
	                {
	                    // Reachable only for a null value, because no other subclass can exist.
	                    throw new Exception("Unknown OutRetrieveAll type: " + al);
	                }
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.OutRetrieveAll ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                   System.Type objectType, 
	        	                                                   PrivateLadderService.OutRetrieveAll existingValue,
	                                                        	   bool hasExistingValue, 
	                                                        	   Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // Reads only the first property. An empty object throws, and any extra keys are
	            // silently dropped.
	            var prop = obj.Properties().First();
	            switch (prop.Name)
	            {
	                // Deserializes the tagged value as
	                // Net.Sylerex.Services.Clerk.RetrieveLaddersResponse and wraps it in the case
	                // of the same name.
	                case "RetrieveLaddersResponse": { var pp = serializer.Deserialize<Net.Sylerex.Services.Clerk.RetrieveLaddersResponse>(prop.Value.CreateReader()); return new PrivateLadderService.OutRetrieveAll.RetrieveLaddersResponse(pp); }
	                case "CommonFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutRetrieveAll.CommonFailure(pp); }
	                // Any other tag, including a differently cased "retrieveLaddersResponse",
	                // raises an exception.
	                default: throw new Exception("Unknown OutRetrieveAll type: " + prop.Name);
	            }
	        }
	    }

	    /// <summary>
	    /// Asks for the reset information of one ladder, identified by LadderId. Its JSON shape is
	    /// the same as InRetrieve's.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(PrivateLadderService.InResetInfo_JsonNetConverter))]
	    public class InResetInfo
	    {
	        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.PrivateLadderService";
	        public static readonly string RTTI_CLASSNAME = "InResetInfo";
	        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.PrivateLadderService.InResetInfo";

	        /// <summary>
	        /// Leaves Id null until it is set. The converter needs a non-null Id.
	        /// </summary>
	        public InResetInfo() { }
	        public InResetInfo(Net.Sylerex.Services.Clerk.LadderId id)
	        {
	            this.Id = id;
	        }

	        public string GetPackageName() {
	           return RTTI_PACKAGE;
	        }
	        public string GetClassName() {
	           return RTTI_CLASSNAME;
	        }
	        public string GetFullClassName() {
	           return RTTI_FULLCLASSNAME;
	        }

	        /// <summary>
	        /// The only field. It is written with ToString and read with LadderId.From.
	        /// </summary>
	        public Net.Sylerex.Services.Clerk.LadderId Id { get; set; }

	    }
	    public class InResetInfo_JsonNetConverter : JsonNetConverter<InResetInfo>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InResetInfo v, Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // A null Id throws here with a NullReferenceException.
	                writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.InResetInfo ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                               System.Type objectType, 
	        	                                               PrivateLadderService.InResetInfo existingValue,
	                                                	       bool hasExistingValue, 
	                                                	       Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // Property order and any extra keys do not matter, because only "id" is looked up
	            // in the loaded JObject.
	            var id = Net.Sylerex.Services.Clerk.LadderId.From(obj["id"].Value<string>());
	            return new InResetInfo(id);
	        }
	    }

	    /// <summary>
	    /// Either the ladder's reset period, a not-found failure, or the shared failure.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(OutResetInfo_JsonNetConverter))]
	    public abstract class OutResetInfo
	    {
	        public abstract void Visit(IOutResetInfoVisitor visitor);
	        /// <summary>
	        /// The private constructor limits the cases to the three nested below, so the
	        /// three-branch converter is complete for non-null values.
	        /// </summary>
	        private OutResetInfo() { }
	        /// <summary>
	        /// Inside OutResetInfo this name is the case class. The Clerk LadderResetPeriod value
	        /// type is therefore written with its full namespace.
	        /// </summary>
	        public sealed class LadderResetPeriod : OutResetInfo
	        {
	            public LadderResetPeriod(Net.Sylerex.Services.Clerk.LadderResetPeriod value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Clerk.LadderResetPeriod Value { get; private set; }
	            public override void Visit(IOutResetInfoVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Clerk.LadderResetPeriod(OutResetInfo.LadderResetPeriod m) { return m.Value; }
	            public static explicit operator OutResetInfo.LadderResetPeriod(Net.Sylerex.Services.Clerk.LadderResetPeriod m) { return new OutResetInfo.LadderResetPeriod(m); }
	        }
	        public sealed class LadderNotFoundFailure : OutResetInfo
	        {
	            public LadderNotFoundFailure(Net.Sylerex.Services.Clerk.LadderNotFoundFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Clerk.LadderNotFoundFailure Value { get; private set; }
	            public override void Visit(IOutResetInfoVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Clerk.LadderNotFoundFailure(OutResetInfo.LadderNotFoundFailure m) { return m.Value; }
	            public static explicit operator OutResetInfo.LadderNotFoundFailure(Net.Sylerex.Services.Clerk.LadderNotFoundFailure m) { return new OutResetInfo.LadderNotFoundFailure(m); }
	        }
	        public sealed class CommonFailure : OutResetInfo
	        {
	            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
	            public override void Visit(IOutResetInfoVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(OutResetInfo.CommonFailure m) { return m.Value; }
	            public static explicit operator OutResetInfo.CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new OutResetInfo.CommonFailure(m); }
	        }
	        /// <summary>
	        /// Handles the three reset-info results. Any new case needs a method here and a tag
	        /// branch in both converter methods.
	        /// </summary>
	        public interface IOutResetInfoVisitor
	        {
	            void Visit(OutResetInfo.LadderResetPeriod visitor);
	            void Visit(OutResetInfo.LadderNotFoundFailure visitor);
	            void Visit(OutResetInfo.CommonFailure visitor);
	        }
	    }

	    /// <summary>
	    /// Writes {"LadderResetPeriod":…}, {"LadderNotFoundFailure":…} or {"CommonFailure":…}. The
	    /// payload is produced by serializer.Serialize on the wrapped value.
	    /// </summary>
	    public class OutResetInfo_JsonNetConverter : JsonNetConverter<OutResetInfo>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, 
	        	                           OutResetInfo al, 
	        	                           Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // The sealed cases are disjoint, so reordering these tests changes nothing.
	                if (al is OutResetInfo.LadderResetPeriod)
	                {
	                    writer.WritePropertyName("LadderResetPeriod"); var pp = (al as OutResetInfo.LadderResetPeriod).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutResetInfo.LadderNotFoundFailure)
	                {
	                    writer.WritePropertyName("LadderNotFoundFailure"); var pp = (al as OutResetInfo.LadderNotFoundFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutResetInfo.CommonFailure)
	                {
	                    writer.WritePropertyName("CommonFailure"); var pp = (al as OutResetInfo.CommonFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else
	                {
	                    // Only a null value arrives here, and its message ends after "type: ".
	                    throw new Exception("Unknown OutResetInfo type: " + al);
	                }
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.OutResetInfo ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                System.Type objectType, 
	        	                                                PrivateLadderService.OutResetInfo existingValue,
	                                                	        bool hasExistingValue, 
	                                                	        Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // First() throws on an empty object. Only the first tag is used.
	            var prop = obj.Properties().First();
	            switch (prop.Name)
	            {
	                // Deserializes the payload as Net.Sylerex.Services.Clerk.LadderResetPeriod and
	                // wraps it in the matching case.
	                case "LadderResetPeriod": { var pp = serializer.Deserialize<Net.Sylerex.Services.Clerk.LadderResetPeriod>(prop.Value.CreateReader()); return new PrivateLadderService.OutResetInfo.LadderResetPeriod(pp); }
	                case "LadderNotFoundFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Clerk.LadderNotFoundFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutResetInfo.LadderNotFoundFailure(pp); }
	                case "CommonFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutResetInfo.CommonFailure(pp); }
	                // An unknown tag raises an exception carrying the tag text.
	                default: throw new Exception("Unknown OutResetInfo type: " + prop.Name);
	            }
	        }
	    }

	    /// <summary>
	    /// A delete request naming one ladder by id. Its JSON is the same {"id":"…"} shape as the
	    /// retrieve and reset-info requests.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(PrivateLadderService.InDeleteLadder_JsonNetConverter))]
	    public class InDeleteLadder
	    {
	        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.PrivateLadderService";
	        public static readonly string RTTI_CLASSNAME = "InDeleteLadder";
	        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.PrivateLadderService.InDeleteLadder";

	        public InDeleteLadder() { }
	        /// <summary>
	        /// Stores the id unchecked. A null id is accepted here but fails later, when written.
	        /// </summary>
	        public InDeleteLadder(Net.Sylerex.Services.Clerk.LadderId id)
	        {
	            this.Id = id;
	        }

	        public string GetPackageName() {
	           return RTTI_PACKAGE;
	        }
	        public string GetClassName() {
	           return RTTI_CLASSNAME;
	        }
	        public string GetFullClassName() {
	           return RTTI_FULLCLASSNAME;
	        }

	        /// <summary>
	        /// Written as a string through ToString and parsed back with LadderId.From.
	        /// </summary>
	        public Net.Sylerex.Services.Clerk.LadderId Id { get; set; }

	    }
	    public class InDeleteLadder_JsonNetConverter : JsonNetConverter<InDeleteLadder>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InDeleteLadder v, Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // A null Id throws here.
	                writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.InDeleteLadder ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                   System.Type objectType, 
	        	                                                   PrivateLadderService.InDeleteLadder existingValue,
	                                                        	   bool hasExistingValue, 
	                                                        	   Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // Ignores every key except "id". A missing "id" gives null from the indexer.
	            var id = Net.Sylerex.Services.Clerk.LadderId.From(obj["id"].Value<string>());
	            return new InDeleteLadder(id);
	        }
	    }

	    /// <summary>
	    /// A delete either succeeds with the shared CommonSuccess, or fails with not-found or the
	    /// common failure. No ladder data comes back.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(OutDeleteLadder_JsonNetConverter))]
	    public abstract class OutDeleteLadder
	    {
	        public abstract void Visit(IOutDeleteLadderVisitor visitor);
	        /// <summary>
	        /// The private constructor closes the set at CommonSuccess, LadderNotFoundFailure and
	        /// CommonFailure.
	        /// </summary>
	        private OutDeleteLadder() { }
	        /// <summary>
	        /// Wraps Net.Sylerex.Services.Shared.CommonSuccess. OutUpdateLadder reuses the same
	        /// value type but has its own separate case class.
	        /// </summary>
	        public sealed class CommonSuccess : OutDeleteLadder
	        {
	            public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
	            public override void Visit(IOutDeleteLadderVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(OutDeleteLadder.CommonSuccess m) { return m.Value; }
	            public static explicit operator OutDeleteLadder.CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) { return new OutDeleteLadder.CommonSuccess(m); }
	        }
	        public sealed class LadderNotFoundFailure : OutDeleteLadder
	        {
	            public LadderNotFoundFailure(Net.Sylerex.Services.Clerk.LadderNotFoundFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Clerk.LadderNotFoundFailure Value { get; private set; }
	            public override void Visit(IOutDeleteLadderVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Clerk.LadderNotFoundFailure(OutDeleteLadder.LadderNotFoundFailure m) { return m.Value; }
	            public static explicit operator OutDeleteLadder.LadderNotFoundFailure(Net.Sylerex.Services.Clerk.LadderNotFoundFailure m) { return new OutDeleteLadder.LadderNotFoundFailure(m); }
	        }
	        public sealed class CommonFailure : OutDeleteLadder
	        {
	            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
	            public override void Visit(IOutDeleteLadderVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(OutDeleteLadder.CommonFailure m) { return m.Value; }
	            public static explicit operator OutDeleteLadder.CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new OutDeleteLadder.CommonFailure(m); }
	        }
	        /// <summary>
	        /// Three methods, one per case. Implementers cannot ignore any of the three outcomes.
	        /// </summary>
	        public interface IOutDeleteLadderVisitor
	        {
	            void Visit(OutDeleteLadder.CommonSuccess visitor);
	            void Visit(OutDeleteLadder.LadderNotFoundFailure visitor);
	            void Visit(OutDeleteLadder.CommonFailure visitor);
	        }
	    }

	    public class OutDeleteLadder_JsonNetConverter : JsonNetConverter<OutDeleteLadder>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, 
	        	                           OutDeleteLadder al, 
	        	                           Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // The tag for success is "CommonSuccess", which matches the case label
	                // ReadJson switches on.
	                if (al is OutDeleteLadder.CommonSuccess)
	                {
	                    writer.WritePropertyName("CommonSuccess"); var pp = (al as OutDeleteLadder.CommonSuccess).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutDeleteLadder.LadderNotFoundFailure)
	                {
	                    writer.WritePropertyName("LadderNotFoundFailure"); var pp = (al as OutDeleteLadder.LadderNotFoundFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutDeleteLadder.CommonFailure)
	                {
	                    writer.WritePropertyName("CommonFailure"); var pp = (al as OutDeleteLadder.CommonFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else
	                {
	                    // Reached only when the value is null, because the cases are closed.
	                    throw new Exception("Unknown OutDeleteLadder type: " + al);
	                }
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.OutDeleteLadder ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                    System.Type objectType, 
	        	                                                    PrivateLadderService.OutDeleteLadder existingValue,
	                                                        	    bool hasExistingValue, 
	                                                        	    Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // Only the first property is considered. An empty object throws
	            // InvalidOperationException.
	            var prop = obj.Properties().First();
	            switch (prop.Name)
	            {
	                // The success payload is deserialized as Shared.CommonSuccess before it is
	                // wrapped.
	                case "CommonSuccess": { var pp = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader()); return new PrivateLadderService.OutDeleteLadder.CommonSuccess(pp); }
	                case "LadderNotFoundFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Clerk.LadderNotFoundFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutDeleteLadder.LadderNotFoundFailure(pp); }
	                case "CommonFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutDeleteLadder.CommonFailure(pp); }
	                // An unrecognised tag throws an exception that includes the tag.
	                default: throw new Exception("Unknown OutDeleteLadder type: " + prop.Name);
	            }
	        }
	    }

	    /// <summary>
	    /// An update request: the ladder's id plus an UpdateLadderData payload holding the changes.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(PrivateLadderService.InUpdateLadder_JsonNetConverter))]
	    public class InUpdateLadder
	    {
	        public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk.PrivateLadderService";
	        public static readonly string RTTI_CLASSNAME = "InUpdateLadder";
	        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.PrivateLadderService.InUpdateLadder";

	        public InUpdateLadder() { }
	        /// <summary>
	        /// Stores both values unchecked. The converter later needs Id to be non-null.
	        /// </summary>
	        public InUpdateLadder(Net.Sylerex.Services.Clerk.LadderId id, Net.Sylerex.Services.Clerk.UpdateLadderData payload)
	        {
	            this.Id = id;
	            this.Payload = payload;
	        }

	        public string GetPackageName() {
	           return RTTI_PACKAGE;
	        }
	        public string GetClassName() {
	           return RTTI_CLASSNAME;
	        }
	        public string GetFullClassName() {
	           return RTTI_FULLCLASSNAME;
	        }

	        public Net.Sylerex.Services.Clerk.LadderId Id { get; set; }
	        /// <summary>
	        /// Serialized directly under "payload", without the class-name wrapper that
	        /// InRegisterLadder puts around Data.
	        /// </summary>
	        public Net.Sylerex.Services.Clerk.UpdateLadderData Payload { get; set; }

	    }
	    public class InUpdateLadder_JsonNetConverter : JsonNetConverter<InUpdateLadder>
	    {
	        /// <summary>
	        /// Produces {"id":"&lt;LadderId text&gt;","payload":&lt;serialized
	        /// UpdateLadderData&gt;}.
	        /// </summary>
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUpdateLadder v, Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // A null Id throws a NullReferenceException here, before "payload" is written.
	                writer.WritePropertyName("id"); writer.WriteValue(v.Id.ToString());
	                // Whatever the serializer makes of the payload goes directly under "payload".
	                // A null Payload is handed to serializer.Serialize as is.
	                writer.WritePropertyName("payload"); serializer.Serialize(writer, v.Payload);
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.InUpdateLadder ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                   System.Type objectType, 
	        	                                                   PrivateLadderService.InUpdateLadder existingValue,
	                                                        	   bool hasExistingValue, 
	                                                        	   Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // The id uses the same string round trip as the other In messages, through
	            // LadderId.From.
	            var id = Net.Sylerex.Services.Clerk.LadderId.From(obj["id"].Value<string>());
	            // If "payload" is missing, the indexer returns null and CreateReader() is called
	            // on that null reference.
	            var payload = serializer.Deserialize<Net.Sylerex.Services.Clerk.UpdateLadderData>(obj["payload"].CreateReader());
	            // Builds a fresh request. Any existingValue passed in by Json.NET is ignored.
	            return new InUpdateLadder(id, payload);
	        }
	    }

	    /// <summary>
	    /// The same three outcomes as deleting: shared success, not-found or common failure. It is
	    /// still a distinct type with its own visitor.
	    /// </summary>
	    [Newtonsoft.Json.JsonConverter(typeof(OutUpdateLadder_JsonNetConverter))]
	    public abstract class OutUpdateLadder
	    {
	        public abstract void Visit(IOutUpdateLadderVisitor visitor);
	        /// <summary>
	        /// Only these nested classes can inherit, which keeps the three-case visitor and both
	        /// converter methods complete.
	        /// </summary>
	        private OutUpdateLadder() { }
	        /// <summary>
	        /// Wraps Shared.CommonSuccess. Its explicit operators convert to and from that value
	        /// type, and each conversion into the case allocates a new wrapper.
	        /// </summary>
	        public sealed class CommonSuccess : OutUpdateLadder
	        {
	            public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
	            public override void Visit(IOutUpdateLadderVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(OutUpdateLadder.CommonSuccess m) { return m.Value; }
	            public static explicit operator OutUpdateLadder.CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) { return new OutUpdateLadder.CommonSuccess(m); }
	        }
	        public sealed class LadderNotFoundFailure : OutUpdateLadder
	        {
	            public LadderNotFoundFailure(Net.Sylerex.Services.Clerk.LadderNotFoundFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Clerk.LadderNotFoundFailure Value { get; private set; }
	            public override void Visit(IOutUpdateLadderVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Clerk.LadderNotFoundFailure(OutUpdateLadder.LadderNotFoundFailure m) { return m.Value; }
	            public static explicit operator OutUpdateLadder.LadderNotFoundFailure(Net.Sylerex.Services.Clerk.LadderNotFoundFailure m) { return new OutUpdateLadder.LadderNotFoundFailure(m); }
	        }
	        public sealed class CommonFailure : OutUpdateLadder
	        {
	            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
	            {
	                this.Value = value;
	            }
	            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
	            public override void Visit(IOutUpdateLadderVisitor visitor) { visitor.Visit(this); }
	            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(OutUpdateLadder.CommonFailure m) { return m.Value; }
	            public static explicit operator OutUpdateLadder.CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new OutUpdateLadder.CommonFailure(m); }
	        }
	        /// <summary>
	        /// Must be implemented separately from IOutDeleteLadderVisitor, even though the case
	        /// names match.
	        /// </summary>
	        public interface IOutUpdateLadderVisitor
	        {
	            void Visit(OutUpdateLadder.CommonSuccess visitor);
	            void Visit(OutUpdateLadder.LadderNotFoundFailure visitor);
	            void Visit(OutUpdateLadder.CommonFailure visitor);
	        }
	    }

	    /// <summary>
	    /// The tags and payload types are the same as for OutDeleteLadder, so the JSON of a delete
	    /// result and an update result look alike.
	    /// </summary>
	    public class OutUpdateLadder_JsonNetConverter : JsonNetConverter<OutUpdateLadder>
	    {
	        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, 
	        	                           OutUpdateLadder al, 
	        	                           Newtonsoft.Json.JsonSerializer serializer)
	        {
	            writer.WriteStartObject();
	            {
	                // The cases are sealed and disjoint, so at most one branch runs for any value.
	                if (al is OutUpdateLadder.CommonSuccess)
	                {
	                    writer.WritePropertyName("CommonSuccess"); var pp = (al as OutUpdateLadder.CommonSuccess).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutUpdateLadder.LadderNotFoundFailure)
	                {
	                    writer.WritePropertyName("LadderNotFoundFailure"); var pp = (al as OutUpdateLadder.LadderNotFoundFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else if (al is OutUpdateLadder.CommonFailure)
	                {
	                    writer.WritePropertyName("CommonFailure"); var pp = (al as OutUpdateLadder.CommonFailure).Value; serializer.Serialize(writer, pp);
	                }
	                else
	                {
	                    // Only a null OutUpdateLadder can reach this throw.
	                    throw new Exception("Unknown OutUpdateLadder type: " + al);
	                }
	            }
	            writer.WriteEndObject();
	        }

	        public override PrivateLadderService.OutUpdateLadder ReadJson(Newtonsoft.Json.JsonReader reader, 
	        	                                                    System.Type objectType, 
	        	                                                    PrivateLadderService.OutUpdateLadder existingValue,
	                                                        	    bool hasExistingValue, 
	                                                        	    Newtonsoft.Json.JsonSerializer serializer)
	        {
	        	var obj = JObject.Load(reader);
	            // First() fails on {}. Keys after the first are ignored.
	            var prop = obj.Properties().First();
	            switch (prop.Name)
	            {
	                // The "CommonSuccess" tag is deserialized as Shared.CommonSuccess and wrapped
	                // in OutUpdateLadder.CommonSuccess.
	                case "CommonSuccess": { var pp = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(prop.Value.CreateReader()); return new PrivateLadderService.OutUpdateLadder.CommonSuccess(pp); }
	                case "LadderNotFoundFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Clerk.LadderNotFoundFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutUpdateLadder.LadderNotFoundFailure(pp); }
	                case "CommonFailure": { var pp = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader()); return new PrivateLadderService.OutUpdateLadder.CommonFailure(pp); }
	                // Tags are matched exactly and are case sensitive. Anything else raises an
	                // exception naming the tag.
	                default: throw new Exception("Unknown OutUpdateLadder type: " + prop.Name);
	            }
	        }
	    }

	}
}
