/*
 * Defines the request and response messages of six package operations (create, update, register,
 * unregister, delete, list), along with the Json.NET converters that fix the wire shape of each.
 * Each request class is a mutable data holder. A JsonConverter attribute binds it to a converter
 * that writes a fixed set of lowercase keys, turning identifiers and stores into strings with
 * ToString and back with the matching From helpers. Each response is a closed two-case union: an
 * abstract base with a private constructor, two sealed nested cases that each wrap one payload,
 * and a visitor interface for handling both. Response converters encode the case as the single
 * property name of a JSON object and read it back from the first property.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps {
    
    /// <summary>
    /// Holds no state and has no instances; every message type and converter is nested inside it,
    /// so callers name them as AppsPackagesService.InCreatePackage and so on.
    /// </summary>
    public static class AppsPackagesService {
        
        /// <summary>
        /// The attribute makes Json.NET route every serialization of InCreatePackage through
        /// InCreatePackage_JsonNetConverter, including when it is nested inside another object.
        /// Only the converter's keys reach the wire; the C# property names below do not.
        /// </summary>
        [JsonConverter(typeof (InCreatePackage_JsonNetConverter))]
        public class InCreatePackage {
            
            /// <summary>
            /// Starts Stores as an empty list so callers can Add to it at once and WriteJson writes
            /// an empty array. App and Content stay null here and must be set before writing.
            /// </summary>
            public InCreatePackage() {
                this.Stores = new System.Collections.Generic.List<Services.Bookkeeper.Store>();
            }
            
            /// <summary>
            /// Keeps the given list reference rather than a copy, so later changes the caller makes
            /// to that list show up in this message. ReadJson calls this constructor with a list it
            /// has just built.
            /// </summary>
            public InCreatePackage(AppID app, PortalAppPackageContent content, System.Collections.Generic.List<Services.Bookkeeper.Store> stores) {
                this.App = app;
                this.Content = content;
                this.Stores = stores;
            }
            
            /// <summary>
            /// RTTI_FULLCLASSNAME equals RTTI_PACKAGE + "." + RTTI_CLASSNAME, but the three are
            /// separate literals, so rename them together. Example:
            /// "net.sylerex.octopus.apps.AppsPackagesService" + "." + "InCreatePackage".
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsPackagesService";
            
            public static readonly string RTTI_CLASSNAME = "InCreatePackage";
            
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsPackagesService.InCreatePackage";
            
            /// <summary>
            /// The three getters return the static constants, so the result depends only on the
            /// class and is the same for every instance, whatever its property values.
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
            
            /// <summary>
            /// Written as its ToString text under the key "app" and rebuilt with AppID.From, so the
            /// text form of an AppID must be one that AppID.From accepts for a round trip to work.
            /// </summary>
            public AppID App { get; set; }
            
            /// <summary>
            /// Unlike the identifier fields, Content is not turned into a string. The converter
            /// hands it to the active serializer, so the converters and settings that serializer
            /// has for PortalAppPackageContent decide its nested JSON.
            /// </summary>
            public PortalAppPackageContent Content { get; set; }
            
            /// <summary>
            /// Order and duplicates survive a round trip. WriteJson emits one string per element in
            /// list order, and ReadJson appends them back in array order.
            /// </summary>
            public System.Collections.Generic.List<Services.Bookkeeper.Store> Stores { get; set; }
        }
        
        /// <summary>
        /// Converts InCreatePackage to and from an object with the keys app, content and stores.
        /// The empty public constructor lets the JsonConverter attribute create it, since the
        /// attribute supplies no constructor arguments.
        /// </summary>
        public class InCreatePackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCreatePackage> {
            
            public InCreatePackage_JsonNetConverter() {
            }
            
            /// <summary>
            /// Writes the keys in the fixed order app, content, stores, for example
            /// {"app":"&lt;AppID
            /// text&gt;","content":{...},"stores":["&lt;store&gt;","&lt;store&gt;"]}. ReadJson
            /// looks keys up by name, so it does not depend on this order.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InCreatePackage v, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                // Calls ToString directly on App, so App must hold a value before serialization;
                // the parameterless constructor does not set it.
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("content");
                // Reuses the caller's serializer so its settings, and any converter registered for
                // PortalAppPackageContent, stay in force for the nested object.
                serializer.Serialize(writer, v.Content);
                writer.WritePropertyName("stores");
                writer.WriteStartArray();
                // Stores must not be null here because the loop enumerates it directly. Each store
                // becomes a bare JSON string in the array.
                foreach (var item in v.Stores) {
                    writer.WriteValue(item.ToString());
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Loads the whole object into a JObject first so keys can be read in any order. The
            /// content and stores keys must be present: a missing key yields null, and calling
            /// CreateReader on it or enumerating it throws.
            /// </summary>
            public override InCreatePackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InCreatePackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                // Deserializes content through the same serializer that WriteJson used, so the
                // nested shape is read back symmetrically. CreateReader gives a fresh reader over
                // just that subtree.
                var content = serializer.Deserialize<Net.Sylerex.Octopus.Apps.PortalAppPackageContent>(item["content"].CreateReader());
                var stores = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Store>();
                // The explicit cast requires stores to be a JSON array; an object or a string in
                // that slot makes the cast throw. An empty array yields an empty list.
                foreach (var ii in (Newtonsoft.Json.Linq.JArray)item["stores"]) {
                    // Each element is read as a string and parsed by StoreHelpers.From, the
                    // inverse of the ToString used in WriteJson. An array of two strings becomes a
                    // two-element list in the same order.
                    var ii2 = Net.Sylerex.Services.Bookkeeper.StoreHelpers.From(ii.Value<string>());
                    stores.Add(ii2);
                }
                // App is parsed last but passed first to match the constructor's parameter order.
                // existingValue is not used, so every call returns a new instance.
                return new InCreatePackage(AppID.From(item["app"].Value<string>()), content, stores);
            }
        }
        
        /// <summary>
        /// The result of a create is either the created package or a failure, never both. The
        /// converter attribute fixes its JSON to a one-key object.
        /// </summary>
        [JsonConverter(typeof (OutCreatePackage_JsonNetConverter))]
        public abstract class OutCreatePackage {
            
            /// <summary>
            /// Uses double dispatch: each case overrides this to call the visitor overload for its
            /// own type. A caller therefore handles both outcomes by implementing
            /// IOutCreatePackageVisitor, with no type tests or casts.
            /// </summary>
            public abstract void Visit(IOutCreatePackageVisitor visitor);

            
            /// <summary>
            /// Because the constructor is private, only classes nested inside OutCreatePackage can
            /// derive from it. PortalAppPackage and AppsServiceFailure are therefore the only
            /// cases, and the visitor's two methods cover every instance.
            /// </summary>
            private OutCreatePackage() {
            }
            
            /// <summary>
            /// This is the success case. Inside this union the short name PortalAppPackage refers
            /// to this wrapper, so the wrapped model type is written with its full namespace.
            /// </summary>
            public sealed class PortalAppPackage : OutCreatePackage {
                
                /// <summary>
                /// Value is assigned only here and its setter is private, so a case never changes
                /// its payload after construction. A null argument is stored without a check.
                /// </summary>
                public PortalAppPackage(Net.Sylerex.Octopus.Apps.PortalAppPackage value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Apps.PortalAppPackage Value { get; private set; }

                
                /// <summary>
                /// Here this has the static type PortalAppPackage, so overload resolution picks
                /// IOutCreatePackageVisitor.Visit(PortalAppPackage) at compile time.
                /// </summary>
                public override void Visit(IOutCreatePackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                /// <summary>
                /// Unwraps the case: (Net.Sylerex.Octopus.Apps.PortalAppPackage)result returns the
                /// stored Value. A null wrapper makes the member access throw.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Apps.PortalAppPackage(PortalAppPackage m) {
                    return m.Value;
                }

                /// <summary>
                /// Each cast from the model type allocates a new case object, so two casts of the
                /// same package produce two distinct wrapper instances.
                /// </summary>
                public static explicit operator OutCreatePackage.PortalAppPackage(Net.Sylerex.Octopus.Apps.PortalAppPackage m) {
                    return new OutCreatePackage.PortalAppPackage(m);
                }
            }

            /// <summary>
            /// This is the failure case, carrying a BasicFailure from the common namespace. Every
            /// response union in this file has a failure case of the same shape and wire name.
            /// </summary>
            public sealed class AppsServiceFailure : OutCreatePackage {
                
                public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                
                public override void Visit(IOutCreatePackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
                    return m.Value;
                }

                public static explicit operator OutCreatePackage.AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new OutCreatePackage.AppsServiceFailure(m);
                }
            }

            
            /// <summary>
            /// Each Visit call on a case makes exactly one call here, passing the case's concrete
            /// type, so an implementation can read Value with its precise type. The parameters are
            /// named visitor, but they hold the visited case.
            /// </summary>
            public interface IOutCreatePackageVisitor {
                
                void Visit(OutCreatePackage.PortalAppPackage visitor);

                void Visit(OutCreatePackage.AppsServiceFailure visitor);
            }
        }
        
        /// <summary>
        /// Encodes OutCreatePackage as an object with one property named after the case, for
        /// example {"PortalAppPackage":{...}} or {"AppsServiceFailure":{...}}. The names written in
        /// WriteJson must match the case labels in ReadJson for a round trip to work.
        /// </summary>
        public class OutCreatePackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutCreatePackage> {
            
            public OutCreatePackage_JsonNetConverter() {
            }
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutCreatePackage al, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                // Tests the cases with is and then reads them with as. The order of the tests does
                // not matter because the two sealed cases cannot overlap.
                if (al is OutCreatePackage.PortalAppPackage) {
                    writer.WritePropertyName("PortalAppPackage");
                    var t = (al as OutCreatePackage.PortalAppPackage).Value;
                    // The payload goes through the serializer, so any converter for
                    // Net.Sylerex.Octopus.Apps.PortalAppPackage shapes the inner object.
                    serializer.Serialize(writer, t);
                }
                else if (al is OutCreatePackage.AppsServiceFailure) {
                    writer.WritePropertyName("AppsServiceFailure");
                    var t = (al as OutCreatePackage.AppsServiceFailure).Value;
                    serializer.Serialize(writer, t);
                }
                else {
                    // Since the private constructor limits subclasses to the two cases, this
                    // branch is reached only when the value is null.
                    throw new System.Exception("Unknown OutCreatePackage type: " + al);
                }
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Expects exactly the shape WriteJson produces: the first property's name picks the
            /// case, and that property's value is the payload.
            /// </summary>
            public override OutCreatePackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutCreatePackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                // Enumerable.First throws InvalidOperationException on an empty object {}, so an
                // empty response never reaches the switch. Properties after the first are never
                // read.
                var typeName = System.Linq.Enumerable.First(item.Properties()).Name;
                // Matching is ordinal and case-sensitive, as in any C# string switch, so
                // "portalAppPackage" falls to the default branch.
                switch (typeName) {
                    case "PortalAppPackage":
                        // item[typeName] finds the property just named, so the lookup itself
                        // succeeds. The payload is then deserialized from a reader over that value
                        // alone.
                        var PortalAppPackage = serializer.Deserialize<Net.Sylerex.Octopus.Apps.PortalAppPackage>(item[typeName].CreateReader());
                        return new OutCreatePackage.PortalAppPackage(PortalAppPackage);
                    case "AppsServiceFailure":
                        var AppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(item[typeName].CreateReader());
                        return new OutCreatePackage.AppsServiceFailure(AppsServiceFailure);
                    default:
                        // An unknown case name throws System.Exception with the name appended. For
                        // example, {"Other":1} gives the message "Unknown OutCreatePackage type:
                        // Other".
                        throw new System.Exception("Unknown OutCreatePackage type: " + typeName);
                }
            }
        }
        
        /// <summary>
        /// The update request carries a whole PortalAppPackage object rather than an identifier,
        /// plus the stores list. It is bound to InUpdatePackage_JsonNetConverter.
        /// </summary>
        [JsonConverter(typeof (InUpdatePackage_JsonNetConverter))]
        public class InUpdatePackage {
            
            /// <summary>
            /// As in InCreatePackage, Stores starts empty so WriteJson can enumerate it. Package
            /// stays null until it is set.
            /// </summary>
            public InUpdatePackage() {
                this.Stores = new System.Collections.Generic.List<Services.Bookkeeper.Store>();
            }
            
            /// <summary>
            /// Here the short name PortalAppPackage binds to
            /// Net.Sylerex.Octopus.Apps.PortalAppPackage, because the wrappers with that name are
            /// nested one level deeper, inside the Out classes.
            /// </summary>
            public InUpdatePackage(PortalAppPackage package, System.Collections.Generic.List<Services.Bookkeeper.Store> stores) {
                this.Package = package;
                this.Stores = stores;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsPackagesService";
            
            public static readonly string RTTI_CLASSNAME = "InUpdatePackage";
            
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsPackagesService.InUpdatePackage";
            
            /// <summary>
            /// Returns RTTI_PACKAGE, which has the same text in all six request classes in this
            /// file; only the class-name constants differ.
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
            
            /// <summary>
            /// Serialized as a nested object under the key "package" through the serializer, not as
            /// text, so the package's full contents travel with the request.
            /// </summary>
            public PortalAppPackage Package { get; set; }
            
            public System.Collections.Generic.List<Services.Bookkeeper.Store> Stores { get; set; }
        }
        
        /// <summary>
        /// Follows the same pattern as the create converter, with the keys package and stores and
        /// no app key.
        /// </summary>
        public class InUpdatePackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdatePackage> {
            
            public InUpdatePackage_JsonNetConverter() {
            }
            
            /// <summary>
            /// Output shape: {"package":{...},"stores":["&lt;store&gt;",...]}. An empty Stores list
            /// gives "stores":[].
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUpdatePackage v, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("package");
                serializer.Serialize(writer, v.Package);
                writer.WritePropertyName("stores");
                writer.WriteStartArray();
                foreach (var item in v.Stores) {
                    writer.WriteValue(item.ToString());
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Both package and stores must be present. The steps mirror
            /// InCreatePackage_JsonNetConverter.ReadJson without the app field.
            /// </summary>
            public override InUpdatePackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InUpdatePackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                // The type is written in full, so the payload is read as the model class and not
                // as either Out wrapper of the same short name.
                var outPackage = serializer.Deserialize<Net.Sylerex.Octopus.Apps.PortalAppPackage>(item["package"].CreateReader());
                var stores = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Store>();
                foreach (var ii in (Newtonsoft.Json.Linq.JArray)item["stores"]) {
                    var ii2 = Net.Sylerex.Services.Bookkeeper.StoreHelpers.From(ii.Value<string>());
                    stores.Add(ii2);
                }
                // Returns a new instance; existingValue and hasExistingValue are never consulted.
                return new InUpdatePackage(outPackage, stores);
            }
        }
        
        /// <summary>
        /// The update result is either the updated package or a BasicFailure. Its structure repeats
        /// OutCreatePackage, but the two unions are distinct types, so a visitor for one cannot be
        /// used for the other.
        /// </summary>
        [JsonConverter(typeof (OutUpdatePackage_JsonNetConverter))]
        public abstract class OutUpdatePackage {
            
            public abstract void Visit(IOutUpdatePackageVisitor visitor);

            
            /// <summary>
            /// The private constructor closes this union to the two nested cases below.
            /// </summary>
            private OutUpdatePackage() {
            }
            
            /// <summary>
            /// Shares its short name with OutCreatePackage.PortalAppPackage and with the model
            /// class. The enclosing scope decides which one a bare name means, which is why
            /// signatures here use full names.
            /// </summary>
            public sealed class PortalAppPackage : OutUpdatePackage {
                
                public PortalAppPackage(Net.Sylerex.Octopus.Apps.PortalAppPackage value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Apps.PortalAppPackage Value { get; private set; }

                
                public override void Visit(IOutUpdatePackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Apps.PortalAppPackage(PortalAppPackage m) {
                    return m.Value;
                }

                /// <summary>
                /// As in the create union, converting from the model allocates a fresh wrapper on
                /// every cast.
                /// </summary>
                public static explicit operator OutUpdatePackage.PortalAppPackage(Net.Sylerex.Octopus.Apps.PortalAppPackage m) {
                    return new OutUpdatePackage.PortalAppPackage(m);
                }
            }

            /// <summary>
            /// This is the failure case. Casts convert in both directions between it and
            /// BasicFailure.
            /// </summary>
            public sealed class AppsServiceFailure : OutUpdatePackage {
                
                public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                
                public override void Visit(IOutUpdatePackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
                    return m.Value;
                }

                public static explicit operator OutUpdatePackage.AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new OutUpdatePackage.AppsServiceFailure(m);
                }
            }

            
            /// <summary>
            /// Has one method per case. Adding a case to the union would also need a method here
            /// and a branch in both converter methods.
            /// </summary>
            public interface IOutUpdatePackageVisitor {
                
                void Visit(OutUpdatePackage.PortalAppPackage visitor);

                void Visit(OutUpdatePackage.AppsServiceFailure visitor);
            }
        }
        
        /// <summary>
        /// Writes and reads the same one-property envelope as the create result converter; only the
        /// case types and the error text differ.
        /// </summary>
        public class OutUpdatePackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUpdatePackage> {
            
            public OutUpdatePackage_JsonNetConverter() {
            }
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUpdatePackage al, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutUpdatePackage.PortalAppPackage) {
                    writer.WritePropertyName("PortalAppPackage");
                    var t = (al as OutUpdatePackage.PortalAppPackage).Value;
                    serializer.Serialize(writer, t);
                }
                else if (al is OutUpdatePackage.AppsServiceFailure) {
                    writer.WritePropertyName("AppsServiceFailure");
                    var t = (al as OutUpdatePackage.AppsServiceFailure).Value;
                    serializer.Serialize(writer, t);
                }
                else {
                    // Reached only by a null value, because no other subclass of OutUpdatePackage
                    // can exist.
                    throw new System.Exception("Unknown OutUpdatePackage type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutUpdatePackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutUpdatePackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                // An empty object makes Enumerable.First throw before the switch runs. Extra
                // properties after the first are skipped.
                var typeName = System.Linq.Enumerable.First(item.Properties()).Name;
                switch (typeName) {
                    case "PortalAppPackage":
                        var PortalAppPackage = serializer.Deserialize<Net.Sylerex.Octopus.Apps.PortalAppPackage>(item[typeName].CreateReader());
                        return new OutUpdatePackage.PortalAppPackage(PortalAppPackage);
                    case "AppsServiceFailure":
                        var AppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(item[typeName].CreateReader());
                        return new OutUpdatePackage.AppsServiceFailure(AppsServiceFailure);
                    default:
                        throw new System.Exception("Unknown OutUpdatePackage type: " + typeName);
                }
            }
        }
        
        /// <summary>
        /// The register request holds a package identifier and a target environment, both sent as
        /// strings.
        /// </summary>
        [JsonConverter(typeof (InRegisterPackage_JsonNetConverter))]
        public class InRegisterPackage {
            
            /// <summary>
            /// Sets nothing, so Id and Env keep their defaults until assigned. WriteJson calls
            /// ToString on both.
            /// </summary>
            public InRegisterPackage() {
            }
            
            /// <summary>
            /// ReadJson calls this after both strings have been parsed into their types.
            /// </summary>
            public InRegisterPackage(Net.Sylerex.Services.Bookkeeper.PackageID id, Net.Sylerex.Octopus.Common.Environment env) {
                this.Id = id;
                this.Env = env;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsPackagesService";
            
            public static readonly string RTTI_CLASSNAME = "InRegisterPackage";
            
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsPackagesService.InRegisterPackage";
            
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }
            
            public string GetClassName() {
                return RTTI_CLASSNAME;
            }
            
            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }
            
            public Net.Sylerex.Services.Bookkeeper.PackageID Id { get; set; }
            
            /// <summary>
            /// Env is written with ToString and read with EnvironmentHelpers.From, so the text that
            /// ToString produces must be a form From accepts.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }
        }
        
        /// <summary>
        /// Produces {"id":"&lt;package id&gt;","env":"&lt;environment&gt;"}. Both values are plain
        /// strings, so WriteJson never uses its serializer parameter.
        /// </summary>
        public class InRegisterPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InRegisterPackage> {
            
            public InRegisterPackage_JsonNetConverter() {
            }
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRegisterPackage v, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Both keys must be present. Any exception thrown by PackageID.From or
            /// EnvironmentHelpers.From propagates out of this call, since nothing here catches it.
            /// </summary>
            public override InRegisterPackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InRegisterPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                return new InRegisterPackage(Net.Sylerex.Services.Bookkeeper.PackageID.From(item["id"].Value<string>()), Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(item["env"].Value<string>()));
            }
        }
        
        /// <summary>
        /// The register result is either a BasicSuccess or a BasicFailure. Unlike create and
        /// update, its success case does not carry a package.
        /// </summary>
        [JsonConverter(typeof (OutRegisterPackage_JsonNetConverter))]
        public abstract class OutRegisterPackage {
            
            public abstract void Visit(IOutRegisterPackageVisitor visitor);

            
            private OutRegisterPackage() {
            }
            
            /// <summary>
            /// The success case; the converter uses the case name AppsServiceSuccess as the JSON
            /// property key.
            /// </summary>
            public sealed class AppsServiceSuccess : OutRegisterPackage {
                
                public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                
                public override void Visit(IOutRegisterPackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) {
                    return m.Value;
                }

                public static explicit operator OutRegisterPackage.AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new OutRegisterPackage.AppsServiceSuccess(m);
                }
            }

            /// <summary>
            /// This is the failure case, wrapping a BasicFailure in the same way as in the other
            /// unions.
            /// </summary>
            public sealed class AppsServiceFailure : OutRegisterPackage {
                
                public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                
                public override void Visit(IOutRegisterPackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
                    return m.Value;
                }

                public static explicit operator OutRegisterPackage.AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new OutRegisterPackage.AppsServiceFailure(m);
                }
            }

            
            /// <summary>
            /// One method per case; implementing both handles every OutRegisterPackage.
            /// </summary>
            public interface IOutRegisterPackageVisitor {
                
                void Visit(OutRegisterPackage.AppsServiceSuccess visitor);

                void Visit(OutRegisterPackage.AppsServiceFailure visitor);
            }
        }
        
        /// <summary>
        /// Envelope shape: {"AppsServiceSuccess":{...}} or {"AppsServiceFailure":{...}}. The
        /// success payload is serialized as Net.Sylerex.Octopus.Common.BasicSuccess.
        /// </summary>
        public class OutRegisterPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutRegisterPackage> {
            
            public OutRegisterPackage_JsonNetConverter() {
            }
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRegisterPackage al, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutRegisterPackage.AppsServiceSuccess) {
                    writer.WritePropertyName("AppsServiceSuccess");
                    var t = (al as OutRegisterPackage.AppsServiceSuccess).Value;
                    serializer.Serialize(writer, t);
                }
                else if (al is OutRegisterPackage.AppsServiceFailure) {
                    writer.WritePropertyName("AppsServiceFailure");
                    var t = (al as OutRegisterPackage.AppsServiceFailure).Value;
                    serializer.Serialize(writer, t);
                }
                else {
                    throw new System.Exception("Unknown OutRegisterPackage type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutRegisterPackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutRegisterPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                // Needs at least one property; the name of the first one selects the case.
                var typeName = System.Linq.Enumerable.First(item.Properties()).Name;
                switch (typeName) {
                    case "AppsServiceSuccess":
                        var AppsServiceSuccess = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(item[typeName].CreateReader());
                        return new OutRegisterPackage.AppsServiceSuccess(AppsServiceSuccess);
                    case "AppsServiceFailure":
                        var AppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(item[typeName].CreateReader());
                        return new OutRegisterPackage.AppsServiceFailure(AppsServiceFailure);
                    default:
                        // Any name other than the two cases above ends up here and throws, with
                        // the name in the message.
                        throw new System.Exception("Unknown OutRegisterPackage type: " + typeName);
                }
            }
        }
        
        /// <summary>
        /// The unregister request has the same fields, keys and parsing as InRegisterPackage, so
        /// the two produce identical JSON. The payload alone does not show which operation it
        /// belongs to; the type it is read into decides.
        /// </summary>
        [JsonConverter(typeof (InUnregisterPackage_JsonNetConverter))]
        public class InUnregisterPackage {
            
            public InUnregisterPackage() {
            }
            
            public InUnregisterPackage(Net.Sylerex.Services.Bookkeeper.PackageID id, Net.Sylerex.Octopus.Common.Environment env) {
                this.Id = id;
                this.Env = env;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsPackagesService";
            
            public static readonly string RTTI_CLASSNAME = "InUnregisterPackage";
            
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsPackagesService.InUnregisterPackage";
            
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }
            
            public string GetClassName() {
                return RTTI_CLASSNAME;
            }
            
            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }
            
            public Net.Sylerex.Services.Bookkeeper.PackageID Id { get; set; }
            
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }
        }
        
        /// <summary>
        /// Mirrors InRegisterPackage_JsonNetConverter key for key, writing "id" and "env" as
        /// strings.
        /// </summary>
        public class InUnregisterPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUnregisterPackage> {
            
            public InUnregisterPackage_JsonNetConverter() {
            }
            
            /// <summary>
            /// Writes Id and Env through ToString, so both must hold values before serialization.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUnregisterPackage v, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Reads the "id" and "env" keys and ignores any other properties in the object.
            /// </summary>
            public override InUnregisterPackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InUnregisterPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                return new InUnregisterPackage(Net.Sylerex.Services.Bookkeeper.PackageID.From(item["id"].Value<string>()), Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(item["env"].Value<string>()));
            }
        }
        
        /// <summary>
        /// The unregister result has the same two cases and wire names as OutRegisterPackage, but
        /// it is a separate type with its own visitor.
        /// </summary>
        [JsonConverter(typeof (OutUnregisterPackage_JsonNetConverter))]
        public abstract class OutUnregisterPackage {
            
            public abstract void Visit(IOutUnregisterPackageVisitor visitor);

            
            private OutUnregisterPackage() {
            }
            
            /// <summary>
            /// The success case, holding a BasicSuccess that is serialized under the key
            /// AppsServiceSuccess.
            /// </summary>
            public sealed class AppsServiceSuccess : OutUnregisterPackage {
                
                public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                
                public override void Visit(IOutUnregisterPackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) {
                    return m.Value;
                }

                public static explicit operator OutUnregisterPackage.AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new OutUnregisterPackage.AppsServiceSuccess(m);
                }
            }

            /// <summary>
            /// The failure case, holding a BasicFailure that is serialized under the key
            /// AppsServiceFailure.
            /// </summary>
            public sealed class AppsServiceFailure : OutUnregisterPackage {
                
                public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                
                public override void Visit(IOutUnregisterPackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
                    return m.Value;
                }

                public static explicit operator OutUnregisterPackage.AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new OutUnregisterPackage.AppsServiceFailure(m);
                }
            }

            
            /// <summary>
            /// Implementations receive the case with its concrete type, so Value needs no cast.
            /// </summary>
            public interface IOutUnregisterPackageVisitor {
                
                void Visit(OutUnregisterPackage.AppsServiceSuccess visitor);

                void Visit(OutUnregisterPackage.AppsServiceFailure visitor);
            }
        }
        
        /// <summary>
        /// Uses the same one-property envelope as the register result converter.
        /// </summary>
        public class OutUnregisterPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUnregisterPackage> {
            
            public OutUnregisterPackage_JsonNetConverter() {
            }
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUnregisterPackage al, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutUnregisterPackage.AppsServiceSuccess) {
                    writer.WritePropertyName("AppsServiceSuccess");
                    var t = (al as OutUnregisterPackage.AppsServiceSuccess).Value;
                    serializer.Serialize(writer, t);
                }
                else if (al is OutUnregisterPackage.AppsServiceFailure) {
                    writer.WritePropertyName("AppsServiceFailure");
                    var t = (al as OutUnregisterPackage.AppsServiceFailure).Value;
                    serializer.Serialize(writer, t);
                }
                else {
                    throw new System.Exception("Unknown OutUnregisterPackage type: " + al);
                }
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// The first property picks the case. An empty object throws from Enumerable.First, and
            /// an unrecognized name throws from the default branch.
            /// </summary>
            public override OutUnregisterPackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutUnregisterPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                var typeName = System.Linq.Enumerable.First(item.Properties()).Name;
                switch (typeName) {
                    case "AppsServiceSuccess":
                        var AppsServiceSuccess = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(item[typeName].CreateReader());
                        return new OutUnregisterPackage.AppsServiceSuccess(AppsServiceSuccess);
                    case "AppsServiceFailure":
                        var AppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(item[typeName].CreateReader());
                        return new OutUnregisterPackage.AppsServiceFailure(AppsServiceFailure);
                    default:
                        throw new System.Exception("Unknown OutUnregisterPackage type: " + typeName);
                }
            }
        }
        
        /// <summary>
        /// The delete request holds only a package identifier; unlike register and unregister, it
        /// has no environment.
        /// </summary>
        [JsonConverter(typeof (InDeletePackage_JsonNetConverter))]
        public class InDeletePackage {
            
            public InDeletePackage() {
            }
            
            /// <summary>
            /// PackageID is the only state; the parameterless constructor leaves it unset.
            /// </summary>
            public InDeletePackage(Net.Sylerex.Services.Bookkeeper.PackageID id) {
                this.Id = id;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsPackagesService";
            
            public static readonly string RTTI_CLASSNAME = "InDeletePackage";
            
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsPackagesService.InDeletePackage";
            
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }
            
            public string GetClassName() {
                return RTTI_CLASSNAME;
            }
            
            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }
            
            public Net.Sylerex.Services.Bookkeeper.PackageID Id { get; set; }
        }
        
        /// <summary>
        /// Handles the one-key form {"id":"&lt;package id&gt;"}.
        /// </summary>
        public class InDeletePackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InDeletePackage> {
            
            public InDeletePackage_JsonNetConverter() {
            }
            
            /// <summary>
            /// Turns Id into text with ToString, so Id must be assigned before writing.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InDeletePackage v, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// The "id" key must be present. PackageID.From parses it, and any other keys in the
            /// object are ignored.
            /// </summary>
            public override InDeletePackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InDeletePackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                return new InDeletePackage(Net.Sylerex.Services.Bookkeeper.PackageID.From(item["id"].Value<string>()));
            }
        }
        
        /// <summary>
        /// The delete result is either a BasicSuccess or a BasicFailure, with the same wire names
        /// as the register and unregister results.
        /// </summary>
        [JsonConverter(typeof (OutDeletePackage_JsonNetConverter))]
        public abstract class OutDeletePackage {
            
            public abstract void Visit(IOutDeletePackageVisitor visitor);

            
            private OutDeletePackage() {
            }
            
            /// <summary>
            /// The success case; casting a BasicSuccess to this type allocates a new wrapper.
            /// </summary>
            public sealed class AppsServiceSuccess : OutDeletePackage {
                
                public AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                
                public override void Visit(IOutDeletePackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) {
                    return m.Value;
                }

                public static explicit operator OutDeletePackage.AppsServiceSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new OutDeletePackage.AppsServiceSuccess(m);
                }
            }

            /// <summary>
            /// The failure case; casting back to BasicFailure returns the stored Value.
            /// </summary>
            public sealed class AppsServiceFailure : OutDeletePackage {
                
                public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                
                public override void Visit(IOutDeletePackageVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
                    return m.Value;
                }

                public static explicit operator OutDeletePackage.AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new OutDeletePackage.AppsServiceFailure(m);
                }
            }

            
            /// <summary>
            /// Has exactly two methods, matching the two nested cases that the private constructor
            /// allows.
            /// </summary>
            public interface IOutDeletePackageVisitor {
                
                void Visit(OutDeletePackage.AppsServiceSuccess visitor);

                void Visit(OutDeletePackage.AppsServiceFailure visitor);
            }
        }
        
        /// <summary>
        /// Writes {"AppsServiceSuccess":{...}} or {"AppsServiceFailure":{...}} and reads back the
        /// same shape.
        /// </summary>
        public class OutDeletePackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutDeletePackage> {
            
            public OutDeletePackage_JsonNetConverter() {
            }
            
            /// <summary>
            /// A null value falls to the final else branch and throws, because it matches neither
            /// is test.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutDeletePackage al, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutDeletePackage.AppsServiceSuccess) {
                    writer.WritePropertyName("AppsServiceSuccess");
                    var t = (al as OutDeletePackage.AppsServiceSuccess).Value;
                    serializer.Serialize(writer, t);
                }
                else if (al is OutDeletePackage.AppsServiceFailure) {
                    writer.WritePropertyName("AppsServiceFailure");
                    var t = (al as OutDeletePackage.AppsServiceFailure).Value;
                    serializer.Serialize(writer, t);
                }
                else {
                    throw new System.Exception("Unknown OutDeletePackage type: " + al);
                }
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Reads only the first property. Its name picks the payload type, and a name outside
            /// the two cases throws.
            /// </summary>
            public override OutDeletePackage ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutDeletePackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                var typeName = System.Linq.Enumerable.First(item.Properties()).Name;
                switch (typeName) {
                    case "AppsServiceSuccess":
                        var AppsServiceSuccess = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(item[typeName].CreateReader());
                        return new OutDeletePackage.AppsServiceSuccess(AppsServiceSuccess);
                    case "AppsServiceFailure":
                        var AppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(item[typeName].CreateReader());
                        return new OutDeletePackage.AppsServiceFailure(AppsServiceFailure);
                    default:
                        throw new System.Exception("Unknown OutDeletePackage type: " + typeName);
                }
            }
        }
        
        /// <summary>
        /// The list request holds only the AppID whose packages are requested, written under the
        /// key "app" in the same way as InCreatePackage.App.
        /// </summary>
        [JsonConverter(typeof (InGetPackages_JsonNetConverter))]
        public class InGetPackages {
            
            public InGetPackages() {
            }
            
            /// <summary>
            /// ReadJson uses this constructor after parsing the app string with AppID.From.
            /// </summary>
            public InGetPackages(AppID app) {
                this.App = app;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsPackagesService";
            
            public static readonly string RTTI_CLASSNAME = "InGetPackages";
            
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsPackagesService.InGetPackages";
            
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }
            
            public string GetClassName() {
                return RTTI_CLASSNAME;
            }
            
            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }
            
            public AppID App { get; set; }
        }
        
        /// <summary>
        /// Handles the one-key form {"app":"&lt;AppID text&gt;"}.
        /// </summary>
        public class InGetPackages_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetPackages> {
            
            public InGetPackages_JsonNetConverter() {
            }
            
            /// <summary>
            /// Calls ToString on App, so App must be set before writing.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InGetPackages v, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// The "app" key must be present; other keys are ignored.
            /// </summary>
            public override InGetPackages ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InGetPackages existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                return new InGetPackages(AppID.From(item["app"].Value<string>()));
            }
        }
        
        /// <summary>
        /// The list result is either a PackagesResponse model or a BasicFailure. It is the only
        /// union here whose success case carries a PackagesResponse.
        /// </summary>
        [JsonConverter(typeof (OutGetPackages_JsonNetConverter))]
        public abstract class OutGetPackages {
            
            public abstract void Visit(IOutGetPackagesVisitor visitor);

            
            private OutGetPackages() {
            }
            
            /// <summary>
            /// Inside OutGetPackages the short name PackagesResponse means this wrapper, so the
            /// model is referred to as Net.Sylerex.Octopus.Apps.PackagesResponse in full.
            /// </summary>
            public sealed class PackagesResponse : OutGetPackages {
                
                public PackagesResponse(Net.Sylerex.Octopus.Apps.PackagesResponse value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Apps.PackagesResponse Value { get; private set; }

                
                public override void Visit(IOutGetPackagesVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Apps.PackagesResponse(PackagesResponse m) {
                    return m.Value;
                }

                /// <summary>
                /// Wraps a model response in a new case object on each cast.
                /// </summary>
                public static explicit operator OutGetPackages.PackagesResponse(Net.Sylerex.Octopus.Apps.PackagesResponse m) {
                    return new OutGetPackages.PackagesResponse(m);
                }
            }

            /// <summary>
            /// The failure case, sharing its shape and wire name with every other failure case in
            /// this file.
            /// </summary>
            public sealed class AppsServiceFailure : OutGetPackages {
                
                public AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    this.Value = value;
                }
                
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                
                public override void Visit(IOutGetPackagesVisitor visitor) {
                    visitor.Visit(this);
                }
                
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) {
                    return m.Value;
                }

                public static explicit operator OutGetPackages.AppsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new OutGetPackages.AppsServiceFailure(m);
                }
            }

            
            /// <summary>
            /// Handles the two outcomes of the list operation, one method each.
            /// </summary>
            public interface IOutGetPackagesVisitor {
                
                void Visit(OutGetPackages.PackagesResponse visitor);

                void Visit(OutGetPackages.AppsServiceFailure visitor);
            }
        }
        
        /// <summary>
        /// The case name PackagesResponse becomes the property key, for example
        /// {"PackagesResponse":{...}}.
        /// </summary>
        public class OutGetPackages_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetPackages> {
            
            public OutGetPackages_JsonNetConverter() {
            }
            
            /// <summary>
            /// The payload of the chosen case goes through the serializer, so converters for the
            /// model types shape the inner object.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGetPackages al, Newtonsoft.Json.JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutGetPackages.PackagesResponse) {
                    writer.WritePropertyName("PackagesResponse");
                    var t = (al as OutGetPackages.PackagesResponse).Value;
                    serializer.Serialize(writer, t);
                }
                else if (al is OutGetPackages.AppsServiceFailure) {
                    writer.WritePropertyName("AppsServiceFailure");
                    var t = (al as OutGetPackages.AppsServiceFailure).Value;
                    serializer.Serialize(writer, t);
                }
                else {
                    throw new System.Exception("Unknown OutGetPackages type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutGetPackages ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutGetPackages existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
                var item = Newtonsoft.Json.Linq.JObject.Load(reader);
                // Enumerable.First throws on an empty object, so a case name is always present by
                // the time the switch runs.
                var typeName = System.Linq.Enumerable.First(item.Properties()).Name;
                switch (typeName) {
                    case "PackagesResponse":
                        var PackagesResponse = serializer.Deserialize<Net.Sylerex.Octopus.Apps.PackagesResponse>(item[typeName].CreateReader());
                        return new OutGetPackages.PackagesResponse(PackagesResponse);
                    case "AppsServiceFailure":
                        var AppsServiceFailure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(item[typeName].CreateReader());
                        return new OutGetPackages.AppsServiceFailure(AppsServiceFailure);
                    default:
                        // Any other case name throws, with that name appended to the message.
                        throw new System.Exception("Unknown OutGetPackages type: " + typeName);
                }
            }
        }
    }
}
