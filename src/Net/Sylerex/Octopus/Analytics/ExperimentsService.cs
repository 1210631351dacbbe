/*
 * Defines the request and response messages for nine experiment operations: create, update,
 * delete, get, get-all, get-promotions, promote, demote and close. It also holds the Json.NET
 * converters that write these messages to JSON and read them back. Each request class is a plain
 * property bag whose converter writes a flat JSON object. Identifiers and the environment go out
 * as strings from ToString and come back through the matching From method. Each response is an
 * abstract class closed to two sealed nested cases, the second always a BasicFailure wrapper, and
 * its converter writes a one-key object whose key names the case. The JsonConverter attribute on
 * every message type routes Json.NET to its converter, and callers branch on a response by passing
 * a visitor to Visit.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Net.Sylerex.Octopus.Analytics {
    public static class ExperimentsService {
        /// <summary>
        /// Request to create an experiment for an app. The parameterless constructor leaves App and
        /// Data null for object-initializer use, while ReadJson always goes through the
        /// two-argument constructor. WriteJson dereferences both App and Data, so either being null
        /// throws NullReferenceException when the request is serialized.
        /// </summary>
        [JsonConverter(typeof(InCreate_JsonNetConverter))]
        
        public class InCreate {

            public InCreate() {
            }

            /// <summary>
            /// Stores both arguments exactly as given, with no null or validity check.
            /// </summary>
            public InCreate(
                Net.Sylerex.Octopus.Apps.AppID app
,                ExperimentData data
            ) {
                App = app;
                Data = data;
            }

            /// <summary>
            /// The three name getters read only the static strings below, so every instance returns
            /// the same values whatever its App and Data hold.
            /// </summary>
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public Net.Sylerex.Octopus.Apps.AppID App { get; set; }
            public ExperimentData Data { get; set; }

            /// <summary>
            /// RTTI_FULLCLASSNAME equals RTTI_PACKAGE + "." + RTTI_CLASSNAME, e.g.
            /// "net.sylerex.octopus.analytics.ExperimentsService" + "." + "InCreate". Nothing
            /// computes it, so the three strings are edited together.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            /// <summary>
            /// These are static readonly fields rather than const. Other assemblies read them at
            /// run time instead of baking the text in, but the strings cannot be used as attribute
            /// arguments or switch labels.
            /// </summary>
            public static readonly string RTTI_CLASSNAME = "InCreate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InCreate";
        }

        /// <summary>
        /// Writes InCreate as {"app": "&lt;App.ToString()&gt;", "data": {"&lt;Data's full class
        /// name&gt;": &lt;Data&gt;}}, so the data payload sits one level down, under a key naming
        /// its class.
        /// </summary>
        public class InCreate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCreate> {
            public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                // App goes out as a bare string and comes back through AppID.From in ReadJson, so
                // the round trip holds only as long as From accepts what ToString produces.
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("data");
                writer.WriteStartObject();
                // The wrapper key is taken from the Data instance's own GetFullClassName at write
                // time, not from a constant in this converter.
                writer.WritePropertyName(v.Data.GetFullClassName());
                // Serializing through the passed-in serializer applies its settings, and any
                // converter it has for the data's type, to the inner payload.
                serializer.Serialize(writer, v.Data);
                // The first WriteEndObject closes the data wrapper and the second closes the
                // request; without both, the writer is left inside an open object.
                writer.WriteEndObject();
                writer.WriteEndObject();
            }

            public override InCreate ReadJson(JsonReader reader
            , Type objectType
            , InCreate existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                // JObject.Load buffers the whole object and leaves the reader positioned after it.
                // If the current token is not the start of an object, it throws
                // JsonReaderException, so a bare string or array never reaches the constructor.
                var jsonObject = JObject.Load(reader);
                // The whole data token, including the one-key wrapper written above, is handed to
                // the serializer as ExperimentData. A missing data key makes CreateReader throw
                // NullReferenceException, while a missing app key casts to a null string that is
                // passed to AppID.From.
                return new InCreate(
                    app: Net.Sylerex.Octopus.Apps.AppID.From((string)jsonObject["app"])
                    , data: serializer.Deserialize<ExperimentData>( jsonObject["data"].CreateReader())
                    );
            }
        }
        /// <summary>
        /// Result of a create call: either the new experiment's ExperimentID or a BasicFailure. The
        /// private constructor lets only the nested classes derive, and both are sealed, so these
        /// two cases and null are the only values an OutCreate variable can hold.
        /// </summary>
        [JsonConverter(typeof(OutCreate_JsonNetConverter))]
        
        public abstract class OutCreate {
            /// <summary>
            /// Double dispatch: each case overrides Visit to call the visitor overload for its own
            /// type, picked at compile time from the static type of this. Callers therefore handle
            /// results without type tests, and a null visitor throws NullReferenceException.
            /// </summary>
            public abstract void Visit(IOutCreateVisitor visitor);
            private OutCreate() { }

            /// <summary>
            /// Success case for create. Value is set only by the constructor, which does not reject
            /// null, and the private setter keeps it fixed afterwards.
            /// </summary>
            public sealed class ExperimentID : OutCreate {
                public ExperimentID(Net.Sylerex.Octopus.Analytics.ExperimentID value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Analytics.ExperimentID Value { get; private set; }

                public override void Visit(IOutCreateVisitor visitor) {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwrapping reads Value and throws NullReferenceException when the case object
                /// itself is null. The reverse operator always allocates a new case object around
                /// the given value, null included.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Analytics.ExperimentID(ExperimentID m) {
                    return m.Value;
                }
                public static explicit operator ExperimentID(Net.Sylerex.Octopus.Analytics.ExperimentID m) {
                    return new ExperimentID(m);
                }
            }

            /// <summary>
            /// Failure case, carrying the BasicFailure unchanged. Every response type here has a
            /// nested class of this name, but each is a distinct type, so an
            /// OutCreate.ExperimentsServiceFailure cannot be assigned to an OutUpdate.
            /// </summary>
            public sealed class ExperimentsServiceFailure : OutCreate {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutCreateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// Adding a case to OutCreate needs a matching Visit overload here as well as a branch
            /// in both methods of OutCreate_JsonNetConverter. The interface is what makes existing
            /// visitors fail to compile until they handle the new case.
            /// </summary>
            public interface IOutCreateVisitor {

                void Visit(ExperimentID visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        /// <summary>
        /// Encodes OutCreate as an object with one property whose name tags the case. For example,
        /// an id result becomes {"ExperimentID": &lt;id as serialized&gt;} and a failure becomes
        /// {"ExperimentsServiceFailure": {...}}.
        /// </summary>
        public class OutCreate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutCreate> {
            public override void WriteJson(JsonWriter writer, OutCreate al, JsonSerializer serializer) {
                writer.WriteStartObject();
                // The is tests run in declaration order. A null al fails both and reaches the
                // throw, which happens after the opening brace has already gone to the writer.
                if (al is OutCreate.ExperimentID) {
                    writer.WritePropertyName("ExperimentID");
                    // Unqualified ExperimentID here is the namespace-level identifier type, not
                    // the nested case, because the converter sits outside OutCreate. The id is
                    // handed to the serializer instead of being turned into a string with ToString
                    // as the request converters do.
                    ExperimentID v = (al as OutCreate.ExperimentID).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutCreate.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutCreate.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutCreate type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutCreate ReadJson(JsonReader reader
            , Type objectType
            , OutCreate existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                // Only the first property is examined. An empty object {} makes First throw
                // InvalidOperationException, and any properties after the first are ignored
                // without error.
                var jsonObject = JObject.Load(reader);
                var prop = jsonObject.Properties().First();
                // Matching is ordinal and case-sensitive, so a tag spelled "experimentID" falls to
                // the default branch and throws. The labels must stay identical to the literals
                // written by WriteJson.
                switch(prop.Name) {
                    case "ExperimentID": {
                        // The tagged value is read by the caller's serializer through a reader
                        // over just that property's value, so any converter that serializer has
                        // for the identifier type applies here too.
                        Net.Sylerex.Octopus.Analytics.ExperimentID v = serializer.Deserialize<ExperimentID>(prop.Value.CreateReader());
                        return new OutCreate.ExperimentID(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutCreate.ExperimentsServiceFailure(v);
                    }
                    default:
                    throw new Exception("Unknown OutCreate type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request to update an experiment. It carries the full Experiment as its only field, and
        /// that object travels as nested JSON rather than as a string.
        /// </summary>
        [JsonConverter(typeof(InUpdate_JsonNetConverter))]
        
        public class InUpdate {

            public InUpdate() {
            }

            public InUpdate(
                Experiment experiment
            ) {
                // Stores the experiment as given; no null check is made here or in the converter.
                this.Experiment = experiment;
            }

            /// <summary>
            /// Like the other requests, the name getters return the static strings and ignore the
            /// instance.
            /// </summary>
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public Experiment Experiment { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            public static readonly string RTTI_CLASSNAME = "InUpdate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InUpdate";
        }

        /// <summary>
        /// Writes InUpdate as {"experiment": &lt;Experiment&gt;} and reads the same shape back.
        /// </summary>
        public class InUpdate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdate> {
            public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("experiment");
                // The serializer writes a null Experiment as JSON null instead of throwing, unlike
                // the ToString-based fields of other requests.
                serializer.Serialize(writer, v.Experiment);
                writer.WriteEndObject();
            }

            public override InUpdate ReadJson(JsonReader reader
            , Type objectType
            , InUpdate existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                // As with every converter here, the object is buffered first so its properties can
                // be looked up by name in any order.
                var jsonObject = JObject.Load(reader);
                // An explicit null experiment token still yields a reader and goes to the
                // serializer. Only a missing key makes CreateReader throw NullReferenceException.
                return new InUpdate(
                    serializer.Deserialize<Experiment>( jsonObject["experiment"].CreateReader())
                    );
            }
        }
        /// <summary>
        /// Result of an update: a BasicSuccess or a BasicFailure. The private constructor and
        /// sealed cases close it to exactly those two.
        /// </summary>
        [JsonConverter(typeof(OutUpdate_JsonNetConverter))]
        
        public abstract class OutUpdate {
            /// <summary>
            /// A visitor gets exactly one call per Visit, to the overload matching the case that
            /// received it.
            /// </summary>
            public abstract void Visit(IOutUpdateVisitor visitor);
            private OutUpdate() { }

            /// <summary>
            /// Success case for update. Value is assigned only in the constructor and can hold
            /// null, because nothing rejects it.
            /// </summary>
            public sealed class ExperimentsServiceSuccess : OutUpdate {
                public ExperimentsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutUpdateVisitor visitor) {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Converts between the case and its BasicSuccess. Unwrapping a null case throws
                /// NullReferenceException, and wrapping always creates a fresh case object.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(ExperimentsServiceSuccess m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new ExperimentsServiceSuccess(m);
                }
            }

            /// <summary>
            /// Failure case for update, distinct from the same-named classes in the other results.
            /// </summary>
            public sealed class ExperimentsServiceFailure : OutUpdate {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutUpdateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// Implemented by callers that branch on an update result; both overloads must be
            /// provided.
            /// </summary>
            public interface IOutUpdateVisitor {

                void Visit(ExperimentsServiceSuccess visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        /// <summary>
        /// Uses the same one-key tagging as the create result. A success is written as
        /// {"ExperimentsServiceSuccess": {...}}.
        /// </summary>
        public class OutUpdate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUpdate> {
            public override void WriteJson(JsonWriter writer, OutUpdate al, JsonSerializer serializer) {
                writer.WriteStartObject();
                // Success is tested first; since the cases are sealed siblings, the order of the
                // two tests does not change which branch a value takes.
                if (al is OutUpdate.ExperimentsServiceSuccess) {
                    writer.WritePropertyName("ExperimentsServiceSuccess");
                    Net.Sylerex.Octopus.Common.BasicSuccess v = (al as OutUpdate.ExperimentsServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutUpdate.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutUpdate.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutUpdate type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutUpdate ReadJson(JsonReader reader
            , Type objectType
            , OutUpdate existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                // A document such as {"ExperimentsServiceFailure": {...},
                // "ExperimentsServiceSuccess": {...}} reads as a failure, because JObject keeps
                // property order and only the first property is inspected.
                var prop = jsonObject.Properties().First();
                switch(prop.Name) {
                    case "ExperimentsServiceSuccess": {
                        // The success payload is deserialized as BasicSuccess with the caller's
                        // serializer before being wrapped.
                        Net.Sylerex.Octopus.Common.BasicSuccess v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutUpdate.ExperimentsServiceSuccess(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutUpdate.ExperimentsServiceFailure(v);
                    }
                    default:
                    // Any other tag throws, with the unrecognised name included in the message.
                    throw new Exception("Unknown OutUpdate type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request to delete one experiment, identified only by its id. InGet and InClose have the
        /// same shape and JSON, {"id": "&lt;Id.ToString()&gt;"}, and differ only in type and RTTI
        /// names.
        /// </summary>
        [JsonConverter(typeof(InDelete_JsonNetConverter))]
        
        public class InDelete {

            public InDelete() {
            }

            /// <summary>
            /// ExperimentID here is the namespace-level identifier type; the nested
            /// OutCreate.ExperimentID case is not in scope inside this class.
            /// </summary>
            public InDelete(
                ExperimentID id
            ) {
                Id = id;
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

            public ExperimentID Id { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            public static readonly string RTTI_CLASSNAME = "InDelete";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InDelete";
        }

        /// <summary>
        /// Writes and reads a one-field object whose id is a string.
        /// </summary>
        public class InDelete_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InDelete> {
            public override void WriteJson(JsonWriter writer, InDelete v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                // A null Id throws NullReferenceException at ToString, so the id is required when
                // writing. On reading, an absent key passes null to ExperimentID.From.
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InDelete ReadJson(JsonReader reader
            , Type objectType
            , InDelete existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                return new InDelete(
                    id: ExperimentID.From((string)jsonObject["id"])
                    );
            }
        }
        /// <summary>
        /// Outcome of a delete: a BasicSuccess or a BasicFailure. Its structure matches OutUpdate,
        /// but the types are distinct, so a visitor written for one cannot be passed to the other.
        /// </summary>
        [JsonConverter(typeof(OutDelete_JsonNetConverter))]
        
        public abstract class OutDelete {
            public abstract void Visit(IOutDeleteVisitor visitor);
            private OutDelete() { }

            /// <summary>
            /// The JSON tag for this case is a string literal in the converter, not derived from
            /// the class name, so renaming the class leaves the wire format unchanged.
            /// </summary>
            public sealed class ExperimentsServiceSuccess : OutDelete {
                public ExperimentsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutDeleteVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(ExperimentsServiceSuccess m) {
                    return m.Value;
                }
                /// <summary>
                /// Wrapping always creates a new case object, even for a null BasicSuccess.
                /// </summary>
                public static explicit operator ExperimentsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new ExperimentsServiceSuccess(m);
                }
            }

            public sealed class ExperimentsServiceFailure : OutDelete {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutDeleteVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// Must be implemented in full by anything that branches on a delete outcome.
            /// </summary>
            public interface IOutDeleteVisitor {

                void Visit(ExperimentsServiceSuccess visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        /// <summary>
        /// Same tag scheme as OutUpdate; only the exception text names OutDelete.
        /// </summary>
        public class OutDelete_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutDelete> {
            public override void WriteJson(JsonWriter writer, OutDelete al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutDelete.ExperimentsServiceSuccess) {
                    writer.WritePropertyName("ExperimentsServiceSuccess");
                    Net.Sylerex.Octopus.Common.BasicSuccess v = (al as OutDelete.ExperimentsServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutDelete.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutDelete.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutDelete type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutDelete ReadJson(JsonReader reader
            , Type objectType
            , OutDelete existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                // The first property decides the case; later ones are never read.
                var prop = jsonObject.Properties().First();
                switch(prop.Name) {
                    case "ExperimentsServiceSuccess": {
                        Net.Sylerex.Octopus.Common.BasicSuccess v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutDelete.ExperimentsServiceSuccess(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutDelete.ExperimentsServiceFailure(v);
                    }
                    default:
                    throw new Exception("Unknown OutDelete type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request for a single experiment by id. Its JSON is the same {"id": ...} object as the
        /// delete and close requests, so the JSON alone does not tell them apart; the type the
        /// caller deserializes into decides.
        /// </summary>
        [JsonConverter(typeof(InGet_JsonNetConverter))]
        
        public class InGet {

            public InGet() {
            }

            public InGet(
                ExperimentID id
            ) {
                Id = id;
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
            /// Required when writing, since the converter calls ToString on it without a null test.
            /// </summary>
            public ExperimentID Id { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            public static readonly string RTTI_CLASSNAME = "InGet";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InGet";
        }

        /// <summary>
        /// Writes and reads {"id": "&lt;Id.ToString()&gt;"}, with ExperimentID.From turning the
        /// string back into an id.
        /// </summary>
        public class InGet_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGet> {
            public override void WriteJson(JsonWriter writer, InGet v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InGet ReadJson(JsonReader reader
            , Type objectType
            , InGet existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                return new InGet(
                    id: ExperimentID.From((string)jsonObject["id"])
                    );
            }
        }
        /// <summary>
        /// Result of a get: the Experiment itself or a BasicFailure.
        /// </summary>
        [JsonConverter(typeof(OutGet_JsonNetConverter))]
        
        public abstract class OutGet {
            public abstract void Visit(IOutGetVisitor visitor);
            private OutGet() { }

            /// <summary>
            /// The case class shares its name with the namespace type it wraps. Inside OutGet the
            /// short name means this case, so the constructor and operators spell the wrapped type
            /// out in full.
            /// </summary>
            public sealed class Experiment : OutGet {
                public Experiment(Net.Sylerex.Octopus.Analytics.Experiment value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Analytics.Experiment Value { get; private set; }

                public override void Visit(IOutGetVisitor visitor) {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwraps to the namespace-level Experiment; a null case throws
                /// NullReferenceException.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Analytics.Experiment(Experiment m) {
                    return m.Value;
                }
                public static explicit operator Experiment(Net.Sylerex.Octopus.Analytics.Experiment m) {
                    return new Experiment(m);
                }
            }

            public sealed class ExperimentsServiceFailure : OutGet {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// One overload per case; the parameter is the case object, not the wrapped Experiment.
            /// </summary>
            public interface IOutGetVisitor {

                void Visit(Experiment visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        /// <summary>
        /// Tags are "Experiment" and "ExperimentsServiceFailure", and each holds the serializer's
        /// output for the wrapped value.
        /// </summary>
        public class OutGet_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGet> {
            public override void WriteJson(JsonWriter writer, OutGet al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutGet.Experiment) {
                    writer.WritePropertyName("Experiment");
                    // Outside OutGet, the short name Experiment is the namespace type, so v holds
                    // the wrapped value rather than the case.
                    Experiment v = (al as OutGet.Experiment).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutGet.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutGet.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutGet type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutGet ReadJson(JsonReader reader
            , Type objectType
            , OutGet existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                var prop = jsonObject.Properties().First();
                switch(prop.Name) {
                    case "Experiment": {
                        // Deserialize<Experiment> likewise targets the namespace-level type, and
                        // the result is then wrapped into OutGet.Experiment.
                        Net.Sylerex.Octopus.Analytics.Experiment v = serializer.Deserialize<Experiment>(prop.Value.CreateReader());
                        return new OutGet.Experiment(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGet.ExperimentsServiceFailure(v);
                    }
                    default:
                    throw new Exception("Unknown OutGet type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request listing an app's experiments. With the parameterless constructor
        /// IncludePromotions defaults to false, and Iterator is the only part of the payload that
        /// may be left out.
        /// </summary>
        [JsonConverter(typeof(InGetAll_JsonNetConverter))]
        
        public class InGetAll {

            public InGetAll() {
            }

            /// <summary>
            /// Stores all three values unchecked; a null iterator is allowed and is what the
            /// converter omits.
            /// </summary>
            public InGetAll(
                Net.Sylerex.Octopus.Apps.AppID app
,                bool includePromotions
,                Net.Sylerex.Octopus.Common.Iterator iterator
            ) {
                App = app;
                IncludePromotions = includePromotions;
                Iterator = iterator;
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

            public Net.Sylerex.Octopus.Apps.AppID App { get; set; }
            public bool IncludePromotions { get; set; }
            /// <summary>
            /// A null Iterator is left out of the JSON entirely rather than written as null.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Iterator Iterator { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            public static readonly string RTTI_CLASSNAME = "InGetAll";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InGetAll";
        }

        public class InGetAll_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetAll> {
            /// <summary>
            /// Example: an App whose ToString yields "a1", IncludePromotions true and a null
            /// Iterator give {"app":"a1","includePromotions":true}. With an Iterator set, an
            /// "iterator" object follows.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetAll v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("includePromotions");
                // WriteValue with a bool emits the JSON literal true or false, not a string.
                writer.WriteValue(v.IncludePromotions);
                if(v.Iterator != null) {
                    writer.WritePropertyName("iterator");
                    serializer.Serialize(writer, v.Iterator);
                }
                writer.WriteEndObject();
            }

            public override InGetAll ReadJson(JsonReader reader
            , Type objectType
            , InGetAll existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                    // Iterator stays null both when the key is absent and when it holds JSON null.
                    // The indexer returns null for a missing key, and the Type check catches an
                    // explicit null token.
                    Net.Sylerex.Octopus.Common.Iterator iterator = null;
                    if((jsonObject["iterator"] != null) && (jsonObject["iterator"].Type != JTokenType.Null)) {
                        iterator = serializer.Deserialize<Net.Sylerex.Octopus.Common.Iterator>(jsonObject["iterator"].CreateReader());
                    }
                // The (bool) cast throws when includePromotions is missing or null, because the
                // read side has no default. A missing app is passed to AppID.From as a null
                // string.
                return new InGetAll(
                    app: Net.Sylerex.Octopus.Apps.AppID.From((string)jsonObject["app"])
                    , includePromotions: (bool)jsonObject["includePromotions"]
                    
                    , iterator: iterator

                    );
            }
        }
        /// <summary>
        /// Result of a get-all: a GetAllExperimentsResponse or a BasicFailure. The case name again
        /// shadows the namespace type inside this class.
        /// </summary>
        [JsonConverter(typeof(OutGetAll_JsonNetConverter))]
        
        public abstract class OutGetAll {
            public abstract void Visit(IOutGetAllVisitor visitor);
            private OutGetAll() { }

            /// <summary>
            /// Holds the whole response object; the constructor stores it without a check.
            /// </summary>
            public sealed class GetAllExperimentsResponse : OutGetAll {
                public GetAllExperimentsResponse(Net.Sylerex.Octopus.Analytics.GetAllExperimentsResponse value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Analytics.GetAllExperimentsResponse Value { get; private set; }

                public override void Visit(IOutGetAllVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Analytics.GetAllExperimentsResponse(GetAllExperimentsResponse m) {
                    return m.Value;
                }
                public static explicit operator GetAllExperimentsResponse(Net.Sylerex.Octopus.Analytics.GetAllExperimentsResponse m) {
                    return new GetAllExperimentsResponse(m);
                }
            }

            public sealed class ExperimentsServiceFailure : OutGetAll {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetAllVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// Visitors receive the case object and reach the response through its Value.
            /// </summary>
            public interface IOutGetAllVisitor {

                void Visit(GetAllExperimentsResponse visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        /// <summary>
        /// Tags are "GetAllExperimentsResponse" and "ExperimentsServiceFailure".
        /// </summary>
        public class OutGetAll_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetAll> {
            public override void WriteJson(JsonWriter writer, OutGetAll al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutGetAll.GetAllExperimentsResponse) {
                    writer.WritePropertyName("GetAllExperimentsResponse");
                    // Outside OutGetAll, the unqualified GetAllExperimentsResponse is the
                    // namespace type, so v is the raw response that gets serialized under the tag.
                    GetAllExperimentsResponse v = (al as OutGetAll.GetAllExperimentsResponse).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutGetAll.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutGetAll.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutGetAll type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutGetAll ReadJson(JsonReader reader
            , Type objectType
            , OutGetAll existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                var prop = jsonObject.Properties().First();
                switch(prop.Name) {
                    case "GetAllExperimentsResponse": {
                        // The serializer reads the namespace-level response type, which is then
                        // wrapped into the case.
                        Net.Sylerex.Octopus.Analytics.GetAllExperimentsResponse v = serializer.Deserialize<GetAllExperimentsResponse>(prop.Value.CreateReader());
                        return new OutGetAll.GetAllExperimentsResponse(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetAll.ExperimentsServiceFailure(v);
                    }
                    default:
                    throw new Exception("Unknown OutGetAll type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request for an app's promotions, carried as {"app": "&lt;App.ToString()&gt;"}, the same
        /// app field used by the create and get-all requests.
        /// </summary>
        [JsonConverter(typeof(InGetPromotions_JsonNetConverter))]
        
        public class InGetPromotions {

            public InGetPromotions() {
            }

            /// <summary>
            /// Stores the app as given; the converter later calls ToString on it, so it must not be
            /// null when written.
            /// </summary>
            public InGetPromotions(
                Net.Sylerex.Octopus.Apps.AppID app
) {
                App = app;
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

            public Net.Sylerex.Octopus.Apps.AppID App { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            public static readonly string RTTI_CLASSNAME = "InGetPromotions";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InGetPromotions";
        }

        /// <summary>
        /// Writes and reads the single app string, converting it back with AppID.From.
        /// </summary>
        public class InGetPromotions_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetPromotions> {
            public override void WriteJson(JsonWriter writer, InGetPromotions v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WriteEndObject();
            }

            public override InGetPromotions ReadJson(JsonReader reader
            , Type objectType
            , InGetPromotions existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                return new InGetPromotions(
                    app: Net.Sylerex.Octopus.Apps.AppID.From((string)jsonObject["app"])
                    );
            }
        }
        /// <summary>
        /// Result listing an app's promotions as one AppEntityPromotions value, or a BasicFailure.
        /// Both payload types live outside this namespace, so every reference to them is fully
        /// qualified.
        /// </summary>
        [JsonConverter(typeof(OutGetPromotions_JsonNetConverter))]
        
        public abstract class OutGetPromotions {
            public abstract void Visit(IOutGetPromotionsVisitor visitor);
            private OutGetPromotions() { }

            /// <summary>
            /// This case shares its simple name with Net.Sylerex.Octopus.Apps.AppEntityPromotions,
            /// which is why the operators and the converter name the wrapped type in full.
            /// </summary>
            public sealed class AppEntityPromotions : OutGetPromotions {
                public AppEntityPromotions(Net.Sylerex.Octopus.Apps.AppEntityPromotions value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Apps.AppEntityPromotions Value { get; private set; }

                public override void Visit(IOutGetPromotionsVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityPromotions(AppEntityPromotions m) {
                    return m.Value;
                }
                public static explicit operator AppEntityPromotions(Net.Sylerex.Octopus.Apps.AppEntityPromotions m) {
                    return new AppEntityPromotions(m);
                }
            }

            public sealed class ExperimentsServiceFailure : OutGetPromotions {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetPromotionsVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// Both overloads must be implemented to branch on a promotions result.
            /// </summary>
            public interface IOutGetPromotionsVisitor {

                void Visit(AppEntityPromotions visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        /// <summary>
        /// Tags are the plural "AppEntityPromotions" and "ExperimentsServiceFailure".
        /// </summary>
        public class OutGetPromotions_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetPromotions> {
            public override void WriteJson(JsonWriter writer, OutGetPromotions al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutGetPromotions.AppEntityPromotions) {
                    writer.WritePropertyName("AppEntityPromotions");
                    Net.Sylerex.Octopus.Apps.AppEntityPromotions v = (al as OutGetPromotions.AppEntityPromotions).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutGetPromotions.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutGetPromotions.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutGetPromotions type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutGetPromotions ReadJson(JsonReader reader
            , Type objectType
            , OutGetPromotions existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                var prop = jsonObject.Properties().First();
                // Unknown or differently cased tags go to the default branch and throw.
                switch(prop.Name) {
                    case "AppEntityPromotions": {
                        Net.Sylerex.Octopus.Apps.AppEntityPromotions v = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppEntityPromotions>(prop.Value.CreateReader());
                        return new OutGetPromotions.AppEntityPromotions(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetPromotions.ExperimentsServiceFailure(v);
                    }
                    default:
                    throw new Exception("Unknown OutGetPromotions type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request to promote an experiment in an environment, with an optional source space and an
        /// optional target space. Id and Env are always written, while FromSpace and ToSpace may be
        /// null.
        /// </summary>
        [JsonConverter(typeof(InPromote_JsonNetConverter))]
        
        public class InPromote {

            public InPromote() {
            }

            /// <summary>
            /// Stores all four values unchecked, so either space can be null.
            /// </summary>
            public InPromote(
                ExperimentID id
,                Net.Sylerex.Octopus.Common.Environment env
,                Net.Sylerex.Octopus.Apps.SpaceID fromSpace
,                Net.Sylerex.Octopus.Apps.SpaceID toSpace
            ) {
                Id = id;
                Env = env;
                FromSpace = fromSpace;
                ToSpace = toSpace;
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

            public ExperimentID Id { get; set; }
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }
            public Net.Sylerex.Octopus.Apps.SpaceID FromSpace { get; set; }
            public Net.Sylerex.Octopus.Apps.SpaceID ToSpace { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            public static readonly string RTTI_CLASSNAME = "InPromote";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InPromote";
        }

        /// <summary>
        /// Writes id and env as strings and adds each space key only when that space is set.
        /// </summary>
        public class InPromote_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InPromote> {
            /// <summary>
            /// Example: with FromSpace null and ToSpace set, the output is
            /// {"id":…,"env":…,"toSpace":…}. ReadJson then leaves fromSpace null, so an absent
            /// space and a null space round-trip to the same value.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InPromote v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("env");
                // Env is written as text and read back through EnvironmentHelpers.From, so
                // ToString and that helper must agree on the textual form.
                writer.WriteValue(v.Env.ToString());
                if(v.FromSpace != null) {
                    writer.WritePropertyName("fromSpace");
                    writer.WriteValue(v.FromSpace.ToString());
                }
                if(v.ToSpace != null) {
                    writer.WritePropertyName("toSpace");
                    writer.WriteValue(v.ToSpace.ToString());
                }
                writer.WriteEndObject();
            }

            public override InPromote ReadJson(JsonReader reader
            , Type objectType
            , InPromote existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                    // Each optional space is decoded separately with the same absent-or-null test,
                    // so either one can be present without the other.
                    Net.Sylerex.Octopus.Apps.SpaceID fromSpace = null;
                    if((jsonObject["fromSpace"] != null) && (jsonObject["fromSpace"].Type != JTokenType.Null)) {
                        fromSpace = Net.Sylerex.Octopus.Apps.SpaceID.From((string)jsonObject["fromSpace"]);
                    }
                    Net.Sylerex.Octopus.Apps.SpaceID toSpace = null;
                    if((jsonObject["toSpace"] != null) && (jsonObject["toSpace"].Type != JTokenType.Null)) {
                        toSpace = Net.Sylerex.Octopus.Apps.SpaceID.From((string)jsonObject["toSpace"]);
                    }
                // Unlike the spaces, id and env have no presence check and go straight to their
                // From methods, receiving null when their key is missing.
                return new InPromote(
                    id: ExperimentID.From((string)jsonObject["id"])
                    , env: Net.Sylerex.Octopus.Common.EnvironmentHelpers.From((string)jsonObject["env"])
                    
                    , fromSpace: fromSpace

                    , toSpace: toSpace

                    );
            }
        }
        /// <summary>
        /// Result of a promotion: the AppEntityPromotion describing it, or a BasicFailure.
        /// </summary>
        [JsonConverter(typeof(OutPromote_JsonNetConverter))]
        
        public abstract class OutPromote {
            public abstract void Visit(IOutPromoteVisitor visitor);
            private OutPromote() { }

            /// <summary>
            /// Wraps a single promotion record, in contrast to the collection returned by
            /// OutGetPromotions.
            /// </summary>
            public sealed class AppEntityPromotion : OutPromote {
                public AppEntityPromotion(Net.Sylerex.Octopus.Apps.AppEntityPromotion value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Apps.AppEntityPromotion Value { get; private set; }

                public override void Visit(IOutPromoteVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityPromotion(AppEntityPromotion m) {
                    return m.Value;
                }
                public static explicit operator AppEntityPromotion(Net.Sylerex.Octopus.Apps.AppEntityPromotion m) {
                    return new AppEntityPromotion(m);
                }
            }

            public sealed class ExperimentsServiceFailure : OutPromote {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutPromoteVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// Both overloads must be implemented to branch on a promotion result.
            /// </summary>
            public interface IOutPromoteVisitor {

                void Visit(AppEntityPromotion visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        public class OutPromote_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutPromote> {
            public override void WriteJson(JsonWriter writer, OutPromote al, JsonSerializer serializer) {
                writer.WriteStartObject();
                // The tag here is the singular AppEntityPromotion, while OutGetPromotions uses the
                // plural. A plural tag fed to this ReadJson therefore falls to the default branch
                // and throws.
                if (al is OutPromote.AppEntityPromotion) {
                    writer.WritePropertyName("AppEntityPromotion");
                    Net.Sylerex.Octopus.Apps.AppEntityPromotion v = (al as OutPromote.AppEntityPromotion).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutPromote.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutPromote.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutPromote type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutPromote ReadJson(JsonReader reader
            , Type objectType
            , OutPromote existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                // As elsewhere, only the first property is read and an empty object throws from
                // First.
                var prop = jsonObject.Properties().First();
                switch(prop.Name) {
                    case "AppEntityPromotion": {
                        Net.Sylerex.Octopus.Apps.AppEntityPromotion v = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppEntityPromotion>(prop.Value.CreateReader());
                        return new OutPromote.AppEntityPromotion(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutPromote.ExperimentsServiceFailure(v);
                    }
                    default:
                    throw new Exception("Unknown OutPromote type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request to demote an experiment in an environment, naming a single optional Space
        /// instead of the from/to pair of InPromote.
        /// </summary>
        [JsonConverter(typeof(InDemote_JsonNetConverter))]
        
        public class InDemote {

            public InDemote() {
            }

            /// <summary>
            /// Stores the values unchecked; Space may be null and is then left out of the JSON.
            /// </summary>
            public InDemote(
                ExperimentID id
,                Net.Sylerex.Octopus.Common.Environment env
,                Net.Sylerex.Octopus.Apps.SpaceID space
            ) {
                Id = id;
                Env = env;
                Space = space;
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

            public ExperimentID Id { get; set; }
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }
            public Net.Sylerex.Octopus.Apps.SpaceID Space { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            public static readonly string RTTI_CLASSNAME = "InDemote";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InDemote";
        }

        /// <summary>
        /// Writes id and env unconditionally and adds space only when it is set.
        /// </summary>
        public class InDemote_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InDemote> {
            public override void WriteJson(JsonWriter writer, InDemote v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());
                // Space is the only optional field. When it is null, no "space" key is written,
                // and ReadJson maps both an absent key and an explicit null back to null.
                if(v.Space != null) {
                    writer.WritePropertyName("space");
                    writer.WriteValue(v.Space.ToString());
                }
                writer.WriteEndObject();
            }

            public override InDemote ReadJson(JsonReader reader
            , Type objectType
            , InDemote existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                    Net.Sylerex.Octopus.Apps.SpaceID space = null;
                    if((jsonObject["space"] != null) && (jsonObject["space"].Type != JTokenType.Null)) {
                        space = Net.Sylerex.Octopus.Apps.SpaceID.From((string)jsonObject["space"]);
                    }
                // id and env are passed to their From methods without a presence check.
                return new InDemote(
                    id: ExperimentID.From((string)jsonObject["id"])
                    , env: Net.Sylerex.Octopus.Common.EnvironmentHelpers.From((string)jsonObject["env"])
                    
                    , space: space

                    );
            }
        }
        /// <summary>
        /// Outcome of a demote: a BasicSuccess or a BasicFailure, encoded like the update, delete
        /// and close results.
        /// </summary>
        [JsonConverter(typeof(OutDemote_JsonNetConverter))]
        
        public abstract class OutDemote {
            public abstract void Visit(IOutDemoteVisitor visitor);
            private OutDemote() { }

            public sealed class ExperimentsServiceSuccess : OutDemote {
                public ExperimentsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutDemoteVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(ExperimentsServiceSuccess m) {
                    return m.Value;
                }
                /// <summary>
                /// Wrapping always creates a new case object and does not reject a null
                /// BasicSuccess.
                /// </summary>
                public static explicit operator ExperimentsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new ExperimentsServiceSuccess(m);
                }
            }

            public sealed class ExperimentsServiceFailure : OutDemote {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutDemoteVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// Callers branching on a demote outcome implement both overloads.
            /// </summary>
            public interface IOutDemoteVisitor {

                void Visit(ExperimentsServiceSuccess visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        /// <summary>
        /// Tags are "ExperimentsServiceSuccess" and "ExperimentsServiceFailure", identical to those
        /// of the other success-or-failure results.
        /// </summary>
        public class OutDemote_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutDemote> {
            public override void WriteJson(JsonWriter writer, OutDemote al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutDemote.ExperimentsServiceSuccess) {
                    writer.WritePropertyName("ExperimentsServiceSuccess");
                    Net.Sylerex.Octopus.Common.BasicSuccess v = (al as OutDemote.ExperimentsServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutDemote.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutDemote.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutDemote type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutDemote ReadJson(JsonReader reader
            , Type objectType
            , OutDemote existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                var prop = jsonObject.Properties().First();
                // Because the tags are shared with the update, delete and close results, the JSON
                // alone does not say which operation produced it; the target type decides.
                switch(prop.Name) {
                    case "ExperimentsServiceSuccess": {
                        Net.Sylerex.Octopus.Common.BasicSuccess v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutDemote.ExperimentsServiceSuccess(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutDemote.ExperimentsServiceFailure(v);
                    }
                    default:
                    throw new Exception("Unknown OutDemote type: " + prop.Name);
                }
            }
        }
        /// <summary>
        /// Request to close an experiment by id, with the same single-field payload as InDelete and
        /// InGet.
        /// </summary>
        [JsonConverter(typeof(InClose_JsonNetConverter))]
        
        public class InClose {

            public InClose() {
            }

            /// <summary>
            /// Stores the id as given; a null id throws only later, when WriteJson calls ToString.
            /// </summary>
            public InClose(
                ExperimentID id
            ) {
                Id = id;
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

            public ExperimentID Id { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.ExperimentsService";
            public static readonly string RTTI_CLASSNAME = "InClose";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.ExperimentsService.InClose";
        }

        /// <summary>
        /// Writes and reads {"id": "&lt;Id.ToString()&gt;"}, converting the text back with
        /// ExperimentID.From.
        /// </summary>
        public class InClose_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InClose> {
            public override void WriteJson(JsonWriter writer, InClose v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InClose ReadJson(JsonReader reader
            , Type objectType
            , InClose existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                return new InClose(
                    id: ExperimentID.From((string)jsonObject["id"])
                    );
            }
        }
        /// <summary>
        /// Result of a close: a BasicSuccess or a BasicFailure.
        /// </summary>
        [JsonConverter(typeof(OutClose_JsonNetConverter))]
        
        public abstract class OutClose {
            public abstract void Visit(IOutCloseVisitor visitor);
            private OutClose() { }

            public sealed class ExperimentsServiceSuccess : OutClose {
                public ExperimentsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutCloseVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(ExperimentsServiceSuccess m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new ExperimentsServiceSuccess(m);
                }
            }

            public sealed class ExperimentsServiceFailure : OutClose {
                public ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutCloseVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(ExperimentsServiceFailure m) {
                    return m.Value;
                }
                public static explicit operator ExperimentsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new ExperimentsServiceFailure(m);
                }
            }
            /// <summary>
            /// One overload per close outcome; each receives the case object itself.
            /// </summary>
            public interface IOutCloseVisitor {

                void Visit(ExperimentsServiceSuccess visitor);
    
                void Visit(ExperimentsServiceFailure visitor);    
            }
        }

        /// <summary>
        /// WriteJson and ReadJson must stay in step: each tag written by one is matched by a case
        /// label in the other. A value that fits neither branch of WriteJson throws after the
        /// opening brace has been written.
        /// </summary>
        public class OutClose_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutClose> {
            public override void WriteJson(JsonWriter writer, OutClose al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutClose.ExperimentsServiceSuccess) {
                    writer.WritePropertyName("ExperimentsServiceSuccess");
                    Net.Sylerex.Octopus.Common.BasicSuccess v = (al as OutClose.ExperimentsServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                } else if (al is OutClose.ExperimentsServiceFailure) {
                    writer.WritePropertyName("ExperimentsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure v = (al as OutClose.ExperimentsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                } else {
                    throw new Exception("Unknown OutClose type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutClose ReadJson(JsonReader reader
            , Type objectType
            , OutClose existingValue
            , bool hasExistingValue
            , JsonSerializer serializer) {
                var jsonObject = JObject.Load(reader);
                var prop = jsonObject.Properties().First();
                // A tag that is not one of the two labels, including a differently cased one,
                // throws with the unknown name in the message.
                switch(prop.Name) {
                    case "ExperimentsServiceSuccess": {
                        Net.Sylerex.Octopus.Common.BasicSuccess v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutClose.ExperimentsServiceSuccess(v);
                    }
                    case "ExperimentsServiceFailure": {
                        Net.Sylerex.Octopus.Common.BasicFailure v = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutClose.ExperimentsServiceFailure(v);
                    }
                    default:
                    throw new Exception("Unknown OutClose type: " + prop.Name);
                }
            }
        }
    }
}
