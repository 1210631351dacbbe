/*
 * Defines the request (In…) and response (Out…) messages of a flow service and their JSON encoding
 * with Newtonsoft.Json, covering create, update, delete, get, get-all, get-promotions, promote and
 * demote calls. Each request type is a property bag carrying package and class-name strings, and
 * its JsonConverter attribute sends Json.NET to a sibling converter that writes identifiers and
 * sort values as strings and leaves out unset optional fields. Each response type is a two-case
 * union: a private constructor keeps subclasses nested, a visitor interface dispatches on the
 * case, and the converter encodes the case as a one-property object keyed by the case name.
 * Reading reverses this: request converters rebuild identifiers through From factories, and
 * response converters switch on the first property name and throw on an unknown one.
 */
using System;
using IRTMarshaller = IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    public static partial class FlowService
    {
        [Newtonsoft.Json.JsonConverter(typeof(InCreate_JsonNetConverter))]
        public partial class InCreate
        {
            /// <summary>
            /// Leaves App and Data at their defaults; InCreate_JsonNetConverter.ReadJson never uses
            /// this constructor and always builds instances through the two-argument one below.
            /// </summary>
            public InCreate() {}
            /// <summary>
            /// Stores both arguments as given, with no checks; WriteJson later calls App.ToString()
            /// and Data.GetFullClassName() directly, so both must be non-null before an InCreate is
            /// serialized.
            /// </summary>
            public InCreate(AppID app, FlowData data)
            {
                this.App = app;
                this.Data = data;
            }

            /// <summary>
            /// Package and class name are kept as separate strings and joined in
            /// RTTI_FULLCLASSNAME; every request type in FlowService repeats this same package
            /// string and differs only in its class name.
            /// </summary>
            public readonly static string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowService";
            public readonly static string RTTI_CLASSNAME = "InCreate";
            /// <summary>
            /// The full name is the package, a dot and the class name:
            /// "net.sylerex.octopus.apps.FlowService" + "." + "InCreate". If the type is renamed,
            /// all three strings must change together.
            /// </summary>
            public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowService.InCreate";
            
            /// <summary>
            /// These getters return the static strings, so every instance reports the same names
            /// whatever its property values are.
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /// <summary>
            /// Sent as the text of App.ToString() under "app" and rebuilt with AppID.From, so
            /// ToString and From must agree for a value to survive a round trip.
            /// </summary>
            public AppID App { get; set; }

            /// <summary>
            /// Unlike App, Data is not flattened to text: it is serialized as nested JSON inside an
            /// extra object whose single key is Data.GetFullClassName().
            /// </summary>
            public FlowData Data { get; set; }
        }
        public partial class InCreate_JsonNetConverter : IRTMarshaller.JsonNetConverter<InCreate>
        {
            /// <summary>
            /// Produces {"app": &lt;App text&gt;, "data": {&lt;Data full class name&gt;: &lt;Data
            /// as serialized&gt;}}; the inner wrapper puts the full class name of the data next to
            /// its serialized body.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("data");
                // This second WriteStartObject opens the wrapper; it is closed by the first of the
                // two WriteEndObject calls below, and the outer request object by the second.
                writer.WriteStartObject();
                // If Data is null this call throws after "data" and the wrapper's start have
                // already been written, leaving both objects open in the writer.
                writer.WritePropertyName(v.Data.GetFullClassName());
                // The serializer picks the converter for FlowData itself; the property name
                // written just above becomes the key for this value.
                serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
                writer.WriteEndObject();
            }

            /// <summary>
            /// Loads the whole input into a JObject first, so "app" and "data" are found by key and
            /// may appear in either order.
            /// </summary>
            public override InCreate ReadJson(JsonReader reader, Type objectType, InCreate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                // The whole "data" object, wrapper key included, is handed to
                // Deserialize<FlowData>; nothing here strips the wrapper written by WriteJson, so
                // reading back depends on FlowData's own deserialization accepting that keyed
                // form. A missing "data" key yields a null token and CreateReader then throws
                // NullReferenceException.
                var resData = new InCreate(
        
                    AppID.From((string)jObject["app"])
                ,
                    serializer.Deserialize<FlowData>(jObject["data"].CreateReader())
                    )
        ;
                
                return resData;
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(OutCreate_JsonNetConverter))]
        public abstract partial class OutCreate
        {
            /// <summary>
            /// Each case overrides this to call the visitor overload for its own type, so callers
            /// branch over the cases without type tests or casts.
            /// </summary>
            public abstract void Visit(IOutCreateVisitor visitor);

            /// <summary>
            /// Private, so only types nested inside OutCreate can derive from it; FlowID and
            /// BasicFailure below are the two cases the visitor and the converter handle.
            /// </summary>
            private OutCreate() {}

            /// <summary>
            /// An implementation must supply a method for each case; adding a case means adding a
            /// method here, which every implementer then has to provide before it compiles again.
            /// </summary>
            public interface IOutCreateVisitor
        {
                    void Visit(FlowService.OutCreate.FlowID visitor);
                    void Visit(FlowService.OutCreate.BasicFailure visitor);
                            }
            
            
                public sealed partial class FlowID : OutCreate
                {
                    /// <summary>
                    /// The case class and its payload type share the name FlowID, so the payload
                    /// type is spelled with its full namespace to point at the namespace-level
                    /// FlowID.
                    /// </summary>
                    public FlowID(Net.Sylerex.Octopus.Apps.FlowID value) { Value = value; }
                    /// <summary>
                    /// Set only by the constructor in the shown code; the private setter keeps
                    /// outside code from replacing the wrapped payload.
                    /// </summary>
                    public Net.Sylerex.Octopus.Apps.FlowID Value { get; private set; }

                    /// <summary>
                    /// Inside the FlowID case, this has static type OutCreate.FlowID, so
                    /// visitor.Visit(this) binds at compile time to the FlowID overload of
                    /// IOutCreateVisitor.
                    /// </summary>
                    public override void Visit(IOutCreateVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    /// <summary>
                    /// Unwraps the payload; calling it on a null case reference throws
                    /// NullReferenceException when Value is read.
                    /// </summary>
                    public static explicit operator Net.Sylerex.Octopus.Apps.FlowID(FlowService.OutCreate.FlowID m)
                    {
                        return m.Value;
                    }

                    /// <summary>
                    /// Wraps any payload, null included, in a new case object; each conversion
                    /// allocates a fresh wrapper, so two conversions of one payload are different
                    /// objects.
                    /// </summary>
                    public static explicit operator FlowService.OutCreate.FlowID(Net.Sylerex.Octopus.Apps.FlowID m)
                    {
                        return new FlowService.OutCreate.FlowID(m);
                    }
                }
                
                
                public sealed partial class BasicFailure : OutCreate
                {
                    /// <summary>
                    /// Failure case of create; it holds the shared BasicFailure type from the
                    /// Common namespace, the same failure payload every Out union in this file
                    /// wraps.
                    /// </summary>
                    public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                    public override void Visit(IOutCreateVisitor visitor)
                    {
                        // Binds to the BasicFailure overload, for the same compile-time reason as
                        // in the FlowID case.
                        visitor.Visit(this);
                    }

                    /// <summary>
                    /// Same unwrap and wrap pair as in the FlowID case, here for the failure
                    /// payload.
                    /// </summary>
                    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FlowService.OutCreate.BasicFailure m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutCreate.BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                    {
                        return new FlowService.OutCreate.BasicFailure(m);
                    }
                }
                }
        public partial class OutCreate_JsonNetConverter : IRTMarshaller.JsonNetConverter<OutCreate>
        {
            /// <summary>
            /// Writes the case as an object with one property whose name is the case tag and whose
            /// value is the payload, e.g. a FlowID case becomes {"FlowID": &lt;payload&gt;};
            /// ReadJson expects that tag as the first property.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutCreate al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
            
                // The is tests run in order; a null al fails both and reaches the throw below.
                if (al is OutCreate.FlowID)
                {
                    writer.WritePropertyName("FlowID");
                    var result = ((OutCreate.FlowID)al).Value;
                    // The payload is serialized by the serializer, so its JSON form comes from
                    // whatever converter or contract the payload type has.
                    serializer.Serialize(writer, result);
                
                }
                 else       if (al is OutCreate.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var result = ((OutCreate.BasicFailure)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else {
                    // Reached for a null value or any OutCreate subclass other than the two cases;
                    // the message appends al's ToString text.
                    throw new Exception("Unknown OutCreate type: " + al);
                }
                writer.WriteEndObject();
            }
            /// <summary>
            /// Reads only the first property: {"BasicFailure": {...}, "x": 1} yields a BasicFailure
            /// case and ignores "x". An empty object makes First() throw InvalidOperationException.
            /// </summary>
            public override OutCreate ReadJson(JsonReader reader, Type objectType, OutCreate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var jProperty = jObject.Properties().First();
                
                // The tags must match the names WriteJson writes exactly; string switch matching
                // is ordinal and case-sensitive, so "flowid" falls through to default.
                switch (jProperty.Name)
                {
                    
                    case "FlowID": 
                        // This converter is nested in FlowService, not in OutCreate. The bare name
                        // FlowID therefore resolves to the namespace-level
                        // Net.Sylerex.Octopus.Apps.FlowID payload type, not to the
                        // OutCreate.FlowID case class.
                        var data0 = serializer.Deserialize<FlowID>(jProperty.Value.CreateReader());
                        // The case wraps whatever Deserialize returned, without checking it.
                        return new OutCreate.FlowID(data0);
                    case "BasicFailure": 
                        // Common is not imported by any using directive in this file, so the
                        // failure payload is spelled with its full namespace.
                        var data1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jProperty.Value.CreateReader());
                        return new OutCreate.BasicFailure(data1);
                    default:
                        // An unknown tag throws a plain System.Exception that names the tag,
                        // rather than returning null.
                        throw new Exception("Unknown OutCreate type: " + jProperty.Name);
                }
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(InUpdate_JsonNetConverter))]
        public partial class InUpdate
        {
            /// <summary>
            /// Leaves Flow at its default; ReadJson uses the one-argument constructor instead.
            /// </summary>
            public InUpdate() {}
            /// <summary>
            /// Stores the flow as given; a null flow is later passed straight to the serializer.
            /// </summary>
            public InUpdate(AppFlow flow)
            {
                this.Flow = flow;
            }

            /// <summary>
            /// Same package string as the other request types; only the class name differs.
            /// </summary>
            public readonly static string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowService";
            public readonly static string RTTI_CLASSNAME = "InUpdate";
            public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowService.InUpdate";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /// <summary>
            /// Serialized as nested JSON under "flow" through the serializer, whereas identifier
            /// fields elsewhere in this file are flattened to strings.
            /// </summary>
            public AppFlow Flow { get; set; }
        }
        public partial class InUpdate_JsonNetConverter : IRTMarshaller.JsonNetConverter<InUpdate>
        {
            /// <summary>
            /// Produces {"flow": &lt;Flow as serialized&gt;}; a null Flow goes straight to
            /// serializer.Serialize, which Json.NET writes as a JSON null.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("flow");
                serializer.Serialize(writer, v.Flow);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Requires a "flow" key: a missing one yields a null token from the indexer and
            /// CreateReader then throws NullReferenceException.
            /// </summary>
            public override InUpdate ReadJson(JsonReader reader, Type objectType, InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var resData = new InUpdate(
        
                    serializer.Deserialize<AppFlow>(jObject["flow"].CreateReader())
                    )
        ;
                
                return resData;
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(OutUpdate_JsonNetConverter))]
        public abstract partial class OutUpdate
        {
            /// <summary>
            /// Same dispatch pattern as OutCreate, with a success case in place of the FlowID case.
            /// </summary>
            public abstract void Visit(IOutUpdateVisitor visitor);

            /// <summary>
            /// Private so that only the two nested cases derive from OutUpdate.
            /// </summary>
            private OutUpdate() {}

            /// <summary>
            /// One method per case, BasicSuccess and BasicFailure; callers implement both to handle
            /// every update result.
            /// </summary>
            public interface IOutUpdateVisitor
        {
                    void Visit(FlowService.OutUpdate.BasicSuccess visitor);
                    void Visit(FlowService.OutUpdate.BasicFailure visitor);
                            }
            
            
                public sealed partial class BasicSuccess : OutUpdate
                {
                    /// <summary>
                    /// Wraps the Common BasicSuccess payload; OutUpdate, OutDelete and OutDemote
                    /// all use this same success and failure pair.
                    /// </summary>
                    public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                    public override void Visit(IOutUpdateVisitor visitor)
                    {
                        // Binds to the BasicSuccess overload because this has the concrete case
                        // type here.
                        visitor.Visit(this);
                    }

                    /// <summary>
                    /// Unwraps to the Common payload; a null case reference throws
                    /// NullReferenceException.
                    /// </summary>
                    public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(FlowService.OutUpdate.BasicSuccess m)
                    {
                        return m.Value;
                    }

                    /// <summary>
                    /// Wraps the payload in a new case object each time it is used.
                    /// </summary>
                    public static explicit operator FlowService.OutUpdate.BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
                    {
                        return new FlowService.OutUpdate.BasicSuccess(m);
                    }
                }
                
                
                public sealed partial class BasicFailure : OutUpdate
                {
                    /// <summary>
                    /// Failure case of update, holding the shared Common failure payload.
                    /// </summary>
                    public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                    public override void Visit(IOutUpdateVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FlowService.OutUpdate.BasicFailure m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutUpdate.BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                    {
                        return new FlowService.OutUpdate.BasicFailure(m);
                    }
                }
                }
        public partial class OutUpdate_JsonNetConverter : IRTMarshaller.JsonNetConverter<OutUpdate>
        {
            /// <summary>
            /// Encodes {"BasicSuccess": &lt;payload&gt;} or {"BasicFailure": &lt;payload&gt;}; each
            /// tag is the case class name.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUpdate al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
            
                // Order of the is tests does not change the result here, since a value can be only
                // one of the two sealed cases; null fails both.
                if (al is OutUpdate.BasicSuccess)
                {
                    writer.WritePropertyName("BasicSuccess");
                    var result = ((OutUpdate.BasicSuccess)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else       if (al is OutUpdate.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var result = ((OutUpdate.BasicFailure)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else {
                    // The start of the object has already been written when this is reached, and
                    // the exception message carries al's ToString text.
                    throw new Exception("Unknown OutUpdate type: " + al);
                }
                writer.WriteEndObject();
            }
            /// <summary>
            /// Takes the first property's name as the tag; for OutUpdate, any tag other than
            /// BasicSuccess and BasicFailure throws.
            /// </summary>
            public override OutUpdate ReadJson(JsonReader reader, Type objectType, OutUpdate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var jProperty = jObject.Properties().First();
                
                switch (jProperty.Name)
                {
                    
                    case "BasicSuccess": 
                        // BasicSuccess is fully qualified for the same reason as BasicFailure: the
                        // Common namespace is not imported.
                        var data0 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(jProperty.Value.CreateReader());
                        return new OutUpdate.BasicSuccess(data0);
                    case "BasicFailure": 
                        var data1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jProperty.Value.CreateReader());
                        return new OutUpdate.BasicFailure(data1);
                    default:
                        // Unknown tags throw with the tag name in the message.
                        throw new Exception("Unknown OutUpdate type: " + jProperty.Name);
                }
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(InDelete_JsonNetConverter))]
        public partial class InDelete
        {
            /// <summary>
            /// Leaves Id at its default; ReadJson builds instances through the one-argument
            /// constructor.
            /// </summary>
            public InDelete() {}
            /// <summary>
            /// Id is the only field; the converter writes it as a string under "id".
            /// </summary>
            public InDelete(FlowID id)
            {
                this.Id = id;
            }

            /// <summary>
            /// Package and class name for delete requests, following the same naming scheme as the
            /// other request types.
            /// </summary>
            public readonly static string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowService";
            public readonly static string RTTI_CLASSNAME = "InDelete";
            public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowService.InDelete";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /// <summary>
            /// Resolves to the namespace-level FlowID, whose From factory ReadJson uses to rebuild
            /// it from text.
            /// </summary>
            public FlowID Id { get; set; }
        }
        public partial class InDelete_JsonNetConverter : IRTMarshaller.JsonNetConverter<InDelete>
        {
            /// <summary>
            /// Produces {"id": &lt;Id.ToString()&gt;}; Id must be non-null, since ToString is
            /// called on it directly.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InDelete v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            /// <summary>
            /// A missing "id" key casts to a null string, which is passed to FlowID.From as is; the
            /// result then depends on FlowID.From.
            /// </summary>
            public override InDelete ReadJson(JsonReader reader, Type objectType, InDelete existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var resData = new InDelete(
        
                    FlowID.From((string)jObject["id"])
                    )
        ;
                
                return resData;
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(OutDelete_JsonNetConverter))]
        public abstract partial class OutDelete
        {
            /// <summary>
            /// Same two-case dispatch as OutUpdate, for delete results.
            /// </summary>
            public abstract void Visit(IOutDeleteVisitor visitor);

            /// <summary>
            /// Private so that only the nested success and failure cases derive from OutDelete.
            /// </summary>
            private OutDelete() {}

            public interface IOutDeleteVisitor
        {
                    void Visit(FlowService.OutDelete.BasicSuccess visitor);
                    void Visit(FlowService.OutDelete.BasicFailure visitor);
                            }
            
            
                public sealed partial class BasicSuccess : OutDelete
                {
                    /// <summary>
                    /// Success case of delete, wrapping the Common BasicSuccess payload.
                    /// </summary>
                    public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                    public override void Visit(IOutDeleteVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(FlowService.OutDelete.BasicSuccess m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutDelete.BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
                    {
                        return new FlowService.OutDelete.BasicSuccess(m);
                    }
                }
                
                
                public sealed partial class BasicFailure : OutDelete
                {
                    /// <summary>
                    /// Failure case of delete, wrapping the Common BasicFailure payload.
                    /// </summary>
                    public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                    public override void Visit(IOutDeleteVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FlowService.OutDelete.BasicFailure m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutDelete.BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                    {
                        return new FlowService.OutDelete.BasicFailure(m);
                    }
                }
                }
        public partial class OutDelete_JsonNetConverter : IRTMarshaller.JsonNetConverter<OutDelete>
        {
            /// <summary>
            /// Same tags and payload types as OutUpdate's encoding, so JSON written here reads back
            /// under OutUpdate_JsonNetConverter as well; only the exception text names OutDelete.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutDelete al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
            
                if (al is OutDelete.BasicSuccess)
                {
                    writer.WritePropertyName("BasicSuccess");
                    var result = ((OutDelete.BasicSuccess)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else       if (al is OutDelete.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var result = ((OutDelete.BasicFailure)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else {
                    throw new Exception("Unknown OutDelete type: " + al);
                }
                writer.WriteEndObject();
            }
            /// <summary>
            /// Same first-property dispatch as the other Out converters; an empty object throws
            /// from First().
            /// </summary>
            public override OutDelete ReadJson(JsonReader reader, Type objectType, OutDelete existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var jProperty = jObject.Properties().First();
                
                switch (jProperty.Name)
                {
                    
                    case "BasicSuccess": 
                        var data0 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(jProperty.Value.CreateReader());
                        return new OutDelete.BasicSuccess(data0);
                    case "BasicFailure": 
                        var data1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jProperty.Value.CreateReader());
                        return new OutDelete.BasicFailure(data1);
                    default:
                        throw new Exception("Unknown OutDelete type: " + jProperty.Name);
                }
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(InGet_JsonNetConverter))]
        public partial class InGet
        {
            /// <summary>
            /// Leaves Id at its default; ReadJson uses the one-argument constructor.
            /// </summary>
            public InGet() {}
            /// <summary>
            /// Same shape as InDelete: a single Id written as text.
            /// </summary>
            public InGet(FlowID id)
            {
                this.Id = id;
            }

            public readonly static string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowService";
            public readonly static string RTTI_CLASSNAME = "InGet";
            public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowService.InGet";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /// <summary>
            /// Namespace-level FlowID, written through ToString and read through FlowID.From.
            /// </summary>
            public FlowID Id { get; set; }
        }
        public partial class InGet_JsonNetConverter : IRTMarshaller.JsonNetConverter<InGet>
        {
            /// <summary>
            /// Same encoding as InDelete: {"id": &lt;Id text&gt;}; a null Id throws on ToString.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGet v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            /// <summary>
            /// Reads "id" without a presence check, so a missing key passes a null string to
            /// FlowID.From.
            /// </summary>
            public override InGet ReadJson(JsonReader reader, Type objectType, InGet existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var resData = new InGet(
        
                    FlowID.From((string)jObject["id"])
                    )
        ;
                
                return resData;
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(OutGet_JsonNetConverter))]
        public abstract partial class OutGet
        {
            /// <summary>
            /// Dispatches on the two get results, the flow itself or a failure.
            /// </summary>
            public abstract void Visit(IOutGetVisitor visitor);

            /// <summary>
            /// Private so that only the nested AppFlow and BasicFailure cases derive from OutGet.
            /// </summary>
            private OutGet() {}

            public interface IOutGetVisitor
        {
                    void Visit(FlowService.OutGet.AppFlow visitor);
                    void Visit(FlowService.OutGet.BasicFailure visitor);
                            }
            
            
                public sealed partial class AppFlow : OutGet
                {
                    /// <summary>
                    /// Case and payload share the name AppFlow, so the payload type is written with
                    /// its full namespace.
                    /// </summary>
                    public AppFlow(Net.Sylerex.Octopus.Apps.AppFlow value) { Value = value; }
                    public Net.Sylerex.Octopus.Apps.AppFlow Value { get; private set; }

                    public override void Visit(IOutGetVisitor visitor)
                    {
                        // Binds to the AppFlow overload of IOutGetVisitor at compile time.
                        visitor.Visit(this);
                    }

                    /// <summary>
                    /// Unwraps the AppFlow payload; a null case reference throws
                    /// NullReferenceException.
                    /// </summary>
                    public static explicit operator Net.Sylerex.Octopus.Apps.AppFlow(FlowService.OutGet.AppFlow m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutGet.AppFlow(Net.Sylerex.Octopus.Apps.AppFlow m)
                    {
                        return new FlowService.OutGet.AppFlow(m);
                    }
                }
                
                
                public sealed partial class BasicFailure : OutGet
                {
                    /// <summary>
                    /// Failure case of get, with the shared Common failure payload.
                    /// </summary>
                    public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                    public override void Visit(IOutGetVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FlowService.OutGet.BasicFailure m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutGet.BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                    {
                        return new FlowService.OutGet.BasicFailure(m);
                    }
                }
                }
        public partial class OutGet_JsonNetConverter : IRTMarshaller.JsonNetConverter<OutGet>
        {
            /// <summary>
            /// On success the whole AppFlow payload is serialized under "AppFlow", in the same form
            /// InUpdate sends under "flow" when the same serializer is used.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGet al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
            
                if (al is OutGet.AppFlow)
                {
                    writer.WritePropertyName("AppFlow");
                    var result = ((OutGet.AppFlow)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else       if (al is OutGet.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var result = ((OutGet.BasicFailure)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else {
                    throw new Exception("Unknown OutGet type: " + al);
                }
                writer.WriteEndObject();
            }
            /// <summary>
            /// First-property dispatch: "AppFlow" or "BasicFailure"; any other first key throws.
            /// </summary>
            public override OutGet ReadJson(JsonReader reader, Type objectType, OutGet existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var jProperty = jObject.Properties().First();
                
                switch (jProperty.Name)
                {
                    
                    case "AppFlow": 
                        // The bare name AppFlow resolves to the namespace-level
                        // Net.Sylerex.Octopus.Apps.AppFlow payload type, not to the OutGet.AppFlow
                        // case, because this converter sits in FlowService.
                        var data0 = serializer.Deserialize<AppFlow>(jProperty.Value.CreateReader());
                        return new OutGet.AppFlow(data0);
                    case "BasicFailure": 
                        var data1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jProperty.Value.CreateReader());
                        return new OutGet.BasicFailure(data1);
                    default:
                        throw new Exception("Unknown OutGet type: " + jProperty.Name);
                }
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(InGetAll_JsonNetConverter))]
        public partial class InGetAll
        {
            /// <summary>
            /// Leaves every property at its default; ReadJson uses the six-argument constructor.
            /// </summary>
            public InGetAll() {}
            /// <summary>
            /// Takes the app plus five listing options; only App and IncludePromotions are always
            /// written, and the other four are left out of the JSON when null.
            /// </summary>
            public InGetAll(AppID app, bool includePromotions, Net.Sylerex.Octopus.Common.Iterator iterator, FlowSort? sort, Net.Sylerex.Octopus.Common.SortDirection? sortDirection, string filter)
            {
                this.App = app;
                this.IncludePromotions = includePromotions;
                this.Iterator = iterator;
                this.Sort = sort;
                this.SortDirection = sortDirection;
                this.Filter = filter;
            }

            public readonly static string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowService";
            public readonly static string RTTI_CLASSNAME = "InGetAll";
            public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowService.InGetAll";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /// <summary>
            /// Required: written via App.ToString() with no null check and read back through
            /// AppID.From.
            /// </summary>
            public AppID App { get; set; }

            /// <summary>
            /// Plain bool, so it is always written, false included.
            /// </summary>
            public bool IncludePromotions { get; set; }

            /// <summary>
            /// Optional; left out of the JSON when null, and restored as null when its key is
            /// absent or holds JSON null.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Iterator Iterator { get; set; }

            /// <summary>
            /// Nullable value type written as the text of Sort.Value.ToString() and read back
            /// through FlowSortHelpers.From.
            /// </summary>
            public FlowSort? Sort { get; set; }

            /// <summary>
            /// Optional sort direction, written and read in the same way as Sort, through
            /// SortDirectionHelpers in the Common namespace.
            /// </summary>
            public Net.Sylerex.Octopus.Common.SortDirection? SortDirection { get; set; }

            /// <summary>
            /// Free-text filter; null leaves the "filter" key out, while an empty string is still
            /// written as "".
            /// </summary>
            public string Filter { get; set; }
        }
        public partial class InGetAll_JsonNetConverter : IRTMarshaller.JsonNetConverter<InGetAll>
        {
            /// <summary>
            /// Writes fields in the order below; with App set, IncludePromotions true, Filter "x"
            /// and the rest unset, the output is {"app": &lt;App text&gt;, "includePromotions":
            /// true, "filter": "x"}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetAll v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("includePromotions");
                writer.WriteValue(v.IncludePromotions);
            // Iterator is nested JSON written by the serializer, not a string like the two sort
            // fields below.
            if (v.Iterator != null) {
                writer.WritePropertyName("iterator");
                serializer.Serialize(writer, v.Iterator);
            }
            // HasValue decides presence: an unset Sort writes no "sort" key at all rather than a
            // JSON null.
            if (v.Sort.HasValue) {
                writer.WritePropertyName("sort");
                writer.WriteValue(v.Sort.Value.ToString());
            }
            if (v.SortDirection.HasValue) {
                writer.WritePropertyName("sortDirection");
                writer.WriteValue(v.SortDirection.Value.ToString());
            }
            if (v.Filter != null) {
                writer.WritePropertyName("filter");
                writer.WriteValue(v.Filter);
            }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Optional fields are read first into locals that stay null when their key is missing
            /// or holds JSON null, then passed with the two required fields to the full
            /// constructor.
            /// </summary>
            public override InGetAll ReadJson(JsonReader reader, Type objectType, InGetAll existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
            Net.Sylerex.Octopus.Common.Iterator iteratorInst = null;
            // Both checks are needed: the indexer returns null for a missing key, while an
            // explicit JSON null gives a token whose Type is Null.
            if (jObject["iterator"] != null && jObject["iterator"].Type != JTokenType.Null) {
                iteratorInst = serializer.Deserialize<Net.Sylerex.Octopus.Common.Iterator>(jObject["iterator"].CreateReader());
            }
            FlowSort? sortInst = null;
            if (jObject["sort"] != null && jObject["sort"].Type != JTokenType.Null) {
                // Turns the text written by Sort.Value.ToString() back into a FlowSort through
                // FlowSortHelpers.From.
                sortInst = FlowSortHelpers.From((string)jObject["sort"]);
            }
            Net.Sylerex.Octopus.Common.SortDirection? sortDirectionInst = null;
            if (jObject["sortDirection"] != null && jObject["sortDirection"].Type != JTokenType.Null) {
                // Same reversal for the sort direction, through the Common SortDirectionHelpers.
                sortDirectionInst = Net.Sylerex.Octopus.Common.SortDirectionHelpers.From((string)jObject["sortDirection"]);
            }
            string filterInst = null;
            if (jObject["filter"] != null && jObject["filter"].Type != JTokenType.Null) {
                // The explicit string cast keeps the text as it is, so an empty string stays empty
                // rather than becoming null.
                filterInst = (string)jObject["filter"];
            }
                // "app" and "includePromotions" are read with no presence check; a missing
                // "includePromotions" gives a null token, and the explicit bool cast throws on it.
                var resData = new InGetAll(
        
                    AppID.From((string)jObject["app"])
                ,
                    (bool)jObject["includePromotions"]
                ,
            iteratorInst
            
                ,
            sortInst
            
                ,
            sortDirectionInst
            
                ,
            filterInst
            
                    )
        ;
                
                return resData;
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(OutGetAll_JsonNetConverter))]
        public abstract partial class OutGetAll
        {
            /// <summary>
            /// Dispatches on the get-all results, a GetAllFlowsResponse or a failure.
            /// </summary>
            public abstract void Visit(IOutGetAllVisitor visitor);

            /// <summary>
            /// Private so that only the two nested cases derive from OutGetAll.
            /// </summary>
            private OutGetAll() {}

            public interface IOutGetAllVisitor
        {
                    void Visit(FlowService.OutGetAll.GetAllFlowsResponse visitor);
                    void Visit(FlowService.OutGetAll.BasicFailure visitor);
                            }
            
            
                public sealed partial class GetAllFlowsResponse : OutGetAll
                {
                    /// <summary>
                    /// Wraps the namespace-level GetAllFlowsResponse payload, spelled out because
                    /// the case class shares its name.
                    /// </summary>
                    public GetAllFlowsResponse(Net.Sylerex.Octopus.Apps.GetAllFlowsResponse value) { Value = value; }
                    public Net.Sylerex.Octopus.Apps.GetAllFlowsResponse Value { get; private set; }

                    public override void Visit(IOutGetAllVisitor visitor)
                    {
                        // Binds to the GetAllFlowsResponse overload of IOutGetAllVisitor.
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Apps.GetAllFlowsResponse(FlowService.OutGetAll.GetAllFlowsResponse m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutGetAll.GetAllFlowsResponse(Net.Sylerex.Octopus.Apps.GetAllFlowsResponse m)
                    {
                        return new FlowService.OutGetAll.GetAllFlowsResponse(m);
                    }
                }
                
                
                public sealed partial class BasicFailure : OutGetAll
                {
                    /// <summary>
                    /// Failure case of get-all, with the shared Common failure payload.
                    /// </summary>
                    public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                    public override void Visit(IOutGetAllVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FlowService.OutGetAll.BasicFailure m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutGetAll.BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                    {
                        return new FlowService.OutGetAll.BasicFailure(m);
                    }
                }
                }
        public partial class OutGetAll_JsonNetConverter : IRTMarshaller.JsonNetConverter<OutGetAll>
        {
            /// <summary>
            /// The success tag is "GetAllFlowsResponse", the case class name, and its value is the
            /// payload as serialized.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGetAll al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
            
                if (al is OutGetAll.GetAllFlowsResponse)
                {
                    writer.WritePropertyName("GetAllFlowsResponse");
                    var result = ((OutGetAll.GetAllFlowsResponse)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else       if (al is OutGetAll.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var result = ((OutGetAll.BasicFailure)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else {
                    throw new Exception("Unknown OutGetAll type: " + al);
                }
                writer.WriteEndObject();
            }
            /// <summary>
            /// First-property dispatch with the tags "GetAllFlowsResponse" and "BasicFailure".
            /// </summary>
            public override OutGetAll ReadJson(JsonReader reader, Type objectType, OutGetAll existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var jProperty = jObject.Properties().First();
                
                switch (jProperty.Name)
                {
                    
                    case "GetAllFlowsResponse": 
                        // Bare GetAllFlowsResponse here resolves to the namespace-level payload
                        // type by the same lookup as the FlowID case in the OutCreate converter.
                        var data0 = serializer.Deserialize<GetAllFlowsResponse>(jProperty.Value.CreateReader());
                        return new OutGetAll.GetAllFlowsResponse(data0);
                    case "BasicFailure": 
                        var data1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jProperty.Value.CreateReader());
                        return new OutGetAll.BasicFailure(data1);
                    default:
                        // Unknown tags throw, with the tag name in the message.
                        throw new Exception("Unknown OutGetAll type: " + jProperty.Name);
                }
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(InGetPromotions_JsonNetConverter))]
        public partial class InGetPromotions
        {
            /// <summary>
            /// Leaves every property at its default; ReadJson uses the five-argument constructor.
            /// </summary>
            public InGetPromotions() {}
            /// <summary>
            /// Same listing options as InGetAll minus IncludePromotions: only App is required, the
            /// other four are optional.
            /// </summary>
            public InGetPromotions(AppID app, Net.Sylerex.Octopus.Common.Iterator iterator, FlowSort? sort, Net.Sylerex.Octopus.Common.SortDirection? sortDirection, string filter)
            {
                this.App = app;
                this.Iterator = iterator;
                this.Sort = sort;
                this.SortDirection = sortDirection;
                this.Filter = filter;
            }

            public readonly static string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowService";
            public readonly static string RTTI_CLASSNAME = "InGetPromotions";
            public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowService.InGetPromotions";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /// <summary>
            /// Required; written through ToString and rebuilt with AppID.From.
            /// </summary>
            public AppID App { get; set; }

            /// <summary>
            /// Optional iterator, written as nested JSON only when non-null.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Iterator Iterator { get; set; }

            /// <summary>
            /// Optional sort key, omitted from the JSON when it has no value.
            /// </summary>
            public FlowSort? Sort { get; set; }

            public Net.Sylerex.Octopus.Common.SortDirection? SortDirection { get; set; }

            /// <summary>
            /// Optional filter; an empty string is still written, while null is not.
            /// </summary>
            public string Filter { get; set; }
        }
        public partial class InGetPromotions_JsonNetConverter : IRTMarshaller.JsonNetConverter<InGetPromotions>
        {
            /// <summary>
            /// Same layout as InGetAll.WriteJson without the "includePromotions" key, so "app" is
            /// the only key that is always present.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetPromotions v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
            if (v.Iterator != null) {
                writer.WritePropertyName("iterator");
                serializer.Serialize(writer, v.Iterator);
            }
            if (v.Sort.HasValue) {
                writer.WritePropertyName("sort");
                writer.WriteValue(v.Sort.Value.ToString());
            }
            if (v.SortDirection.HasValue) {
                writer.WritePropertyName("sortDirection");
                writer.WriteValue(v.SortDirection.Value.ToString());
            }
            if (v.Filter != null) {
                writer.WritePropertyName("filter");
                writer.WriteValue(v.Filter);
            }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Reads the optional keys with the same absent-or-JSON-null check as
            /// InGetAll.ReadJson.
            /// </summary>
            public override InGetPromotions ReadJson(JsonReader reader, Type objectType, InGetPromotions existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
            Net.Sylerex.Octopus.Common.Iterator iteratorInst = null;
            if (jObject["iterator"] != null && jObject["iterator"].Type != JTokenType.Null) {
                iteratorInst = serializer.Deserialize<Net.Sylerex.Octopus.Common.Iterator>(jObject["iterator"].CreateReader());
            }
            FlowSort? sortInst = null;
            if (jObject["sort"] != null && jObject["sort"].Type != JTokenType.Null) {
                sortInst = FlowSortHelpers.From((string)jObject["sort"]);
            }
            Net.Sylerex.Octopus.Common.SortDirection? sortDirectionInst = null;
            if (jObject["sortDirection"] != null && jObject["sortDirection"].Type != JTokenType.Null) {
                sortDirectionInst = Net.Sylerex.Octopus.Common.SortDirectionHelpers.From((string)jObject["sortDirection"]);
            }
            string filterInst = null;
            if (jObject["filter"] != null && jObject["filter"].Type != JTokenType.Null) {
                filterInst = (string)jObject["filter"];
            }
                // Only "app" is read without a presence check; the four optional values come from
                // the locals above.
                var resData = new InGetPromotions(
        
                    AppID.From((string)jObject["app"])
                ,
            iteratorInst
            
                ,
            sortInst
            
                ,
            sortDirectionInst
            
                ,
            filterInst
            
                    )
        ;
                
                return resData;
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(OutGetPromotions_JsonNetConverter))]
        public abstract partial class OutGetPromotions
        {
            /// <summary>
            /// Dispatches on the get-promotions results, an AppEntityPromotions payload or a
            /// failure.
            /// </summary>
            public abstract void Visit(IOutGetPromotionsVisitor visitor);

            /// <summary>
            /// Private so that only the two nested cases derive from OutGetPromotions.
            /// </summary>
            private OutGetPromotions() {}

            public interface IOutGetPromotionsVisitor
        {
                    void Visit(FlowService.OutGetPromotions.AppEntityPromotions visitor);
                    void Visit(FlowService.OutGetPromotions.BasicFailure visitor);
                            }
            
            
                public sealed partial class AppEntityPromotions : OutGetPromotions
                {
                    /// <summary>
                    /// Holds the plural AppEntityPromotions payload, a different type from the
                    /// singular AppEntityPromotion returned by OutPromote.
                    /// </summary>
                    public AppEntityPromotions(Net.Sylerex.Octopus.Apps.AppEntityPromotions value) { Value = value; }
                    public Net.Sylerex.Octopus.Apps.AppEntityPromotions Value { get; private set; }

                    public override void Visit(IOutGetPromotionsVisitor visitor)
                    {
                        // Binds to the AppEntityPromotions overload of IOutGetPromotionsVisitor.
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityPromotions(FlowService.OutGetPromotions.AppEntityPromotions m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutGetPromotions.AppEntityPromotions(Net.Sylerex.Octopus.Apps.AppEntityPromotions m)
                    {
                        return new FlowService.OutGetPromotions.AppEntityPromotions(m);
                    }
                }
                
                
                public sealed partial class BasicFailure : OutGetPromotions
                {
                    /// <summary>
                    /// Failure case of get-promotions, with the shared Common failure payload.
                    /// </summary>
                    public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                    public override void Visit(IOutGetPromotionsVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FlowService.OutGetPromotions.BasicFailure m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutGetPromotions.BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                    {
                        return new FlowService.OutGetPromotions.BasicFailure(m);
                    }
                }
                }
        public partial class OutGetPromotions_JsonNetConverter : IRTMarshaller.JsonNetConverter<OutGetPromotions>
        {
            /// <summary>
            /// The success tag is "AppEntityPromotions", plural, which is not the
            /// "AppEntityPromotion" tag used by OutPromote.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGetPromotions al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
            
                if (al is OutGetPromotions.AppEntityPromotions)
                {
                    writer.WritePropertyName("AppEntityPromotions");
                    var result = ((OutGetPromotions.AppEntityPromotions)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else       if (al is OutGetPromotions.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var result = ((OutGetPromotions.BasicFailure)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else {
                    throw new Exception("Unknown OutGetPromotions type: " + al);
                }
                writer.WriteEndObject();
            }
            /// <summary>
            /// First-property dispatch with the tags "AppEntityPromotions" and "BasicFailure".
            /// </summary>
            public override OutGetPromotions ReadJson(JsonReader reader, Type objectType, OutGetPromotions existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var jProperty = jObject.Properties().First();
                
                switch (jProperty.Name)
                {
                    
                    case "AppEntityPromotions": 
                        // Bare AppEntityPromotions resolves to the namespace-level payload type,
                        // as GetAllFlowsResponse does in the get-all converter.
                        var data0 = serializer.Deserialize<AppEntityPromotions>(jProperty.Value.CreateReader());
                        return new OutGetPromotions.AppEntityPromotions(data0);
                    case "BasicFailure": 
                        var data1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jProperty.Value.CreateReader());
                        return new OutGetPromotions.BasicFailure(data1);
                    default:
                        throw new Exception("Unknown OutGetPromotions type: " + jProperty.Name);
                }
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(InPromote_JsonNetConverter))]
        public partial class InPromote
        {
            /// <summary>
            /// Leaves every property at its default; ReadJson uses the four-argument constructor.
            /// </summary>
            public InPromote() {}
            /// <summary>
            /// Id and Env are required; FromSpace and ToSpace are optional and left out of the JSON
            /// when null.
            /// </summary>
            public InPromote(FlowID id, Net.Sylerex.Octopus.Common.Environment env, SpaceID fromSpace, SpaceID toSpace)
            {
                this.Id = id;
                this.Env = env;
                this.FromSpace = fromSpace;
                this.ToSpace = toSpace;
            }

            public readonly static string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowService";
            public readonly static string RTTI_CLASSNAME = "InPromote";
            public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowService.InPromote";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            /// <summary>
            /// Written through Id.ToString() and rebuilt with FlowID.From.
            /// </summary>
            public FlowID Id { get; set; }

            /// <summary>
            /// Always written, with no null check, as Env.ToString(), and read back through
            /// EnvironmentHelpers.From in the Common namespace.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

            /// <summary>
            /// SpaceID is compared with null in the converter, so null here means the "fromSpace"
            /// key is left out.
            /// </summary>
            public SpaceID FromSpace { get; set; }

            /// <summary>
            /// Optional like FromSpace, and checked independently, so either space may be set
            /// without the other.
            /// </summary>
            public SpaceID ToSpace { get; set; }
        }
        public partial class InPromote_JsonNetConverter : IRTMarshaller.JsonNetConverter<InPromote>
        {
            /// <summary>
            /// With both spaces null the output is {"id": &lt;Id text&gt;, "env": &lt;Env
            /// text&gt;}; each space that is set adds its ToString text under its own key.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InPromote v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());
            if (v.FromSpace != null) {
                writer.WritePropertyName("fromSpace");
                writer.WriteValue(v.FromSpace.ToString());
            }
            if (v.ToSpace != null) {
                writer.WritePropertyName("toSpace");
                writer.WriteValue(v.ToSpace.ToString());
            }
                writer.WriteEndObject();
            }

            /// <summary>
            /// fromSpace and toSpace go through SpaceID.From only when present and not JSON null;
            /// id and env are always passed to their From helpers.
            /// </summary>
            public override InPromote ReadJson(JsonReader reader, Type objectType, InPromote existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
            SpaceID fromSpaceInst = null;
            if (jObject["fromSpace"] != null && jObject["fromSpace"].Type != JTokenType.Null) {
                fromSpaceInst = SpaceID.From((string)jObject["fromSpace"]);
            }
            SpaceID toSpaceInst = null;
            if (jObject["toSpace"] != null && jObject["toSpace"].Type != JTokenType.Null) {
                toSpaceInst = SpaceID.From((string)jObject["toSpace"]);
            }
                // A missing "id" or "env" key passes a null string to its From helper, with no
                // check here.
                var resData = new InPromote(
        
                    FlowID.From((string)jObject["id"])
                ,
                    Net.Sylerex.Octopus.Common.EnvironmentHelpers.From((string)jObject["env"])
                ,
            fromSpaceInst
            
                ,
            toSpaceInst
            
                    )
        ;
                
                return resData;
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(OutPromote_JsonNetConverter))]
        public abstract partial class OutPromote
        {
            /// <summary>
            /// Dispatches on the promote results, an AppEntityPromotion payload or a failure.
            /// </summary>
            public abstract void Visit(IOutPromoteVisitor visitor);

            /// <summary>
            /// Private so that only the two nested cases derive from OutPromote.
            /// </summary>
            private OutPromote() {}

            public interface IOutPromoteVisitor
        {
                    void Visit(FlowService.OutPromote.AppEntityPromotion visitor);
                    void Visit(FlowService.OutPromote.BasicFailure visitor);
                            }
            
            
                public sealed partial class AppEntityPromotion : OutPromote
                {
                    /// <summary>
                    /// Wraps the singular AppEntityPromotion payload, spelled with its namespace
                    /// because the case class has the same name.
                    /// </summary>
                    public AppEntityPromotion(Net.Sylerex.Octopus.Apps.AppEntityPromotion value) { Value = value; }
                    public Net.Sylerex.Octopus.Apps.AppEntityPromotion Value { get; private set; }

                    public override void Visit(IOutPromoteVisitor visitor)
                    {
                        // Binds to the AppEntityPromotion overload of IOutPromoteVisitor.
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityPromotion(FlowService.OutPromote.AppEntityPromotion m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutPromote.AppEntityPromotion(Net.Sylerex.Octopus.Apps.AppEntityPromotion m)
                    {
                        return new FlowService.OutPromote.AppEntityPromotion(m);
                    }
                }
                
                
                public sealed partial class BasicFailure : OutPromote
                {
                    /// <summary>
                    /// Failure case of promote, with the shared Common failure payload.
                    /// </summary>
                    public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                    public override void Visit(IOutPromoteVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FlowService.OutPromote.BasicFailure m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutPromote.BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                    {
                        return new FlowService.OutPromote.BasicFailure(m);
                    }
                }
                }
        public partial class OutPromote_JsonNetConverter : IRTMarshaller.JsonNetConverter<OutPromote>
        {
            /// <summary>
            /// The success tag is "AppEntityPromotion", the singular case class name.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutPromote al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
            
                if (al is OutPromote.AppEntityPromotion)
                {
                    writer.WritePropertyName("AppEntityPromotion");
                    var result = ((OutPromote.AppEntityPromotion)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else       if (al is OutPromote.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var result = ((OutPromote.BasicFailure)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else {
                    throw new Exception("Unknown OutPromote type: " + al);
                }
                writer.WriteEndObject();
            }
            /// <summary>
            /// First-property dispatch with the tags "AppEntityPromotion" and "BasicFailure".
            /// </summary>
            public override OutPromote ReadJson(JsonReader reader, Type objectType, OutPromote existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var jProperty = jObject.Properties().First();
                
                switch (jProperty.Name)
                {
                    
                    case "AppEntityPromotion": 
                        // Bare AppEntityPromotion resolves to the namespace-level payload type,
                        // not to the OutPromote case.
                        var data0 = serializer.Deserialize<AppEntityPromotion>(jProperty.Value.CreateReader());
                        return new OutPromote.AppEntityPromotion(data0);
                    case "BasicFailure": 
                        var data1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jProperty.Value.CreateReader());
                        return new OutPromote.BasicFailure(data1);
                    default:
                        throw new Exception("Unknown OutPromote type: " + jProperty.Name);
                }
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(InDemote_JsonNetConverter))]
        public partial class InDemote
        {
            /// <summary>
            /// Leaves every property at its default; ReadJson uses the three-argument constructor.
            /// </summary>
            public InDemote() {}
            /// <summary>
            /// Like InPromote without a target space: Id and Env are required, FromSpace is
            /// optional.
            /// </summary>
            public InDemote(FlowID id, Net.Sylerex.Octopus.Common.Environment env, SpaceID fromSpace)
            {
                this.Id = id;
                this.Env = env;
                this.FromSpace = fromSpace;
            }

            public readonly static string RTTI_PACKAGE = "net.sylerex.octopus.apps.FlowService";
            public readonly static string RTTI_CLASSNAME = "InDemote";
            public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.FlowService.InDemote";
            
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            public FlowID Id { get; set; }

            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

            /// <summary>
            /// Optional; a null FromSpace leaves its key out of the JSON.
            /// </summary>
            public SpaceID FromSpace { get; set; }
        }
        public partial class InDemote_JsonNetConverter : IRTMarshaller.JsonNetConverter<InDemote>
        {
            /// <summary>
            /// Writes "id" and "env" always and "fromSpace" only when set; this type has no
            /// "toSpace" key.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InDemote v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());
            if (v.FromSpace != null) {
                writer.WritePropertyName("fromSpace");
                writer.WriteValue(v.FromSpace.ToString());
            }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Reads only "id", "env" and "fromSpace" by key, so any other keys in the input, such
            /// as a "toSpace", are ignored.
            /// </summary>
            public override InDemote ReadJson(JsonReader reader, Type objectType, InDemote existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
            SpaceID fromSpaceInst = null;
            if (jObject["fromSpace"] != null && jObject["fromSpace"].Type != JTokenType.Null) {
                fromSpaceInst = SpaceID.From((string)jObject["fromSpace"]);
            }
                var resData = new InDemote(
        
                    FlowID.From((string)jObject["id"])
                ,
                    Net.Sylerex.Octopus.Common.EnvironmentHelpers.From((string)jObject["env"])
                ,
            fromSpaceInst
            
                    )
        ;
                
                return resData;
            }
        }
        
        [Newtonsoft.Json.JsonConverter(typeof(OutDemote_JsonNetConverter))]
        public abstract partial class OutDemote
        {
            /// <summary>
            /// Dispatches on the demote results, success or failure.
            /// </summary>
            public abstract void Visit(IOutDemoteVisitor visitor);

            /// <summary>
            /// Private so that only the nested success and failure cases derive from OutDemote.
            /// </summary>
            private OutDemote() {}

            public interface IOutDemoteVisitor
        {
                    void Visit(FlowService.OutDemote.BasicSuccess visitor);
                    void Visit(FlowService.OutDemote.BasicFailure visitor);
                            }
            
            
                public sealed partial class BasicSuccess : OutDemote
                {
                    /// <summary>
                    /// Success case of demote, wrapping the Common BasicSuccess payload like the
                    /// update and delete unions.
                    /// </summary>
                    public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                    public override void Visit(IOutDemoteVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(FlowService.OutDemote.BasicSuccess m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutDemote.BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m)
                    {
                        return new FlowService.OutDemote.BasicSuccess(m);
                    }
                }
                
                
                public sealed partial class BasicFailure : OutDemote
                {
                    /// <summary>
                    /// Failure case of demote, with the shared Common failure payload.
                    /// </summary>
                    public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                    public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                    public override void Visit(IOutDemoteVisitor visitor)
                    {
                        visitor.Visit(this);
                    }

                    public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(FlowService.OutDemote.BasicFailure m)
                    {
                        return m.Value;
                    }

                    public static explicit operator FlowService.OutDemote.BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m)
                    {
                        return new FlowService.OutDemote.BasicFailure(m);
                    }
                }
                }
        public partial class OutDemote_JsonNetConverter : IRTMarshaller.JsonNetConverter<OutDemote>
        {
            /// <summary>
            /// Same success and failure encoding as OutUpdate and OutDelete, so the three unions
            /// share one JSON shape.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutDemote al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
            
                if (al is OutDemote.BasicSuccess)
                {
                    writer.WritePropertyName("BasicSuccess");
                    var result = ((OutDemote.BasicSuccess)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else       if (al is OutDemote.BasicFailure)
                {
                    writer.WritePropertyName("BasicFailure");
                    var result = ((OutDemote.BasicFailure)al).Value;
                    serializer.Serialize(writer, result);
                
                }
                 else {
                    throw new Exception("Unknown OutDemote type: " + al);
                }
                writer.WriteEndObject();
            }
            /// <summary>
            /// First-property dispatch with the tags "BasicSuccess" and "BasicFailure".
            /// </summary>
            public override OutDemote ReadJson(JsonReader reader, Type objectType, OutDemote existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jObject = JObject.Load(reader);
                var jProperty = jObject.Properties().First();
                
                switch (jProperty.Name)
                {
                    
                    case "BasicSuccess": 
                        var data0 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(jProperty.Value.CreateReader());
                        return new OutDemote.BasicSuccess(data0);
                    case "BasicFailure": 
                        var data1 = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(jProperty.Value.CreateReader());
                        return new OutDemote.BasicFailure(data1);
                    default:
                        // As in every Out converter in this file, an unknown tag throws instead of
                        // returning null.
                        throw new Exception("Unknown OutDemote type: " + jProperty.Name);
                }
            }
        }
        
    }
}
