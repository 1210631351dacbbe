/*
 * Defines the request and response messages of a package bookkeeping service, each paired with a
 * Json.NET converter that sets its exact JSON shape. The request types (In...) are property bags.
 * Their converters write identifiers and stores as strings via ToString and read them back through
 * the static From methods of AppId, PackageID and StoreHelpers, while nested request bodies go
 * through the supplied serializer. The response types (Out...) are closed unions: an abstract base
 * with a private constructor, one sealed case per outcome wrapping a payload, and a visitor
 * interface for handling every case. Their converters write a single-property object keyed by the
 * case name, and read it back by switching on the first property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;
using IRT.Marshaller;

using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Bookkeeper
{
using Net.Sylerex.Services.Bookkeeper;

#region InRegisterPackage declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Request to register a package: the owning app, the request body, the stores to register
        /// in, and an optional package id. The converter below needs App, Package and RegisterIn
        /// set when writing. Id may be null and is then left out of the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InRegisterPackage_JsonNetConverter))]
        public class InRegisterPackage
        {
            /// <summary>
            /// Starts RegisterIn as an empty list, so a default-built instance writes "registerIn":
            /// [] instead of failing in the converter's loop. App and Package stay null and must be
            /// assigned before writing.
            /// </summary>
            public InRegisterPackage()
            {
                RegisterIn = new System.Collections.Generic.List<Store>();
            }
            /// <summary>
            /// Stores the given references as they are. The list is not copied, so later changes by
            /// the caller show through, and a null registerIn is kept as null.
            /// </summary>
            public InRegisterPackage(Net.Sylerex.Services.Shared.AppId app, Net.Sylerex.Services.Bookkeeper.RegisterPackageRequest package, System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Store> registerIn, Net.Sylerex.Services.Bookkeeper.PackageID id)
            {
                this.App = app;
                this.Package = package;
                this.RegisterIn = registerIn;
                this.Id = id;
            }

            public Net.Sylerex.Services.Shared.AppId App { get; set; }
            public Net.Sylerex.Services.Bookkeeper.RegisterPackageRequest Package { get; set; }
            public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Store> RegisterIn { get; set; }
            /// <summary>
            /// Optional. Null means no id is sent, which WriteJson expresses by omitting the key.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.PackageID Id { get; set; }

            /// <summary>
            /// RTTI_FULLCLASSNAME is RTTI_PACKAGE + "." + RTTI_CLASSNAME, for example
            /// "net.sylerex.services.bookkeeper.PrivatePackageService" + "." + "InRegisterPackage".
            /// Keep the three strings consistent when renaming.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivatePackageService";
            public static readonly string RTTI_CLASSNAME = "InRegisterPackage";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivatePackageService.InRegisterPackage";

            /// <summary>
            /// These three instance getters return the static strings, so code holding an instance
            /// can read the type's names.
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        }

        /// <summary>
        /// Sets the JSON shape {"app": string, "package": object, "registerIn": [string, ...],
        /// "id"?: string} for InRegisterPackage.
        /// </summary>
        public class InRegisterPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InRegisterPackage>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRegisterPackage v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                // App is written as its ToString text, and ReadJson hands that string to
                // AppId.From, so the two must agree on the string form. A null App throws here.
                writer.WriteValue(v.App.ToString());
                writer.WritePropertyName("package");
                // The request body is written by the outer serializer, so its own converter or
                // default contract settles its shape.
                serializer.Serialize(writer, v.Package);
                writer.WritePropertyName("registerIn");
                writer.WriteStartArray();
                // Each store becomes one string element, in list order. A null RegisterIn throws
                // here, and an empty list writes [].
                foreach (var vv in v.RegisterIn)
                {
                    writer.WriteValue(vv.ToString());
                }
                writer.WriteEndArray();
                // When Id is null the "id" key is omitted entirely rather than written as JSON
                // null.
                if (v.Id != null)
                {
                    writer.WritePropertyName("id");
                    writer.WriteValue(v.Id.ToString());
                }
                writer.WriteEndObject();
            }

            public override InRegisterPackage ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InRegisterPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Loads the whole object first, so keys can be read in any order. A key missing
                // from the input gives a null token, and the member calls made on it below then
                // throw.
                var jsonObject = JObject.Load(reader);
                // CreateReader gives the serializer a reader over just the "package" value, so the
                // body's own converter sees only that object.
                var package_ = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.RegisterPackageRequest>(jsonObject["package"].CreateReader());
                var registerIn_ = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Store>();
                // The cast expects registerIn to be a JSON array. Each element is read as a string
                // and turned into a Store by StoreHelpers.From, keeping array order, and an empty
                // array yields an empty list.
                foreach (JToken item_ in (JArray)jsonObject["registerIn"])
                {
                    var registerIn_0 = StoreHelpers.From(item_.Value<string>());
                    registerIn_.Add(registerIn_0);
                }
                Net.Sylerex.Services.Bookkeeper.PackageID id_ = null;
                // An absent "id" key and an explicit JSON null both leave Id null, matching
                // WriteJson, which omits the key for null. An input with only app, package and
                // registerIn therefore reads back with Id null.
                if (jsonObject["id"] != null && jsonObject["id"].Type != JTokenType.Null)
                {
                    id_ = Net.Sylerex.Services.Bookkeeper.PackageID.From(jsonObject["id"].Value<string>());
                }
                // App is parsed last, after the body, the stores and the id, so a failure in any
                // of those surfaces before AppId.From is called.
                return new InRegisterPackage(Net.Sylerex.Services.Shared.AppId.From(jsonObject["app"].Value<string>()), package_, registerIn_, id_);
            }
        }
    }

#endregion

#region OutRegisterPackage declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Result of registering a package: one of four cases, each wrapping its payload. Because
        /// of the private constructor below, consumers can rely on the visitor covering every
        /// outcome.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutRegisterPackage_JsonNetConverter))]
        public abstract class OutRegisterPackage
        {
            /// <summary>
            /// Double dispatch: each case overrides this to call the visitor overload for its own
            /// type, so the caller reaches the matching handler without type tests.
            /// </summary>
            public abstract void Visit(IOutRegisterPackageVisitor visitor);

            /// <summary>
            /// Private, so no type outside this class body can derive from the union. Adding a case
            /// means adding a nested class, a visitor method and a branch in both converter
            /// methods.
            /// </summary>
            private OutRegisterPackage()
            {
            }

            /// <summary>
            /// This case class has the same simple name as its payload type. Inside it, the fully
            /// qualified Net.Sylerex.Services.Bookkeeper.MultiStorePackage refers to the payload,
            /// and the bare name refers to the case. Keep the qualification when editing.
            /// </summary>
            public sealed class MultiStorePackage : OutRegisterPackage
            {
                public MultiStorePackage(Net.Sylerex.Services.Bookkeeper.MultiStorePackage value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.MultiStorePackage Value { get; private set; }

                /// <summary>
                /// The explicit conversions unwrap to the payload or wrap a payload into this case.
                /// The wrapping direction allocates a new case object each time.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.MultiStorePackage(MultiStorePackage m) { return m.Value; }
                public static explicit operator MultiStorePackage(Net.Sylerex.Services.Bookkeeper.MultiStorePackage m) { return new MultiStorePackage(m); }
                /// <summary>
                /// Here this has the static type of the sealed case, so overload resolution binds
                /// to Visit(MultiStorePackage) at compile time.
                /// </summary>
                public override void Visit(IOutRegisterPackageVisitor visitor) { visitor.Visit(this); }
            }
            /// <summary>
            /// Wraps the not-supported outcome. The key the converter writes for it is the bare
            /// class name, NotSupportedFailure.
            /// </summary>
            public sealed class NotSupportedFailure : OutRegisterPackage
            {
                public NotSupportedFailure(Net.Sylerex.Services.Bookkeeper.NotSupportedFailure value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.NotSupportedFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.NotSupportedFailure(NotSupportedFailure m) { return m.Value; }
                public static explicit operator NotSupportedFailure(Net.Sylerex.Services.Bookkeeper.NotSupportedFailure m) { return new NotSupportedFailure(m); }
                public override void Visit(IOutRegisterPackageVisitor visitor) { visitor.Visit(this); }
            }
            /// <summary>
            /// Unlike the other cases here, the payload type comes from the Shared namespace. The
            /// key in JSON is still the bare case name CommonFailure.
            /// </summary>
            public sealed class CommonFailure : OutRegisterPackage
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
                public override void Visit(IOutRegisterPackageVisitor visitor) { visitor.Visit(this); }
            }
            /// <summary>
            /// Wraps the unknown-items outcome, keyed in JSON as UnknownItemsFailure.
            /// </summary>
            public sealed class UnknownItemsFailure : OutRegisterPackage
            {
                public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) { return m.Value; }
                public static explicit operator UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) { return new UnknownItemsFailure(m); }
                public override void Visit(IOutRegisterPackageVisitor visitor) { visitor.Visit(this); }
            }

            /// <summary>
            /// One method per case. An implementation must supply a handler for all four outcomes,
            /// and adding a case stops existing implementations from compiling until they handle
            /// it.
            /// </summary>
            public interface IOutRegisterPackageVisitor
            {
                void Visit(MultiStorePackage visitor);
                void Visit(NotSupportedFailure visitor);
                void Visit(CommonFailure visitor);
                void Visit(UnknownItemsFailure visitor);
            }
        }

        /// <summary>
        /// Encodes the union as an object with exactly one property: the name is the case name and
        /// the value is the payload, for example {"NotSupportedFailure": {...}}.
        /// </summary>
        public class OutRegisterPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutRegisterPackage>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRegisterPackage al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // The cases are sealed and distinct, so at most one test matches, and the order of
                // the branches does not change the result.
                if (al is OutRegisterPackage.MultiStorePackage)
                {
                    writer.WritePropertyName("MultiStorePackage");
                    var m = (al as OutRegisterPackage.MultiStorePackage).Value;
                    // The payload is written through the outer serializer, so its shape comes from
                    // that type's own converter or contract.
                    serializer.Serialize(writer, m);
                }
                else if (al is OutRegisterPackage.NotSupportedFailure)
                {
                    writer.WritePropertyName("NotSupportedFailure");
                    var m = (al as OutRegisterPackage.NotSupportedFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else if (al is OutRegisterPackage.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var m = (al as OutRegisterPackage.CommonFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else if (al is OutRegisterPackage.UnknownItemsFailure)
                {
                    writer.WritePropertyName("UnknownItemsFailure");
                    var m = (al as OutRegisterPackage.UnknownItemsFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else
                {
                    // The private constructor allows no other subclasses, so this branch is
                    // reached only when al is null. The message then ends after the colon.
                    throw new System.Exception("Unknown OutRegisterPackage type: " + al);
                }
                // Closes the wrapper only after a case has written its property. A throw above
                // leaves the writer inside the open object.
                writer.WriteEndObject();
            }

            public override OutRegisterPackage ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutRegisterPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                JObject jsonObject = JObject.Load(reader);
                // Only the first property is examined and any further ones are ignored. An empty
                // object makes First throw InvalidOperationException before the switch runs.
                var jsonProperty = jsonObject.Properties().First();
                // Keys are compared case-sensitively with the names WriteJson writes. For example,
                // {"CommonFailure": {...}} takes the third branch, which deserializes the value as
                // Shared.CommonFailure and wraps it.
                switch (jsonProperty.Name)
                {
                    case "MultiStorePackage":
                        {
                            // CreateReader scopes the serializer to this property's value, so
                            // nested converters see the payload alone.
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MultiStorePackage>(jsonProperty.Value.CreateReader());
                            return new OutRegisterPackage.MultiStorePackage(m);
                        }
                    case "NotSupportedFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.NotSupportedFailure>(jsonProperty.Value.CreateReader());
                            return new OutRegisterPackage.NotSupportedFailure(m);
                        }
                    case "CommonFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(jsonProperty.Value.CreateReader());
                            return new OutRegisterPackage.CommonFailure(m);
                        }
                    case "UnknownItemsFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(jsonProperty.Value.CreateReader());
                            return new OutRegisterPackage.UnknownItemsFailure(m);
                        }
                }
                // Any key not listed above, such as a misspelled case name, falls through to here
                // and throws with that key in the message.
                throw new System.Exception("Unknown OutRegisterPackage type: " + jsonProperty.Name);
            }
        }
    }

#endregion

#region InUpdatePackage declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Request to update a package: the update body and the stores to register it in. Unlike
        /// the register request it carries neither an app nor an id, so its JSON has just two keys.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InUpdatePackage_JsonNetConverter))]
        public class InUpdatePackage
        {
            /// <summary>
            /// RegisterIn starts empty, so a default instance writes an empty array. Package
            /// remains null until assigned.
            /// </summary>
            public InUpdatePackage()
            {
                RegisterIn = new System.Collections.Generic.List<Store>();
            }
            /// <summary>
            /// Keeps the passed list reference, without copying it or replacing a null.
            /// </summary>
            public InUpdatePackage(Net.Sylerex.Services.Bookkeeper.UpdatePackageRequest package, System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Store> registerIn)
            {
                this.Package = package;
                this.RegisterIn = registerIn;
            }

            public Net.Sylerex.Services.Bookkeeper.UpdatePackageRequest Package { get; set; }
            public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Store> RegisterIn { get; set; }

            /// <summary>
            /// As with the other requests, the full name is the package string, a dot, and the
            /// class name.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivatePackageService";
            public static readonly string RTTI_CLASSNAME = "InUpdatePackage";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivatePackageService.InUpdatePackage";

            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        }

        public class InUpdatePackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdatePackage>
        {
            /// <summary>
            /// Writes {"package": object, "registerIn": [string, ...]}. Both members are required,
            /// and a null RegisterIn throws in the loop.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUpdatePackage v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("package");
                serializer.Serialize(writer, v.Package);
                writer.WritePropertyName("registerIn");
                writer.WriteStartArray();
                foreach (var vv in v.RegisterIn)
                {
                    // Uses the same per-store string form as the register request, read back
                    // through StoreHelpers.From.
                    writer.WriteValue(vv.ToString());
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }

            public override InUpdatePackage ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InUpdatePackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // This request has no optional fields. A missing "package" or "registerIn" key
                // gives a null token, and the reads below then throw.
                var jsonObject = JObject.Load(reader);
                var package_ = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UpdatePackageRequest>(jsonObject["package"].CreateReader());
                var registerIn_ = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Store>();
                // Array order is kept, so the list comes back in the order it was written.
                foreach (JToken item_ in (JArray)jsonObject["registerIn"])
                {
                    var registerIn_0 = StoreHelpers.From(item_.Value<string>());
                    registerIn_.Add(registerIn_0);
                }
                return new InUpdatePackage(package_, registerIn_);
            }
        }
    }

#endregion

#region OutUpdatePackage declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Result of an update: the same four outcomes as registration, in a separate closed union
        /// so the handlers for the two operations stay apart.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutUpdatePackage_JsonNetConverter))]
        public abstract class OutUpdatePackage
        {
            public abstract void Visit(IOutUpdatePackageVisitor visitor);

            /// <summary>
            /// Private, so the four nested classes below are the only cases an OutUpdatePackage can
            /// be.
            /// </summary>
            private OutUpdatePackage()
            {
            }

            /// <summary>
            /// Case and payload share the name MultiStorePackage, so inside this class the payload
            /// is always written with its full namespace.
            /// </summary>
            public sealed class MultiStorePackage : OutUpdatePackage
            {
                public MultiStorePackage(Net.Sylerex.Services.Bookkeeper.MultiStorePackage value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.MultiStorePackage Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.MultiStorePackage(MultiStorePackage m) { return m.Value; }
                public static explicit operator MultiStorePackage(Net.Sylerex.Services.Bookkeeper.MultiStorePackage m) { return new MultiStorePackage(m); }
                /// <summary>
                /// Binds to the visitor's MultiStorePackage overload, since this has the sealed
                /// case type.
                /// </summary>
                public override void Visit(IOutUpdatePackageVisitor visitor) { visitor.Visit(this); }
            }
            public sealed class NotSupportedFailure : OutUpdatePackage
            {
                public NotSupportedFailure(Net.Sylerex.Services.Bookkeeper.NotSupportedFailure value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.NotSupportedFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.NotSupportedFailure(NotSupportedFailure m) { return m.Value; }
                public static explicit operator NotSupportedFailure(Net.Sylerex.Services.Bookkeeper.NotSupportedFailure m) { return new NotSupportedFailure(m); }
                public override void Visit(IOutUpdatePackageVisitor visitor) { visitor.Visit(this); }
            }
            public sealed class CommonFailure : OutUpdatePackage
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
                public override void Visit(IOutUpdatePackageVisitor visitor) { visitor.Visit(this); }
            }
            public sealed class UnknownItemsFailure : OutUpdatePackage
            {
                public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) { return m.Value; }
                public static explicit operator UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) { return new UnknownItemsFailure(m); }
                public override void Visit(IOutUpdatePackageVisitor visitor) { visitor.Visit(this); }
            }

            /// <summary>
            /// Handler for update results, with one overload per case.
            /// </summary>
            public interface IOutUpdatePackageVisitor
            {
                void Visit(MultiStorePackage visitor);
                void Visit(NotSupportedFailure visitor);
                void Visit(CommonFailure visitor);
                void Visit(UnknownItemsFailure visitor);
            }
        }

        /// <summary>
        /// Uses the same single-key encoding as the register result, with the case names and
        /// payload types matching one for one.
        /// </summary>
        public class OutUpdatePackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUpdatePackage>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUpdatePackage al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // Only one test can match, since the cases are sealed and disjoint.
                if (al is OutUpdatePackage.MultiStorePackage)
                {
                    writer.WritePropertyName("MultiStorePackage");
                    var m = (al as OutUpdatePackage.MultiStorePackage).Value;
                    serializer.Serialize(writer, m);
                }
                else if (al is OutUpdatePackage.NotSupportedFailure)
                {
                    writer.WritePropertyName("NotSupportedFailure");
                    var m = (al as OutUpdatePackage.NotSupportedFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else if (al is OutUpdatePackage.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var m = (al as OutUpdatePackage.CommonFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else if (al is OutUpdatePackage.UnknownItemsFailure)
                {
                    writer.WritePropertyName("UnknownItemsFailure");
                    var m = (al as OutUpdatePackage.UnknownItemsFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else
                {
                    // Reached only when al is null, because the private constructor admits no
                    // other subclasses.
                    throw new System.Exception("Unknown OutUpdatePackage type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutUpdatePackage ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutUpdatePackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                JObject jsonObject = JObject.Load(reader);
                // Reads only the first property, and an empty object throws in First.
                var jsonProperty = jsonObject.Properties().First();
                switch (jsonProperty.Name)
                {
                    case "MultiStorePackage":
                        {
                            // The serializer reads just this property's value as the payload.
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MultiStorePackage>(jsonProperty.Value.CreateReader());
                            return new OutUpdatePackage.MultiStorePackage(m);
                        }
                    case "NotSupportedFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.NotSupportedFailure>(jsonProperty.Value.CreateReader());
                            return new OutUpdatePackage.NotSupportedFailure(m);
                        }
                    case "CommonFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(jsonProperty.Value.CreateReader());
                            return new OutUpdatePackage.CommonFailure(m);
                        }
                    case "UnknownItemsFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(jsonProperty.Value.CreateReader());
                            return new OutUpdatePackage.UnknownItemsFailure(m);
                        }
                }
                // Any unlisted key ends here, and the message names it.
                throw new System.Exception("Unknown OutUpdatePackage type: " + jsonProperty.Name);
            }
        }
    }

#endregion

#region InUnregisterPackage declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Request to unregister a package, identified only by its id. The id is required both when
        /// writing and when reading.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InUnregisterPackage_JsonNetConverter))]
        public class InUnregisterPackage
        {
            /// <summary>
            /// Leaves Id null. WriteJson calls Id.ToString, so Id must be set before the instance
            /// is written.
            /// </summary>
            public InUnregisterPackage()
            {
            }
            public InUnregisterPackage(Net.Sylerex.Services.Bookkeeper.PackageID id)
            {
                this.Id = id;
            }

            public Net.Sylerex.Services.Bookkeeper.PackageID Id { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivatePackageService";
            public static readonly string RTTI_CLASSNAME = "InUnregisterPackage";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivatePackageService.InUnregisterPackage";

            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        }

        public class InUnregisterPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUnregisterPackage>
        {
            /// <summary>
            /// Writes {"id": string}. Unlike the register request, a null Id is not omitted.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUnregisterPackage v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                // The id goes out as its ToString text and comes back through PackageID.From.
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InUnregisterPackage ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InUnregisterPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // A missing "id" key makes the read below fail.
                var jsonObject = JObject.Load(reader);
                return new InUnregisterPackage(Net.Sylerex.Services.Bookkeeper.PackageID.From(jsonObject["id"].Value<string>()));
            }
        }
    }

#endregion

#region OutUnregisterPackage declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Result of unregistering: either the shared success or the shared failure, with no
        /// payload specific to this operation.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutUnregisterPackage_JsonNetConverter))]
        public abstract class OutUnregisterPackage
        {
            public abstract void Visit(IOutUnregisterPackageVisitor visitor);

            /// <summary>
            /// Private, so CommonSuccess and CommonFailure are the only cases.
            /// </summary>
            private OutUnregisterPackage()
            {
            }

            public sealed class CommonSuccess : OutUnregisterPackage
            {
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) { return m.Value; }
                public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
                /// <summary>
                /// Binds to Visit(CommonSuccess) through the static type of this.
                /// </summary>
                public override void Visit(IOutUnregisterPackageVisitor visitor) { visitor.Visit(this); }
            }
            public sealed class CommonFailure : OutUnregisterPackage
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
                public override void Visit(IOutUnregisterPackageVisitor visitor) { visitor.Visit(this); }
            }

            /// <summary>
            /// Two overloads, one per outcome.
            /// </summary>
            public interface IOutUnregisterPackageVisitor
            {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }
        }

        /// <summary>
        /// Writes {"CommonSuccess": ...} or {"CommonFailure": ...}, and reading accepts only these
        /// two keys.
        /// </summary>
        public class OutUnregisterPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUnregisterPackage>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUnregisterPackage al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutUnregisterPackage.CommonSuccess)
                {
                    writer.WritePropertyName("CommonSuccess");
                    var m = (al as OutUnregisterPackage.CommonSuccess).Value;
                    serializer.Serialize(writer, m);
                }
                else if (al is OutUnregisterPackage.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var m = (al as OutUnregisterPackage.CommonFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else
                {
                    // Only a null al reaches this branch.
                    throw new System.Exception("Unknown OutUnregisterPackage type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutUnregisterPackage ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutUnregisterPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                JObject jsonObject = JObject.Load(reader);
                // Only the first property counts, and an empty object throws in First.
                var jsonProperty = jsonObject.Properties().First();
                switch (jsonProperty.Name)
                {
                    case "CommonSuccess":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(jsonProperty.Value.CreateReader());
                            return new OutUnregisterPackage.CommonSuccess(m);
                        }
                    case "CommonFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(jsonProperty.Value.CreateReader());
                            return new OutUnregisterPackage.CommonFailure(m);
                        }
                }
                // Any other key throws, and the message names it.
                throw new System.Exception("Unknown OutUnregisterPackage type: " + jsonProperty.Name);
            }
        }
    }

#endregion

#region InGetRegisteredPackages declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Query for the packages registered for one app, keyed by AppId alone.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InGetRegisteredPackages_JsonNetConverter))]
        public class InGetRegisteredPackages
        {
            /// <summary>
            /// Leaves App null. Writing then throws at App.ToString until App is set.
            /// </summary>
            public InGetRegisteredPackages()
            {
            }
            public InGetRegisteredPackages(Net.Sylerex.Services.Shared.AppId app)
            {
                this.App = app;
            }

            public Net.Sylerex.Services.Shared.AppId App { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivatePackageService";
            public static readonly string RTTI_CLASSNAME = "InGetRegisteredPackages";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivatePackageService.InGetRegisteredPackages";

            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        }

        public class InGetRegisteredPackages_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetRegisteredPackages>
        {
            /// <summary>
            /// Writes {"app": string} using the AppId's ToString text.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InGetRegisteredPackages v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());
                writer.WriteEndObject();
            }

            public override InGetRegisteredPackages ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InGetRegisteredPackages existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Parses the "app" string with AppId.From. A missing key makes the read fail.
                var jsonObject = JObject.Load(reader);
                return new InGetRegisteredPackages(Net.Sylerex.Services.Shared.AppId.From(jsonObject["app"].Value<string>()));
            }
        }
    }

#endregion

#region OutGetRegisteredPackages declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Result of the app query: either the app's packages or the shared failure.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutGetRegisteredPackages_JsonNetConverter))]
        public abstract class OutGetRegisteredPackages
        {
            public abstract void Visit(IOutGetRegisteredPackagesVisitor visitor);

            private OutGetRegisteredPackages()
            {
            }

            /// <summary>
            /// This case shares its name with the payload type, so the payload is written fully
            /// qualified.
            /// </summary>
            public sealed class AppPackages : OutGetRegisteredPackages
            {
                public AppPackages(Net.Sylerex.Services.Bookkeeper.AppPackages value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.AppPackages Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.AppPackages(AppPackages m) { return m.Value; }
                public static explicit operator AppPackages(Net.Sylerex.Services.Bookkeeper.AppPackages m) { return new AppPackages(m); }
                /// <summary>
                /// Binds to Visit(AppPackages) through the static type of this.
                /// </summary>
                public override void Visit(IOutGetRegisteredPackagesVisitor visitor) { visitor.Visit(this); }
            }
            public sealed class CommonFailure : OutGetRegisteredPackages
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
                public override void Visit(IOutGetRegisteredPackagesVisitor visitor) { visitor.Visit(this); }
            }

            /// <summary>
            /// Visitor with one overload per case.
            /// </summary>
            public interface IOutGetRegisteredPackagesVisitor
            {
                void Visit(AppPackages visitor);
                void Visit(CommonFailure visitor);
            }
        }

        /// <summary>
        /// Encodes the result as {"AppPackages": ...} or {"CommonFailure": ...}.
        /// </summary>
        public class OutGetRegisteredPackages_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetRegisteredPackages>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGetRegisteredPackages al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutGetRegisteredPackages.AppPackages)
                {
                    writer.WritePropertyName("AppPackages");
                    var m = (al as OutGetRegisteredPackages.AppPackages).Value;
                    // The package list is written by the outer serializer, in whatever shape the
                    // AppPackages type defines.
                    serializer.Serialize(writer, m);
                }
                else if (al is OutGetRegisteredPackages.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var m = (al as OutGetRegisteredPackages.CommonFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else
                {
                    // Only a null al gets here.
                    throw new System.Exception("Unknown OutGetRegisteredPackages type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutGetRegisteredPackages ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutGetRegisteredPackages existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                JObject jsonObject = JObject.Load(reader);
                // Only the first property decides the case, and an empty object throws.
                var jsonProperty = jsonObject.Properties().First();
                switch (jsonProperty.Name)
                {
                    case "AppPackages":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.AppPackages>(jsonProperty.Value.CreateReader());
                            return new OutGetRegisteredPackages.AppPackages(m);
                        }
                    case "CommonFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(jsonProperty.Value.CreateReader());
                            return new OutGetRegisteredPackages.CommonFailure(m);
                        }
                }
                // Any other key throws, and the message names it.
                throw new System.Exception("Unknown OutGetRegisteredPackages type: " + jsonProperty.Name);
            }
        }
    }

#endregion

#region InGetPackage declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Lookup of one package by its id. It has the same JSON shape as the unregister request
        /// but is a separate type, so each operation has its own message.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(InGetPackage_JsonNetConverter))]
        public class InGetPackage
        {
            /// <summary>
            /// Id stays null until set, and writing before then throws at Id.ToString.
            /// </summary>
            public InGetPackage()
            {
            }
            public InGetPackage(Net.Sylerex.Services.Bookkeeper.PackageID id)
            {
                this.Id = id;
            }

            public Net.Sylerex.Services.Bookkeeper.PackageID Id { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivatePackageService";
            public static readonly string RTTI_CLASSNAME = "InGetPackage";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivatePackageService.InGetPackage";

            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        }

        public class InGetPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetPackage>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InGetPackage v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                // The id is written as its ToString text.
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            public override InGetPackage ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InGetPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObject = JObject.Load(reader);
                // The "id" string goes to PackageID.From, and a missing key makes the read fail.
                return new InGetPackage(Net.Sylerex.Services.Bookkeeper.PackageID.From(jsonObject["id"].Value<string>()));
            }
        }
    }

#endregion

#region OutGetPackage declaration

    public static partial class PrivatePackageService
    {
        /// <summary>
        /// Result of a lookup: the package, a not-found outcome, or the shared failure.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(OutGetPackage_JsonNetConverter))]
        public abstract class OutGetPackage
        {
            public abstract void Visit(IOutGetPackageVisitor visitor);

            private OutGetPackage()
            {
            }

            /// <summary>
            /// Again the case shares its payload's name, so the payload is named with its full
            /// namespace here.
            /// </summary>
            public sealed class MultiStorePackage : OutGetPackage
            {
                public MultiStorePackage(Net.Sylerex.Services.Bookkeeper.MultiStorePackage value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.MultiStorePackage Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.MultiStorePackage(MultiStorePackage m) { return m.Value; }
                public static explicit operator MultiStorePackage(Net.Sylerex.Services.Bookkeeper.MultiStorePackage m) { return new MultiStorePackage(m); }
                public override void Visit(IOutGetPackageVisitor visitor) { visitor.Visit(this); }
            }
            /// <summary>
            /// This is a case of the union, not a thrown exception: the not-found outcome travels
            /// as a value and reaches callers through Visit.
            /// </summary>
            public sealed class PackageNotFoundException : OutGetPackage
            {
                public PackageNotFoundException(Net.Sylerex.Services.Bookkeeper.PackageNotFoundException value) { Value = value; }
                public Net.Sylerex.Services.Bookkeeper.PackageNotFoundException Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.PackageNotFoundException(PackageNotFoundException m) { return m.Value; }
                public static explicit operator PackageNotFoundException(Net.Sylerex.Services.Bookkeeper.PackageNotFoundException m) { return new PackageNotFoundException(m); }
                public override void Visit(IOutGetPackageVisitor visitor) { visitor.Visit(this); }
            }
            public sealed class CommonFailure : OutGetPackage
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) { Value = value; }
                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
                public override void Visit(IOutGetPackageVisitor visitor) { visitor.Visit(this); }
            }

            /// <summary>
            /// Handlers for the three lookup outcomes.
            /// </summary>
            public interface IOutGetPackageVisitor
            {
                void Visit(MultiStorePackage visitor);
                void Visit(PackageNotFoundException visitor);
                void Visit(CommonFailure visitor);
            }
        }

        /// <summary>
        /// Writes one of {"MultiStorePackage": ...}, {"PackageNotFoundException": ...} or
        /// {"CommonFailure": ...}.
        /// </summary>
        public class OutGetPackage_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetPackage>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGetPackage al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (al is OutGetPackage.MultiStorePackage)
                {
                    writer.WritePropertyName("MultiStorePackage");
                    var m = (al as OutGetPackage.MultiStorePackage).Value;
                    serializer.Serialize(writer, m);
                }
                else if (al is OutGetPackage.PackageNotFoundException)
                {
                    // The not-found outcome is written like any other case, as a key holding its
                    // payload object.
                    writer.WritePropertyName("PackageNotFoundException");
                    var m = (al as OutGetPackage.PackageNotFoundException).Value;
                    serializer.Serialize(writer, m);
                }
                else if (al is OutGetPackage.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var m = (al as OutGetPackage.CommonFailure).Value;
                    serializer.Serialize(writer, m);
                }
                else
                {
                    // Only a null al reaches this branch.
                    throw new System.Exception("Unknown OutGetPackage type: " + al);
                }
                writer.WriteEndObject();
            }

            public override OutGetPackage ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutGetPackage existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                JObject jsonObject = JObject.Load(reader);
                // Only the first property counts. Further ones are ignored, and an empty object
                // throws.
                var jsonProperty = jsonObject.Properties().First();
                switch (jsonProperty.Name)
                {
                    case "MultiStorePackage":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MultiStorePackage>(jsonProperty.Value.CreateReader());
                            return new OutGetPackage.MultiStorePackage(m);
                        }
                    // The key is the case class name, so renaming the case changes the JSON that
                    // is written and accepted.
                    case "PackageNotFoundException":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.PackageNotFoundException>(jsonProperty.Value.CreateReader());
                            return new OutGetPackage.PackageNotFoundException(m);
                        }
                    case "CommonFailure":
                        {
                            var m = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(jsonProperty.Value.CreateReader());
                            return new OutGetPackage.CommonFailure(m);
                        }
                }
                // Unlisted keys throw, with the key in the message.
                throw new System.Exception("Unknown OutGetPackage type: " + jsonProperty.Name);
            }
        }
    }

#endregion

}
