/*
 * Defines the request and reply messages of a coupon service, along with the Json.NET converters
 * that turn each message into JSON and back. Each of the fourteen operations has an In class and
 * an abstract Out class. The In class holds the call's arguments plus name constants. The Out
 * class has exactly two nested sealed variants: one carries the result and the other carries a
 * BasicFailure. A JsonConverter attribute binds every In and Out class to its converter, so
 * serializing or deserializing those types with Json.NET runs the matching WriteJson or ReadJson.
 * Out values travel as an object with one property named after the variant, and callers branch on
 * a decoded reply by passing a visitor to Visit.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Apps;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Marketing {
    /// <summary>
    /// Static holder with no fields of its own. Every request, reply and converter type is nested
    /// inside it, so outside code refers to them as CouponsService.InGetMassCoupons,
    /// CouponsService.OutGetMassCoupons and so on.
    /// </summary>
    public static class CouponsService {

        // In: CouponsService.СreateMassCoupon
        [JsonConverter(typeof(InCreateMassCoupon_JsonNetConverter))]
        public class InCreateMassCoupon {

            /// <summary>
            /// Leaves App and Content unset. The converter below does not use this constructor,
            /// because ReadJson builds the object through the two-argument constructor.
            /// </summary>
            public InCreateMassCoupon() {
            }

            /// <summary>
            /// Stores both arguments as given, without checks. A null App or Content is accepted
            /// here, but WriteJson later calls ToString on App and GetFullClassName on Content, so
            /// either null makes serialization throw a NullReferenceException.
            /// </summary>
            public InCreateMassCoupon(Net.Sylerex.Octopus.Apps.AppID app, Net.Sylerex.Services.Bookkeeper.MassCouponData content) {
                this.App = app;
                this.Content = content;
            }

            /// <summary>
            /// Every request class in this file carries this same package value, so of the three
            /// name constants only RTTI_CLASSNAME and RTTI_FULLCLASSNAME change from class to
            /// class.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            /// <summary>
            /// Bare class name without the package. No converter in this file writes it into the
            /// JSON; it is reachable only through GetClassName.
            /// </summary>
            public static readonly string RTTI_CLASSNAME = "InCreateMassCoupon";
            /// <summary>
            /// The full name is the package and the class name joined by a dot, for example
            /// "net.sylerex.octopus.marketing.CouponsService" + "." + "InCreateMassCoupon". The
            /// three constants must be edited together.
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InCreateMassCoupon";

            /// <summary>
            /// These three accessors are instance methods over static data, so every instance of
            /// the class reports identical names whatever its property values are.
            /// </summary>
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            /// <summary>
            /// Returns this request's own full name. It is separate from the call in WriteJson,
            /// which asks the Content payload for its full name and uses that as a wrapper key.
            /// </summary>
            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            /// <summary>
            /// Travels as a JSON string: WriteJson writes App.ToString() and ReadJson rebuilds it
            /// with AppID.From. A change to either text form must be mirrored in the other, or
            /// round trips stop matching.
            /// </summary>
            public Net.Sylerex.Octopus.Apps.AppID App { get; set; }

            /// <summary>
            /// Unlike App, this is written as a nested JSON object, placed one level deeper under a
            /// key that holds the payload's full class name.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.MassCouponData Content { get; set; }

        }

        /// <summary>
        /// Fixes the wire shape of the create request as {"app": text, "content": {fullClassName:
        /// payload}}, with both keys always present on output.
        /// </summary>
        public class InCreateMassCoupon_JsonNetConverter : JsonNetConverter<InCreateMassCoupon> {

            /// <summary>
            /// ReadJson looks keys up by name in a JObject, so the order written here does not
            /// matter to it. Example: if App prints as "a1" and Content reports the name "x.Data",
            /// the output is {"app":"a1","content":{"x.Data":{...}}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InCreateMassCoupon v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // app
                writer.WritePropertyName("app");
                // There is no null check here, unlike the optional fields elsewhere in the file,
                // so App must be set before serializing.
                writer.WriteValue(v.App.ToString());

                // content
                writer.WritePropertyName("content");
                // Opens an inner object between "content" and the payload. Its only key is the
                // payload's full class name, and the payload itself becomes that key's value.
                writer.WriteStartObject();
                writer.WritePropertyName(v.Content.GetFullClassName());
                // Sending the payload through the serializer, rather than writing it field by
                // field, means any converter or settings registered for MassCouponData shape the
                // nested JSON.
                serializer.Serialize(writer, v.Content);
                // Closes the inner wrapper object. It must come before the outer WriteEndObject
                // below, or the written JSON would be nested wrongly.
                writer.WriteEndObject();

                writer.WriteEndObject();
            }

            /// <summary>
            /// Buffers the whole request object in memory, so app and content can be fetched by key
            /// whatever their order in the input.
            /// </summary>
            public override InCreateMassCoupon ReadJson(JsonReader reader, Type objectType, InCreateMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // The app token is read as a string and parsed with AppID.From. The content token
                // is handed to the serializer whole, wrapper object included, so how the
                // class-name key is read is left to the way MassCouponData deserializes. Neither
                // key is checked for presence before use.
                return new InCreateMassCoupon(Net.Sylerex.Octopus.Apps.AppID.From(obj["app"].Value<string>()), serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MassCouponData>(obj["content"].CreateReader()));
            }

        }

        // Out: CouponsService.СreateMassCoupon
        [JsonConverter(typeof(OutCreateMassCoupon_JsonNetConverter))]
        public abstract class OutCreateMassCoupon {

            /// <summary>
            /// Each variant overrides this to call the visitor overload for its own type. Code
            /// receiving an OutCreateMassCoupon can then handle both outcomes without type tests or
            /// casts.
            /// </summary>
            public abstract void Visit(IOutCreateMassCouponVisitor visitor);

            /// <summary>
            /// Inside OutCreateMassCoupon this name hides
            /// Net.Sylerex.Services.Bookkeeper.MassCoupon, so the payload type must stay fully
            /// qualified here.
            /// </summary>
            public sealed class MassCoupon : OutCreateMassCoupon {

                /// <summary>
                /// Wraps the created coupon exactly as given. No null check is made, so a variant
                /// can hold a null payload.
                /// </summary>
                public MassCoupon(Net.Sylerex.Services.Bookkeeper.MassCoupon value) {
                    Value = value;
                }

                /// <summary>
                /// The private setter fixes the payload once the constructor has run, except for
                /// reassignment by code inside this class.
                /// </summary>
                public Net.Sylerex.Services.Bookkeeper.MassCoupon Value { get; private set; }

                /// <summary>
                /// Inside this override the static type of this is MassCoupon, so the compiler
                /// binds the call to Visit(MassCoupon). That binding is what sends each variant to
                /// its own overload.
                /// </summary>
                public override void Visit(IOutCreateMassCouponVisitor visitor) {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwraps to the payload. Casting a null MassCoupon throws a
                /// NullReferenceException, because m.Value is read without a check.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.MassCoupon(MassCoupon m) {
                    return m.Value;
                }

                /// <summary>
                /// Same as calling the constructor. Every cast produces a new wrapper, so two casts
                /// of one payload give two distinct instances.
                /// </summary>
                public static explicit operator MassCoupon(Net.Sylerex.Services.Bookkeeper.MassCoupon m) {
                    return new MassCoupon(m);
                }

            }

            /// <summary>
            /// This nested BasicFailure hides Net.Sylerex.Octopus.Common.BasicFailure inside the
            /// reply class, hence the full qualification on the payload type and on both conversion
            /// operators.
            /// </summary>
            public sealed class BasicFailure : OutCreateMassCoupon {

                /// <summary>
                /// Failure variant. The reply converter creates it when the JSON's first key is
                /// "BasicFailure", and writes that same key for it on output.
                /// </summary>
                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                /// <summary>
                /// Binds to Visit(BasicFailure), because this is statically a BasicFailure here.
                /// </summary>
                public override void Visit(IOutCreateMassCouponVisitor visitor) {
                    visitor.Visit(this);
                }

                /// <summary>
                /// The conversions are explicit in both directions, so a reply is never converted
                /// into or out of its payload without a cast written in the code.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// Needs one method per variant. Adding a third variant means adding an overload here,
            /// which stops every implementing class from compiling until it handles the new case.
            /// </summary>
            public interface IOutCreateMassCouponVisitor {

                void Visit(MassCoupon visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Only types nested inside OutCreateMassCoupon can reach this private constructor.
            /// MassCoupon and BasicFailure are therefore the only subclasses that can exist, and
            /// the two-branch logic in the converter covers every non-null instance.
            /// </summary>
            private OutCreateMassCoupon() { }

        }

        /// <summary>
        /// Encodes a reply as an object with exactly one property named after the variant, for
        /// example {"MassCoupon": {...}} or {"BasicFailure": {...}}.
        /// </summary>
        public class OutCreateMassCoupon_JsonNetConverter : JsonNetConverter<OutCreateMassCoupon> {

            /// <summary>
            /// A runtime type test chooses the property name. The literal strings written here must
            /// match the case labels in ReadJson exactly, because the switch there compares them
            /// case-sensitively.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutCreateMassCoupon al, JsonSerializer serializer) {
                writer.WriteStartObject();

                // The two variants are sealed siblings, so at most one of these tests can succeed
                // and the order of the tests does not change the result.
                if (al is OutCreateMassCoupon.MassCoupon) {
                    writer.WritePropertyName("MassCoupon");
                    // The as-cast cannot yield null here, because the is-test above has just
                    // passed.
                    var value = (al as OutCreateMassCoupon.MassCoupon).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutCreateMassCoupon.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutCreateMassCoupon.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Reached only when al is neither variant, which the private base constructor
                    // narrows to a null argument. String concatenation turns that null into an
                    // empty suffix in the message.
                    throw new Exception("Unknown OutCreateMassCoupon type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutCreateMassCoupon ReadJson(JsonReader reader, Type objectType, OutCreateMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {

                // Only the first property of the loaded object is consulted below, so any further
                // properties are ignored.
                JObject obj = JObject.Load(reader);
                // First() throws an InvalidOperationException when the object has no properties,
                // so {} fails here before the switch is reached.
                var prop = obj.Properties().First();

                // Example: {"BasicFailure":{...}} matches the second case. Its value is decoded as
                // a BasicFailure, and the method returns OutCreateMassCoupon.BasicFailure wrapping
                // it.
                switch (prop.Name) {
                    case "MassCoupon":
                        // CreateReader gives a new reader over just this property's value, so the
                        // payload is decoded apart from the outer reader, which has already moved
                        // past the whole object.
                        var massCoupon = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MassCoupon>(prop.Value.CreateReader());
                        return new OutCreateMassCoupon.MassCoupon(massCoupon);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutCreateMassCoupon.BasicFailure(failure);

                    default:
                        // Any other first key ends here, including a name that differs only in
                        // case, such as "massCoupon".
                        throw new Exception("Unknown OutCreateMassCoupon type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.UpdateMassCoupon
        [JsonConverter(typeof(InUpdateMassCoupon_JsonNetConverter))]
        public class InUpdateMassCoupon {

            /// <summary>
            /// Leaves Coupon unset; ReadJson does not use this constructor.
            /// </summary>
            public InUpdateMassCoupon() {
            }

            /// <summary>
            /// Takes the complete coupon rather than an ID, so an update request carries the whole
            /// object under one key.
            /// </summary>
            public InUpdateMassCoupon(Net.Sylerex.Services.Bookkeeper.MassCoupon coupon) {
                this.Coupon = coupon;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InUpdateMassCoupon";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InUpdateMassCoupon";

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
            /// The only field of the request. WriteJson serializes it as a nested object under
            /// "coupon".
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.MassCoupon Coupon { get; set; }

        }

        public class InUpdateMassCoupon_JsonNetConverter : JsonNetConverter<InUpdateMassCoupon> {

            /// <summary>
            /// Writes {"coupon": {...}}. Unlike the create request, no extra wrapper keyed by a
            /// class name is placed around the payload.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUpdateMassCoupon v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // coupon
                writer.WritePropertyName("coupon");
                // The coupon goes to the serializer with no null check, and whatever Json.NET
                // writes for the value ends up under "coupon".
                serializer.Serialize(writer, v.Coupon);

                writer.WriteEndObject();
            }

            public override InUpdateMassCoupon ReadJson(JsonReader reader, Type objectType, InUpdateMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Looks the key up by name and decodes its subtree. CreateReader is called
                // directly on the looked-up token, so a missing "coupon" key throws a
                // NullReferenceException here.
                var coupon = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MassCoupon>(obj["coupon"].CreateReader());
                return new InUpdateMassCoupon(coupon);
            }

        }

        // Out: CouponsService.UpdateMassCoupon
        [JsonConverter(typeof(OutUpdateMassCoupon_JsonNetConverter))]
        public abstract class OutUpdateMassCoupon {

            /// <summary>
            /// Dispatch point for the update reply, whose success case carries a BasicSuccess
            /// rather than the updated coupon.
            /// </summary>
            public abstract void Visit(IOutUpdateMassCouponVisitor visitor);

            /// <summary>
            /// Success variant of the update reply. ReadJson builds it when the first key is
            /// "BasicSuccess".
            /// </summary>
            public sealed class BasicSuccess : OutUpdateMassCoupon {

                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutUpdateMassCouponVisitor visitor) {
                    // Here this is statically a BasicSuccess, so the call binds to
                    // Visit(BasicSuccess).
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) {
                    return m.Value;
                }

                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new BasicSuccess(m);
                }

            }

            /// <summary>
            /// Failure variant. It is a separate nested class from the BasicFailure types of the
            /// other replies, so they are not interchangeable even though all of them wrap the same
            /// payload type.
            /// </summary>
            public sealed class BasicFailure : OutUpdateMassCoupon {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutUpdateMassCouponVisitor visitor) {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwrapping a null instance throws, because m.Value is read without a check.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// One overload per variant. A visitor for update replies is a different interface from
            /// the one for create replies, so a single class that handles both must implement both.
            /// </summary>
            public interface IOutUpdateMassCouponVisitor {

                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Keeps BasicSuccess and BasicFailure the only possible subclasses, which is what lets
            /// the converter's if-else chain cover every non-null value.
            /// </summary>
            private OutUpdateMassCoupon() { }

        }

        public class OutUpdateMassCoupon_JsonNetConverter : JsonNetConverter<OutUpdateMassCoupon> {

            /// <summary>
            /// Writes either {"BasicSuccess": ...} or {"BasicFailure": ...}, with a single key in
            /// both cases.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUpdateMassCoupon al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutUpdateMassCoupon.BasicSuccess) {
                    writer.WritePropertyName("BasicSuccess");
                    var value = (al as OutUpdateMassCoupon.BasicSuccess).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutUpdateMassCoupon.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutUpdateMassCoupon.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Only a null al reaches this branch, since no other subclass can exist.
                    throw new Exception("Unknown OutUpdateMassCoupon type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutUpdateMassCoupon ReadJson(JsonReader reader, Type objectType, OutUpdateMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {

                // The object is read whole, and then only its first property decides the variant.
                JObject obj = JObject.Load(reader);
                // Throws an InvalidOperationException for an empty object.
                var prop = obj.Properties().First();

                switch (prop.Name) {
                    // Example: {"BasicSuccess":{...}} decodes the value as a BasicSuccess and
                    // returns the success variant.
                    case "BasicSuccess":
                        var success = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutUpdateMassCoupon.BasicSuccess(success);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutUpdateMassCoupon.BasicFailure(failure);

                    default:
                        // A key not spelled exactly like one of the two cases above is rejected
                        // with a plain Exception.
                        throw new Exception("Unknown OutUpdateMassCoupon type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.DeleteMassCoupon
        [JsonConverter(typeof(InDeleteMassCoupon_JsonNetConverter))]
        public class InDeleteMassCoupon {

            /// <summary>
            /// Leaves Id unset. The converter builds instances through the one-argument constructor
            /// instead.
            /// </summary>
            public InDeleteMassCoupon() {
            }

            /// <summary>
            /// The delete request names the coupon by ID only, while the update request carries the
            /// whole coupon.
            /// </summary>
            public InDeleteMassCoupon(Net.Sylerex.Services.Bookkeeper.CouponID id) {
                this.Id = id;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InDeleteMassCoupon";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InDeleteMassCoupon";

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
            /// Serialized as a string, with ToString on write and CouponID.From on read, so the two
            /// must agree on the text form.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.CouponID Id { get; set; }

        }

        public class InDeleteMassCoupon_JsonNetConverter : JsonNetConverter<InDeleteMassCoupon> {

            /// <summary>
            /// Produces {"id": text}. The ID is always written, and a null Id makes the ToString
            /// call throw.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InDeleteMassCoupon v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // id
                writer.WritePropertyName("id");
                // Written as a JSON string from ToString, whereas OutIssueTargeted below hands a
                // CouponID to the serializer instead.
                writer.WriteValue(v.Id.ToString());

                writer.WriteEndObject();
            }

            public override InDeleteMassCoupon ReadJson(JsonReader reader, Type objectType, InDeleteMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // CouponID.From must accept exactly the text that CouponID.ToString produced. The
                // key is not checked for presence first.
                return new InDeleteMassCoupon(Net.Sylerex.Services.Bookkeeper.CouponID.From(obj["id"].Value<string>()));
            }

        }

        // Out: CouponsService.DeleteMassCoupon
        [JsonConverter(typeof(OutDeleteMassCoupon_JsonNetConverter))]
        public abstract class OutDeleteMassCoupon {

            /// <summary>
            /// Entry point for visitors over delete replies.
            /// </summary>
            public abstract void Visit(IOutDeleteMassCouponVisitor visitor);

            /// <summary>
            /// Success case of a delete, wrapping a BasicSuccess.
            /// </summary>
            public sealed class BasicSuccess : OutDeleteMassCoupon {

                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutDeleteMassCouponVisitor visitor) {
                    // Statically a BasicSuccess here, so the call binds to Visit(BasicSuccess).
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) {
                    return m.Value;
                }

                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new BasicSuccess(m);
                }

            }

            /// <summary>
            /// Failure case of a delete. ReadJson creates it for the key "BasicFailure".
            /// </summary>
            public sealed class BasicFailure : OutDeleteMassCoupon {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutDeleteMassCouponVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// Implement both methods to handle a delete reply. Visit on the reply calls exactly
            /// one of them.
            /// </summary>
            public interface IOutDeleteMassCouponVisitor {

                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Private, so the nested variants are the only subclasses.
            /// </summary>
            private OutDeleteMassCoupon() { }

        }

        public class OutDeleteMassCoupon_JsonNetConverter : JsonNetConverter<OutDeleteMassCoupon> {

            /// <summary>
            /// The type test picks the key, and each key must match a case label in ReadJson letter
            /// for letter.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutDeleteMassCoupon al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutDeleteMassCoupon.BasicSuccess) {
                    writer.WritePropertyName("BasicSuccess");
                    var value = (al as OutDeleteMassCoupon.BasicSuccess).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutDeleteMassCoupon.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutDeleteMassCoupon.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Reached only with a null argument.
                    throw new Exception("Unknown OutDeleteMassCoupon type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutDeleteMassCoupon ReadJson(JsonReader reader, Type objectType, OutDeleteMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // Later properties, if any, are never examined, and an empty object makes First
                // throw.
                var prop = obj.Properties().First();

                // Example: {"BasicFailure":{...}} yields OutDeleteMassCoupon.BasicFailure.
                switch (prop.Name) {
                    case "BasicSuccess":
                        var success = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutDeleteMassCoupon.BasicSuccess(success);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutDeleteMassCoupon.BasicFailure(failure);

                    default:
                        // An unknown first key raises a plain Exception that names the key.
                        throw new Exception("Unknown OutDeleteMassCoupon type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.GetMassCoupons
        [JsonConverter(typeof(InGetMassCoupons_JsonNetConverter))]
        public class InGetMassCoupons {

            /// <summary>
            /// Leaves App and Iterator unset.
            /// </summary>
            public InGetMassCoupons() {
            }

            /// <summary>
            /// Iterator may be passed as null, in which case WriteJson leaves the key out entirely.
            /// </summary>
            public InGetMassCoupons(Net.Sylerex.Octopus.Apps.AppID app, Net.Sylerex.Octopus.Common.Iterator iterator) {
                this.App = app;
                this.Iterator = iterator;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InGetMassCoupons";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InGetMassCoupons";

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
            /// Always written as text via ToString, with no null check.
            /// </summary>
            public Net.Sylerex.Octopus.Apps.AppID App { get; set; }

            /// <summary>
            /// Optional. A null value makes WriteJson skip the "iterator" key, and ReadJson maps an
            /// absent or JSON-null key back to null.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Iterator Iterator { get; set; }

        }

        public class InGetMassCoupons_JsonNetConverter : JsonNetConverter<InGetMassCoupons> {

            /// <summary>
            /// Example outputs: with a null Iterator the result is {"app":"a1"}; with one set it is
            /// {"app":"a1","iterator":{...}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetMassCoupons v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // app
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());

                // iterator
                if (v.Iterator != null) {
                    writer.WritePropertyName("iterator");
                    // Serialized through the serializer, so the nested shape is whatever Json.NET
                    // produces for Iterator.
                    serializer.Serialize(writer, v.Iterator);
                }

                writer.WriteEndObject();
            }

            public override InGetMassCoupons ReadJson(JsonReader reader, Type objectType, InGetMassCoupons existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Starts as null, so both a missing key and an explicit "iterator": null decode to
                // a null Iterator, mirroring what WriteJson omits.
                Net.Sylerex.Octopus.Common.Iterator iterator = null;
                // Checks presence first and token type second. obj["iterator"] returns null for a
                // missing key, but a token of type Null for an explicit JSON null.
                if (obj["iterator"] != null && obj["iterator"].Type != JTokenType.Null)
                    iterator = serializer.Deserialize<Net.Sylerex.Octopus.Common.Iterator>(obj["iterator"].CreateReader());

                // app is required and parsed without a presence check; iterator is whatever the
                // optional branch above produced.
                return new InGetMassCoupons(Net.Sylerex.Octopus.Apps.AppID.From(obj["app"].Value<string>()), iterator);
            }

        }

        // Out: CouponsService.GetMassCoupons
        [JsonConverter(typeof(OutGetMassCoupons_JsonNetConverter))]
        public abstract class OutGetMassCoupons {

            /// <summary>
            /// Entry point for visitors over list replies.
            /// </summary>
            public abstract void Visit(IOutGetMassCouponsVisitor visitor);

            /// <summary>
            /// The nested name hides Net.Sylerex.Octopus.Marketing.MassCouponsListResponse, even
            /// though that type shares this file's namespace, so it is written fully qualified.
            /// </summary>
            public sealed class MassCouponsListResponse : OutGetMassCoupons {

                /// <summary>
                /// Wraps the list response unchanged, with no null check.
                /// </summary>
                public MassCouponsListResponse(Net.Sylerex.Octopus.Marketing.MassCouponsListResponse value) {
                    Value = value;
                }

                /// <summary>
                /// Fixed after construction by the private setter.
                /// </summary>
                public Net.Sylerex.Octopus.Marketing.MassCouponsListResponse Value { get; private set; }

                public override void Visit(IOutGetMassCouponsVisitor visitor) {
                    // Binds to Visit(MassCouponsListResponse) through the static type of this.
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwrapping a null instance throws, because m.Value is read without a check.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Marketing.MassCouponsListResponse(MassCouponsListResponse m) {
                    return m.Value;
                }

                public static explicit operator MassCouponsListResponse(Net.Sylerex.Octopus.Marketing.MassCouponsListResponse m) {
                    return new MassCouponsListResponse(m);
                }

            }

            /// <summary>
            /// Failure variant of the list reply, distinct from the BasicFailure classes nested in
            /// the other replies.
            /// </summary>
            public sealed class BasicFailure : OutGetMassCoupons {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetMassCouponsVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// A visitor must handle both the list case and the failure case.
            /// </summary>
            public interface IOutGetMassCouponsVisitor {

                void Visit(MassCouponsListResponse visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Restricts subclasses to the two nested variants.
            /// </summary>
            private OutGetMassCoupons() { }

        }

        public class OutGetMassCoupons_JsonNetConverter : JsonNetConverter<OutGetMassCoupons> {

            /// <summary>
            /// Writes {"MassCouponsListResponse": {...}} or {"BasicFailure": {...}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGetMassCoupons al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutGetMassCoupons.MassCouponsListResponse) {
                    writer.WritePropertyName("MassCouponsListResponse");
                    var value = (al as OutGetMassCoupons.MassCouponsListResponse).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutGetMassCoupons.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutGetMassCoupons.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Reached only with a null al.
                    throw new Exception("Unknown OutGetMassCoupons type: " + al);
                }

                writer.WriteEndObject();
            }

            /// <summary>
            /// Decodes by the first property name, which must be one of the two keys that WriteJson
            /// writes.
            /// </summary>
            public override OutGetMassCoupons ReadJson(JsonReader reader, Type objectType, OutGetMassCoupons existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object throws an InvalidOperationException here, and properties after
                // the first are ignored.
                var prop = obj.Properties().First();

                switch (prop.Name) {
                    // Example: {"MassCouponsListResponse":{...}} decodes the value and wraps it in
                    // the list variant.
                    case "MassCouponsListResponse":
                        var response = serializer.Deserialize<Net.Sylerex.Octopus.Marketing.MassCouponsListResponse>(prop.Value.CreateReader());
                        return new OutGetMassCoupons.MassCouponsListResponse(response);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetMassCoupons.BasicFailure(failure);

                    default:
                        // An unknown first key throws.
                        throw new Exception("Unknown OutGetMassCoupons type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.RegisterMassCoupon
        [JsonConverter(typeof(InRegisterMassCoupon_JsonNetConverter))]
        public class InRegisterMassCoupon {

            /// <summary>
            /// Leaves Id and Env unset.
            /// </summary>
            public InRegisterMassCoupon() {
            }

            /// <summary>
            /// The converter writes both fields without null checks, so both must be set before
            /// serializing.
            /// </summary>
            public InRegisterMassCoupon(Net.Sylerex.Services.Bookkeeper.CouponID id, Net.Sylerex.Octopus.Common.Environment env) {
                this.Id = id;
                this.Env = env;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InRegisterMassCoupon";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InRegisterMassCoupon";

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
            /// Text form through ToString and CouponID.From, as in the delete request.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.CouponID Id { get; set; }

            /// <summary>
            /// Written with ToString and read back with EnvironmentHelpers.From, so that helper
            /// must accept every text that the Environment's ToString can produce.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

        }

        public class InRegisterMassCoupon_JsonNetConverter : JsonNetConverter<InRegisterMassCoupon> {

            /// <summary>
            /// Produces {"id": text, "env": text}, with both keys always present.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InRegisterMassCoupon v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // id
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());

                // env
                writer.WritePropertyName("env");
                // No null check; ToString is called directly on Env.
                writer.WriteValue(v.Env.ToString());

                writer.WriteEndObject();
            }

            public override InRegisterMassCoupon ReadJson(JsonReader reader, Type objectType, InRegisterMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Neither key is checked for presence, unlike the optional iterator, message and
                // id keys elsewhere in the file.
                return new InRegisterMassCoupon(Net.Sylerex.Services.Bookkeeper.CouponID.From(obj["id"].Value<string>()), EnvironmentHelpers.From(obj["env"].Value<string>()));
            }

        }

        // Out: CouponsService.RegisterMassCoupon
        [JsonConverter(typeof(OutRegisterMassCoupon_JsonNetConverter))]
        public abstract class OutRegisterMassCoupon {

            /// <summary>
            /// Entry point for visitors over register replies.
            /// </summary>
            public abstract void Visit(IOutRegisterMassCouponVisitor visitor);

            /// <summary>
            /// Success case of a register call, carrying only a BasicSuccess.
            /// </summary>
            public sealed class BasicSuccess : OutRegisterMassCoupon {

                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutRegisterMassCouponVisitor visitor) {
                    // Binds to Visit(BasicSuccess).
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) {
                    return m.Value;
                }

                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new BasicSuccess(m);
                }

            }

            /// <summary>
            /// Failure case, created by ReadJson for the key "BasicFailure".
            /// </summary>
            public sealed class BasicFailure : OutRegisterMassCoupon {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutRegisterMassCouponVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// An implementation must handle both cases.
            /// </summary>
            public interface IOutRegisterMassCouponVisitor {

                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Private, so the two nested variants are the only subclasses.
            /// </summary>
            private OutRegisterMassCoupon() { }

        }

        public class OutRegisterMassCoupon_JsonNetConverter : JsonNetConverter<OutRegisterMassCoupon> {

            /// <summary>
            /// The key names written here must equal the case labels in ReadJson.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutRegisterMassCoupon al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutRegisterMassCoupon.BasicSuccess) {
                    writer.WritePropertyName("BasicSuccess");
                    var value = (al as OutRegisterMassCoupon.BasicSuccess).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutRegisterMassCoupon.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutRegisterMassCoupon.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Only null reaches this branch.
                    throw new Exception("Unknown OutRegisterMassCoupon type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutRegisterMassCoupon ReadJson(JsonReader reader, Type objectType, OutRegisterMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object throws, and only the first property counts.
                var prop = obj.Properties().First();

                // Example: {"BasicSuccess":{...}} returns the success variant.
                switch (prop.Name) {
                    case "BasicSuccess":
                        var success = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutRegisterMassCoupon.BasicSuccess(success);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutRegisterMassCoupon.BasicFailure(failure);

                    default:
                        // An unknown first key throws.
                        throw new Exception("Unknown OutRegisterMassCoupon type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.UnregisterMassCoupon
        [JsonConverter(typeof(InUnregisterMassCoupon_JsonNetConverter))]
        public class InUnregisterMassCoupon {

            /// <summary>
            /// Leaves Id and Env unset.
            /// </summary>
            public InUnregisterMassCoupon() {
            }

            /// <summary>
            /// Same fields and JSON shape as the register request; only the class name and its
            /// converter differ.
            /// </summary>
            public InUnregisterMassCoupon(Net.Sylerex.Services.Bookkeeper.CouponID id, Net.Sylerex.Octopus.Common.Environment env) {
                this.Id = id;
                this.Env = env;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InUnregisterMassCoupon";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InUnregisterMassCoupon";

            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public Net.Sylerex.Services.Bookkeeper.CouponID Id { get; set; }

            /// <summary>
            /// Environment is encoded with ToString and decoded by EnvironmentHelpers.From.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

        }

        public class InUnregisterMassCoupon_JsonNetConverter : JsonNetConverter<InUnregisterMassCoupon> {

            /// <summary>
            /// Writes {"id": text, "env": text} with no null checks.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUnregisterMassCoupon v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // id
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());

                // env
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());

                writer.WriteEndObject();
            }

            public override InUnregisterMassCoupon ReadJson(JsonReader reader, Type objectType, InUnregisterMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Both required keys are parsed without presence checks.
                return new InUnregisterMassCoupon(Net.Sylerex.Services.Bookkeeper.CouponID.From(obj["id"].Value<string>()), EnvironmentHelpers.From(obj["env"].Value<string>()));
            }

        }

        // Out: CouponsService.UnregisterMassCoupon
        [JsonConverter(typeof(OutUnregisterMassCoupon_JsonNetConverter))]
        public abstract class OutUnregisterMassCoupon {

            /// <summary>
            /// Visitor entry point for unregister replies.
            /// </summary>
            public abstract void Visit(IOutUnregisterMassCouponVisitor visitor);

            /// <summary>
            /// Success variant wrapping a BasicSuccess.
            /// </summary>
            public sealed class BasicSuccess : OutUnregisterMassCoupon {

                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutUnregisterMassCouponVisitor visitor) {
                    // The static type of this selects Visit(BasicSuccess).
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) {
                    return m.Value;
                }

                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new BasicSuccess(m);
                }

            }

            /// <summary>
            /// Failure variant of the unregister reply.
            /// </summary>
            public sealed class BasicFailure : OutUnregisterMassCoupon {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutUnregisterMassCouponVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// One overload per variant.
            /// </summary>
            public interface IOutUnregisterMassCouponVisitor {

                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Closes the set of subclasses to the two nested ones.
            /// </summary>
            private OutUnregisterMassCoupon() { }

        }

        public class OutUnregisterMassCoupon_JsonNetConverter : JsonNetConverter<OutUnregisterMassCoupon> {

            /// <summary>
            /// Emits a single key that names the variant.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUnregisterMassCoupon al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutUnregisterMassCoupon.BasicSuccess) {
                    writer.WritePropertyName("BasicSuccess");
                    var value = (al as OutUnregisterMassCoupon.BasicSuccess).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutUnregisterMassCoupon.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutUnregisterMassCoupon.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Only a null al gets here.
                    throw new Exception("Unknown OutUnregisterMassCoupon type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutUnregisterMassCoupon ReadJson(JsonReader reader, Type objectType, OutUnregisterMassCoupon existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object makes First throw.
                var prop = obj.Properties().First();

                // Example: {"BasicFailure":{...}} yields the failure variant.
                switch (prop.Name) {
                    case "BasicSuccess":
                        var success = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutUnregisterMassCoupon.BasicSuccess(success);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutUnregisterMassCoupon.BasicFailure(failure);

                    default:
                        // Any other key throws.
                        throw new Exception("Unknown OutUnregisterMassCoupon type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.СreateCouponTemplate
        [JsonConverter(typeof(InCreateCouponTemplate_JsonNetConverter))]
        public class InCreateCouponTemplate {

            /// <summary>
            /// Leaves App and Content unset.
            /// </summary>
            public InCreateCouponTemplate() {
            }

            /// <summary>
            /// Stores both arguments unchecked. A null Content later makes WriteJson throw when it
            /// asks for the class name.
            /// </summary>
            public InCreateCouponTemplate(Net.Sylerex.Octopus.Apps.AppID app, Net.Sylerex.Services.Bookkeeper.CouponTemplateData content) {
                this.App = app;
                this.Content = content;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InCreateCouponTemplate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InCreateCouponTemplate";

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
            /// Encoded with ToString and decoded with AppID.From.
            /// </summary>
            public Net.Sylerex.Octopus.Apps.AppID App { get; set; }

            /// <summary>
            /// Written inside a wrapper object keyed by the payload's full class name.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.CouponTemplateData Content { get; set; }

        }

        public class InCreateCouponTemplate_JsonNetConverter : JsonNetConverter<InCreateCouponTemplate> {

            /// <summary>
            /// Same layout as the mass coupon create request: {"app": text, "content":
            /// {fullClassName: payload}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InCreateCouponTemplate v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // app
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());

                // content
                writer.WritePropertyName("content");
                // Opens the wrapper, whose only key is the payload's full class name.
                writer.WriteStartObject();
                // The key is read from the payload instance, so it is whatever GetFullClassName
                // returns for the object actually stored.
                writer.WritePropertyName(v.Content.GetFullClassName());
                serializer.Serialize(writer, v.Content);
                // Must close before the outer object does.
                writer.WriteEndObject();

                writer.WriteEndObject();
            }

            public override InCreateCouponTemplate ReadJson(JsonReader reader, Type objectType, InCreateCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // The content token, wrapper included, is passed whole to the serializer as
                // CouponTemplateData. Neither key is checked for presence.
                return new InCreateCouponTemplate(Net.Sylerex.Octopus.Apps.AppID.From(obj["app"].Value<string>()), serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponTemplateData>(obj["content"].CreateReader()));
            }

        }

        // Out: CouponsService.СreateCouponTemplate
        [JsonConverter(typeof(OutCreateCouponTemplate_JsonNetConverter))]
        public abstract class OutCreateCouponTemplate {

            /// <summary>
            /// Visitor entry point for create-template replies.
            /// </summary>
            public abstract void Visit(IOutCreateCouponTemplateVisitor visitor);

            /// <summary>
            /// The nested name hides Net.Sylerex.Services.Bookkeeper.CouponTemplate inside this
            /// class.
            /// </summary>
            public sealed class CouponTemplate : OutCreateCouponTemplate {

                /// <summary>
                /// Wraps the created template unchanged.
                /// </summary>
                public CouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplate value) {
                    Value = value;
                }

                /// <summary>
                /// Fixed after construction by the private setter.
                /// </summary>
                public Net.Sylerex.Services.Bookkeeper.CouponTemplate Value { get; private set; }

                public override void Visit(IOutCreateCouponTemplateVisitor visitor) {
                    // Binds to Visit(CouponTemplate).
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwrapping null throws, because m.Value is read without a check.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.CouponTemplate(CouponTemplate m) {
                    return m.Value;
                }

                public static explicit operator CouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplate m) {
                    return new CouponTemplate(m);
                }

            }

            /// <summary>
            /// Failure variant of the create-template reply.
            /// </summary>
            public sealed class BasicFailure : OutCreateCouponTemplate {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutCreateCouponTemplateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// Implementations handle the created template and the failure.
            /// </summary>
            public interface IOutCreateCouponTemplateVisitor {

                void Visit(CouponTemplate visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Limits subclasses to the two nested ones.
            /// </summary>
            private OutCreateCouponTemplate() { }

        }

        public class OutCreateCouponTemplate_JsonNetConverter : JsonNetConverter<OutCreateCouponTemplate> {

            /// <summary>
            /// Writes {"CouponTemplate": {...}} or {"BasicFailure": {...}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutCreateCouponTemplate al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutCreateCouponTemplate.CouponTemplate) {
                    writer.WritePropertyName("CouponTemplate");
                    var value = (al as OutCreateCouponTemplate.CouponTemplate).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutCreateCouponTemplate.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutCreateCouponTemplate.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Reached only with a null al.
                    throw new Exception("Unknown OutCreateCouponTemplate type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutCreateCouponTemplate ReadJson(JsonReader reader, Type objectType, OutCreateCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // First() on an empty object throws, and only the first property decides the
                // variant.
                var prop = obj.Properties().First();

                switch (prop.Name) {
                    case "CouponTemplate":
                        // Decodes the value of the "CouponTemplate" property through a reader over
                        // that subtree.
                        var template = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponTemplate>(prop.Value.CreateReader());
                        return new OutCreateCouponTemplate.CouponTemplate(template);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutCreateCouponTemplate.BasicFailure(failure);

                    default:
                        // An unknown key throws.
                        throw new Exception("Unknown OutCreateCouponTemplate type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.UpdateCouponTemplate
        [JsonConverter(typeof(InUpdateCouponTemplate_JsonNetConverter))]
        public class InUpdateCouponTemplate {

            /// <summary>
            /// Leaves Coupon unset.
            /// </summary>
            public InUpdateCouponTemplate() {
            }

            /// <summary>
            /// The parameter and the property are named coupon but hold a CouponTemplate, and the
            /// JSON key is "coupon" as well.
            /// </summary>
            public InUpdateCouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplate coupon) {
                this.Coupon = coupon;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InUpdateCouponTemplate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InUpdateCouponTemplate";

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
            /// Serialized as a nested object under "coupon".
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.CouponTemplate Coupon { get; set; }

        }

        public class InUpdateCouponTemplate_JsonNetConverter : JsonNetConverter<InUpdateCouponTemplate> {

            /// <summary>
            /// Writes {"coupon": {...}} with no class-name wrapper.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUpdateCouponTemplate v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // coupon
                writer.WritePropertyName("coupon");
                // No null check before serializing.
                serializer.Serialize(writer, v.Coupon);

                writer.WriteEndObject();
            }

            public override InUpdateCouponTemplate ReadJson(JsonReader reader, Type objectType, InUpdateCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // A missing "coupon" key throws a NullReferenceException at CreateReader.
                var coupon = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponTemplate>(obj["coupon"].CreateReader());
                return new InUpdateCouponTemplate(coupon);
            }

        }

        // Out: CouponsService.UpdateCouponTemplate
        [JsonConverter(typeof(OutUpdateCouponTemplate_JsonNetConverter))]
        public abstract class OutUpdateCouponTemplate {

            /// <summary>
            /// Visitor entry point for update-template replies.
            /// </summary>
            public abstract void Visit(IOutUpdateCouponTemplateVisitor visitor);

            /// <summary>
            /// Success variant carrying a BasicSuccess.
            /// </summary>
            public sealed class BasicSuccess : OutUpdateCouponTemplate {

                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutUpdateCouponTemplateVisitor visitor) {
                    // Binds to Visit(BasicSuccess).
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) {
                    return m.Value;
                }

                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new BasicSuccess(m);
                }

            }

            /// <summary>
            /// Failure variant of the update-template reply.
            /// </summary>
            public sealed class BasicFailure : OutUpdateCouponTemplate {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutUpdateCouponTemplateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// One overload per variant.
            /// </summary>
            public interface IOutUpdateCouponTemplateVisitor {

                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Only the two nested variants can derive from this class.
            /// </summary>
            private OutUpdateCouponTemplate() { }

        }

        public class OutUpdateCouponTemplate_JsonNetConverter : JsonNetConverter<OutUpdateCouponTemplate> {

            /// <summary>
            /// Writes a single key naming the variant.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUpdateCouponTemplate al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutUpdateCouponTemplate.BasicSuccess) {
                    writer.WritePropertyName("BasicSuccess");
                    var value = (al as OutUpdateCouponTemplate.BasicSuccess).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutUpdateCouponTemplate.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutUpdateCouponTemplate.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Only a null al reaches this branch.
                    throw new Exception("Unknown OutUpdateCouponTemplate type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutUpdateCouponTemplate ReadJson(JsonReader reader, Type objectType, OutUpdateCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object throws.
                var prop = obj.Properties().First();

                // Example: {"BasicSuccess":{...}} returns OutUpdateCouponTemplate.BasicSuccess.
                switch (prop.Name) {
                    case "BasicSuccess":
                        var success = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutUpdateCouponTemplate.BasicSuccess(success);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutUpdateCouponTemplate.BasicFailure(failure);

                    default:
                        // An unknown key throws.
                        throw new Exception("Unknown OutUpdateCouponTemplate type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.DeleteCouponTemplate
        [JsonConverter(typeof(InDeleteCouponTemplate_JsonNetConverter))]
        public class InDeleteCouponTemplate {

            public InDeleteCouponTemplate() {
            }

            /// <summary>
            /// Names the template by ID only.
            /// </summary>
            public InDeleteCouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplateID id) {
                this.Id = id;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InDeleteCouponTemplate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InDeleteCouponTemplate";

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
            /// Text form through ToString and CouponTemplateID.From.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.CouponTemplateID Id { get; set; }

        }

        public class InDeleteCouponTemplate_JsonNetConverter : JsonNetConverter<InDeleteCouponTemplate> {

            /// <summary>
            /// Writes {"id": text}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InDeleteCouponTemplate v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // id
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());

                writer.WriteEndObject();
            }

            public override InDeleteCouponTemplate ReadJson(JsonReader reader, Type objectType, InDeleteCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // From must accept the text that ToString produced, and the key is not checked for
                // presence.
                return new InDeleteCouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplateID.From(obj["id"].Value<string>()));
            }

        }

        // Out: CouponsService.DeleteCouponTemplate
        [JsonConverter(typeof(OutDeleteCouponTemplate_JsonNetConverter))]
        public abstract class OutDeleteCouponTemplate {

            /// <summary>
            /// Visitor entry point for delete-template replies.
            /// </summary>
            public abstract void Visit(IOutDeleteCouponTemplateVisitor visitor);

            /// <summary>
            /// Success variant wrapping a BasicSuccess.
            /// </summary>
            public sealed class BasicSuccess : OutDeleteCouponTemplate {

                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutDeleteCouponTemplateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) {
                    return m.Value;
                }

                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new BasicSuccess(m);
                }

            }

            /// <summary>
            /// Failure variant of the delete-template reply.
            /// </summary>
            public sealed class BasicFailure : OutDeleteCouponTemplate {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutDeleteCouponTemplateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// Both cases must be handled by an implementation.
            /// </summary>
            public interface IOutDeleteCouponTemplateVisitor {

                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Closes the set of subclasses.
            /// </summary>
            private OutDeleteCouponTemplate() { }

        }

        public class OutDeleteCouponTemplate_JsonNetConverter : JsonNetConverter<OutDeleteCouponTemplate> {

            /// <summary>
            /// The key written here must match a case label in ReadJson.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutDeleteCouponTemplate al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutDeleteCouponTemplate.BasicSuccess) {
                    writer.WritePropertyName("BasicSuccess");
                    var value = (al as OutDeleteCouponTemplate.BasicSuccess).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutDeleteCouponTemplate.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutDeleteCouponTemplate.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Only a null argument gets here.
                    throw new Exception("Unknown OutDeleteCouponTemplate type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutDeleteCouponTemplate ReadJson(JsonReader reader, Type objectType, OutDeleteCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // Empty objects throw, and extra properties are ignored.
                var prop = obj.Properties().First();

                // Example: {"BasicFailure":{...}} yields the failure variant.
                switch (prop.Name) {
                    case "BasicSuccess":
                        var success = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutDeleteCouponTemplate.BasicSuccess(success);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutDeleteCouponTemplate.BasicFailure(failure);

                    default:
                        // An unknown key throws.
                        throw new Exception("Unknown OutDeleteCouponTemplate type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.GetCouponTemplates
        [JsonConverter(typeof(InGetCouponTemplates_JsonNetConverter))]
        public class InGetCouponTemplates {

            public InGetCouponTemplates() {
            }

            /// <summary>
            /// Iterator may be null, in which case the key is omitted on output.
            /// </summary>
            public InGetCouponTemplates(Net.Sylerex.Octopus.Apps.AppID app, Net.Sylerex.Octopus.Common.Iterator iterator) {
                this.App = app;
                this.Iterator = iterator;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InGetCouponTemplates";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InGetCouponTemplates";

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

            /// <summary>
            /// Optional; the same null handling as in the mass coupon list request.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Iterator Iterator { get; set; }

        }

        public class InGetCouponTemplates_JsonNetConverter : JsonNetConverter<InGetCouponTemplates> {

            /// <summary>
            /// Example: {"app":"a1"} when Iterator is null, otherwise
            /// {"app":"a1","iterator":{...}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetCouponTemplates v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // app
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());

                // iterator
                if (v.Iterator != null) {
                    writer.WritePropertyName("iterator");
                    serializer.Serialize(writer, v.Iterator);
                }

                writer.WriteEndObject();
            }

            public override InGetCouponTemplates ReadJson(JsonReader reader, Type objectType, InGetCouponTemplates existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Null default, so an absent key and a JSON null both give a null Iterator.
                Net.Sylerex.Octopus.Common.Iterator iterator = null;
                // The presence test must come before the type test, since a missing key yields
                // null rather than a Null token.
                if (obj["iterator"] != null && obj["iterator"].Type != JTokenType.Null)
                    iterator = serializer.Deserialize<Net.Sylerex.Octopus.Common.Iterator>(obj["iterator"].CreateReader());

                // app is required and parsed without a presence check.
                return new InGetCouponTemplates(Net.Sylerex.Octopus.Apps.AppID.From(obj["app"].Value<string>()), iterator);
            }

        }

        // Out: CouponsService.GetCouponTemplates
        [JsonConverter(typeof(OutGetCouponTemplates_JsonNetConverter))]
        public abstract class OutGetCouponTemplates {

            /// <summary>
            /// Visitor entry point for template list replies.
            /// </summary>
            public abstract void Visit(IOutGetCouponTemplatesVisitor visitor);

            /// <summary>
            /// The nested name hides Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse
            /// inside this class.
            /// </summary>
            public sealed class CouponTemplatesListResponse : OutGetCouponTemplates {

                /// <summary>
                /// Wraps the list response unchanged.
                /// </summary>
                public CouponTemplatesListResponse(Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse Value { get; private set; }

                public override void Visit(IOutGetCouponTemplatesVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse(CouponTemplatesListResponse m) {
                    return m.Value;
                }

                public static explicit operator CouponTemplatesListResponse(Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse m) {
                    return new CouponTemplatesListResponse(m);
                }

            }

            /// <summary>
            /// Failure variant of the template list reply.
            /// </summary>
            public sealed class BasicFailure : OutGetCouponTemplates {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetCouponTemplatesVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// One overload per variant.
            /// </summary>
            public interface IOutGetCouponTemplatesVisitor {

                void Visit(CouponTemplatesListResponse visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Limits subclasses to the two nested variants.
            /// </summary>
            private OutGetCouponTemplates() { }

        }

        public class OutGetCouponTemplates_JsonNetConverter : JsonNetConverter<OutGetCouponTemplates> {

            /// <summary>
            /// Writes {"CouponTemplatesListResponse": {...}} or {"BasicFailure": {...}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGetCouponTemplates al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutGetCouponTemplates.CouponTemplatesListResponse) {
                    writer.WritePropertyName("CouponTemplatesListResponse");
                    var value = (al as OutGetCouponTemplates.CouponTemplatesListResponse).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutGetCouponTemplates.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutGetCouponTemplates.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Only null reaches this branch.
                    throw new Exception("Unknown OutGetCouponTemplates type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutGetCouponTemplates ReadJson(JsonReader reader, Type objectType, OutGetCouponTemplates existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object throws; only the first property counts.
                var prop = obj.Properties().First();

                switch (prop.Name) {
                    // Example: this key decodes its value as a CouponTemplatesListResponse and
                    // wraps it.
                    case "CouponTemplatesListResponse":
                        var response = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponTemplatesListResponse>(prop.Value.CreateReader());
                        return new OutGetCouponTemplates.CouponTemplatesListResponse(response);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetCouponTemplates.BasicFailure(failure);

                    default:
                        // An unknown key throws.
                        throw new Exception("Unknown OutGetCouponTemplates type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.RegisterCouponTemplate
        [JsonConverter(typeof(InRegisterCouponTemplate_JsonNetConverter))]
        public class InRegisterCouponTemplate {

            public InRegisterCouponTemplate() {
            }

            /// <summary>
            /// Both fields are required by the converter.
            /// </summary>
            public InRegisterCouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplateID id, Net.Sylerex.Octopus.Common.Environment env) {
                this.Id = id;
                this.Env = env;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InRegisterCouponTemplate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InRegisterCouponTemplate";

            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public Net.Sylerex.Services.Bookkeeper.CouponTemplateID Id { get; set; }

            /// <summary>
            /// Encoded with ToString and decoded by EnvironmentHelpers.From.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

        }

        public class InRegisterCouponTemplate_JsonNetConverter : JsonNetConverter<InRegisterCouponTemplate> {

            /// <summary>
            /// Writes {"id": text, "env": text} with no null checks.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InRegisterCouponTemplate v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // id
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());

                // env
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());

                writer.WriteEndObject();
            }

            public override InRegisterCouponTemplate ReadJson(JsonReader reader, Type objectType, InRegisterCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Neither key is checked for presence before parsing.
                return new InRegisterCouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplateID.From(obj["id"].Value<string>()), EnvironmentHelpers.From(obj["env"].Value<string>()));
            }

        }

        // Out: CouponsService.RegisterCouponTemplate
        [JsonConverter(typeof(OutRegisterCouponTemplate_JsonNetConverter))]
        public abstract class OutRegisterCouponTemplate {

            /// <summary>
            /// Visitor entry point for register-template replies.
            /// </summary>
            public abstract void Visit(IOutRegisterCouponTemplateVisitor visitor);

            /// <summary>
            /// Success variant carrying a BasicSuccess.
            /// </summary>
            public sealed class BasicSuccess : OutRegisterCouponTemplate {

                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutRegisterCouponTemplateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) {
                    return m.Value;
                }

                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new BasicSuccess(m);
                }

            }

            /// <summary>
            /// Failure variant.
            /// </summary>
            public sealed class BasicFailure : OutRegisterCouponTemplate {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutRegisterCouponTemplateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// One overload per variant.
            /// </summary>
            public interface IOutRegisterCouponTemplateVisitor {

                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Only the nested variants can derive from this class.
            /// </summary>
            private OutRegisterCouponTemplate() { }

        }

        public class OutRegisterCouponTemplate_JsonNetConverter : JsonNetConverter<OutRegisterCouponTemplate> {

            /// <summary>
            /// The key written here matches a case label in ReadJson.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutRegisterCouponTemplate al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutRegisterCouponTemplate.BasicSuccess) {
                    writer.WritePropertyName("BasicSuccess");
                    var value = (al as OutRegisterCouponTemplate.BasicSuccess).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutRegisterCouponTemplate.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutRegisterCouponTemplate.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Reached only with null.
                    throw new Exception("Unknown OutRegisterCouponTemplate type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutRegisterCouponTemplate ReadJson(JsonReader reader, Type objectType, OutRegisterCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object throws.
                var prop = obj.Properties().First();

                // Example: {"BasicSuccess":{...}} yields the success variant.
                switch (prop.Name) {
                    case "BasicSuccess":
                        var success = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutRegisterCouponTemplate.BasicSuccess(success);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutRegisterCouponTemplate.BasicFailure(failure);

                    default:
                        // An unknown key throws.
                        throw new Exception("Unknown OutRegisterCouponTemplate type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.UnregisterCouponTemplate
        [JsonConverter(typeof(InUnregisterCouponTemplate_JsonNetConverter))]
        public class InUnregisterCouponTemplate {

            public InUnregisterCouponTemplate() {
            }

            /// <summary>
            /// Same fields and wire shape as the register-template request.
            /// </summary>
            public InUnregisterCouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplateID id, Net.Sylerex.Octopus.Common.Environment env) {
                this.Id = id;
                this.Env = env;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InUnregisterCouponTemplate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InUnregisterCouponTemplate";

            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public Net.Sylerex.Services.Bookkeeper.CouponTemplateID Id { get; set; }

            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

        }

        public class InUnregisterCouponTemplate_JsonNetConverter : JsonNetConverter<InUnregisterCouponTemplate> {

            /// <summary>
            /// Writes {"id": text, "env": text}; both values are required.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUnregisterCouponTemplate v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // id
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());

                // env
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());

                writer.WriteEndObject();
            }

            public override InUnregisterCouponTemplate ReadJson(JsonReader reader, Type objectType, InUnregisterCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Parses both keys without presence checks.
                return new InUnregisterCouponTemplate(Net.Sylerex.Services.Bookkeeper.CouponTemplateID.From(obj["id"].Value<string>()), EnvironmentHelpers.From(obj["env"].Value<string>()));
            }

        }

        // Out: CouponsService.UnregisterCouponTemplate
        [JsonConverter(typeof(OutUnregisterCouponTemplate_JsonNetConverter))]
        public abstract class OutUnregisterCouponTemplate {

            /// <summary>
            /// Visitor entry point for unregister-template replies.
            /// </summary>
            public abstract void Visit(IOutUnregisterCouponTemplateVisitor visitor);

            /// <summary>
            /// Success variant wrapping a BasicSuccess.
            /// </summary>
            public sealed class BasicSuccess : OutUnregisterCouponTemplate {

                public BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicSuccess Value { get; private set; }

                public override void Visit(IOutUnregisterCouponTemplateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicSuccess(BasicSuccess m) {
                    return m.Value;
                }

                public static explicit operator BasicSuccess(Net.Sylerex.Octopus.Common.BasicSuccess m) {
                    return new BasicSuccess(m);
                }

            }

            /// <summary>
            /// Failure variant.
            /// </summary>
            public sealed class BasicFailure : OutUnregisterCouponTemplate {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutUnregisterCouponTemplateVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// Both cases must be handled.
            /// </summary>
            public interface IOutUnregisterCouponTemplateVisitor {

                void Visit(BasicSuccess visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Closes the set of subclasses.
            /// </summary>
            private OutUnregisterCouponTemplate() { }

        }

        public class OutUnregisterCouponTemplate_JsonNetConverter : JsonNetConverter<OutUnregisterCouponTemplate> {

            /// <summary>
            /// Writes one key naming the variant.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUnregisterCouponTemplate al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutUnregisterCouponTemplate.BasicSuccess) {
                    writer.WritePropertyName("BasicSuccess");
                    var value = (al as OutUnregisterCouponTemplate.BasicSuccess).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutUnregisterCouponTemplate.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutUnregisterCouponTemplate.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Only a null al reaches this.
                    throw new Exception("Unknown OutUnregisterCouponTemplate type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutUnregisterCouponTemplate ReadJson(JsonReader reader, Type objectType, OutUnregisterCouponTemplate existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object throws, and later properties are ignored.
                var prop = obj.Properties().First();

                // Example: {"BasicFailure":{...}} yields the failure variant.
                switch (prop.Name) {
                    case "BasicSuccess":
                        var success = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicSuccess>(prop.Value.CreateReader());
                        return new OutUnregisterCouponTemplate.BasicSuccess(success);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutUnregisterCouponTemplate.BasicFailure(failure);

                    default:
                        // An unknown key throws.
                        throw new Exception("Unknown OutUnregisterCouponTemplate type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.GetIssuedCoupons
        [JsonConverter(typeof(InGetIssuedCoupons_JsonNetConverter))]
        public class InGetIssuedCoupons {

            /// <summary>
            /// Leaves App, Env and Iterator unset.
            /// </summary>
            public InGetIssuedCoupons() {
            }

            /// <summary>
            /// App and Env are required by the converter, while Iterator may be null.
            /// </summary>
            public InGetIssuedCoupons(Net.Sylerex.Octopus.Apps.AppID app, Net.Sylerex.Octopus.Common.Environment env, Net.Sylerex.Octopus.Common.Iterator iterator) {
                this.App = app;
                this.Env = env;
                this.Iterator = iterator;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InGetIssuedCoupons";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InGetIssuedCoupons";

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
            /// Text form through ToString and AppID.From.
            /// </summary>
            public Net.Sylerex.Octopus.Apps.AppID App { get; set; }

            /// <summary>
            /// Text form through ToString and EnvironmentHelpers.From.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

            /// <summary>
            /// Optional; null omits the key on output.
            /// </summary>
            public Net.Sylerex.Octopus.Common.Iterator Iterator { get; set; }

        }

        public class InGetIssuedCoupons_JsonNetConverter : JsonNetConverter<InGetIssuedCoupons> {

            /// <summary>
            /// Example: {"app":"a1","env":"e1"} when Iterator is null; otherwise an "iterator"
            /// object follows.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetIssuedCoupons v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // app
                writer.WritePropertyName("app");
                writer.WriteValue(v.App.ToString());

                // env
                writer.WritePropertyName("env");
                // No null check on Env.
                writer.WriteValue(v.Env.ToString());

                // iterator
                if (v.Iterator != null) {
                    writer.WritePropertyName("iterator");
                    serializer.Serialize(writer, v.Iterator);
                }

                writer.WriteEndObject();
            }

            public override InGetIssuedCoupons ReadJson(JsonReader reader, Type objectType, InGetIssuedCoupons existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Null default, so an absent key and a JSON null both decode to a null Iterator.
                Net.Sylerex.Octopus.Common.Iterator iterator = null;
                // Presence is tested before type, because a missing key yields null rather than a
                // Null token.
                if (obj["iterator"] != null && obj["iterator"].Type != JTokenType.Null)
                    iterator = serializer.Deserialize<Net.Sylerex.Octopus.Common.Iterator>(obj["iterator"].CreateReader());

                // app and env are required and parsed without presence checks.
                return new InGetIssuedCoupons(Net.Sylerex.Octopus.Apps.AppID.From(obj["app"].Value<string>()), EnvironmentHelpers.From(obj["env"].Value<string>()), iterator);
            }

        }

        // Out: CouponsService.GetIssuedCoupons
        [JsonConverter(typeof(OutGetIssuedCoupons_JsonNetConverter))]
        public abstract class OutGetIssuedCoupons {

            /// <summary>
            /// Visitor entry point for issued-coupon list replies.
            /// </summary>
            public abstract void Visit(IOutGetIssuedCouponsVisitor visitor);

            /// <summary>
            /// The nested name hides Net.Sylerex.Octopus.Marketing.IssuedCouponsListResponse inside
            /// this class.
            /// </summary>
            public sealed class IssuedCouponsListResponse : OutGetIssuedCoupons {

                /// <summary>
                /// Wraps the list response unchanged.
                /// </summary>
                public IssuedCouponsListResponse(Net.Sylerex.Octopus.Marketing.IssuedCouponsListResponse value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Marketing.IssuedCouponsListResponse Value { get; private set; }

                public override void Visit(IOutGetIssuedCouponsVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Marketing.IssuedCouponsListResponse(IssuedCouponsListResponse m) {
                    return m.Value;
                }

                public static explicit operator IssuedCouponsListResponse(Net.Sylerex.Octopus.Marketing.IssuedCouponsListResponse m) {
                    return new IssuedCouponsListResponse(m);
                }

            }

            /// <summary>
            /// Failure variant of the issued-coupon list reply.
            /// </summary>
            public sealed class BasicFailure : OutGetIssuedCoupons {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutGetIssuedCouponsVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// One overload per variant.
            /// </summary>
            public interface IOutGetIssuedCouponsVisitor {

                void Visit(IssuedCouponsListResponse visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Only the two nested variants can derive from this class.
            /// </summary>
            private OutGetIssuedCoupons() { }

        }

        public class OutGetIssuedCoupons_JsonNetConverter : JsonNetConverter<OutGetIssuedCoupons> {

            /// <summary>
            /// Writes {"IssuedCouponsListResponse": {...}} or {"BasicFailure": {...}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGetIssuedCoupons al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutGetIssuedCoupons.IssuedCouponsListResponse) {
                    writer.WritePropertyName("IssuedCouponsListResponse");
                    var value = (al as OutGetIssuedCoupons.IssuedCouponsListResponse).Value;
                    serializer.Serialize(writer, value);

                } else if (al is OutGetIssuedCoupons.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutGetIssuedCoupons.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Reached only with null.
                    throw new Exception("Unknown OutGetIssuedCoupons type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutGetIssuedCoupons ReadJson(JsonReader reader, Type objectType, OutGetIssuedCoupons existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object throws; only the first property decides.
                var prop = obj.Properties().First();

                switch (prop.Name) {
                    // Example: this key decodes its value as an IssuedCouponsListResponse and
                    // wraps it.
                    case "IssuedCouponsListResponse":
                        var response = serializer.Deserialize<Net.Sylerex.Octopus.Marketing.IssuedCouponsListResponse>(prop.Value.CreateReader());
                        return new OutGetIssuedCoupons.IssuedCouponsListResponse(response);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutGetIssuedCoupons.BasicFailure(failure);

                    default:
                        // An unknown key throws.
                        throw new Exception("Unknown OutGetIssuedCoupons type: " + prop.Name);
                }
            }

        }

        // In: CouponsService.IssueTargeted
        [JsonConverter(typeof(InIssueTargeted_JsonNetConverter))]
        public class InIssueTargeted {

            /// <summary>
            /// Unlike the other request classes, this constructor gives Recipients a new empty
            /// list, so that property is never null on a default-built instance; the other
            /// properties stay unset.
            /// </summary>
            public InIssueTargeted() {
                this.Recipients = new List<System.Guid>();
            }

            /// <summary>
            /// Stores the list reference as given. A null recipients argument makes WriteJson throw
            /// when it enumerates the list. Message and id may be null, and are then left out of
            /// the JSON.
            /// </summary>
            public InIssueTargeted(Net.Sylerex.Services.Bookkeeper.CouponTemplateID templateId, Net.Sylerex.Octopus.Common.Environment env, List<System.Guid> recipients, string message, Net.Sylerex.Services.Bookkeeper.CouponID id) {
                this.TemplateId = templateId;
                this.Env = env;
                this.Recipients = recipients;
                this.Message = message;
                this.Id = id;
            }

            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.marketing.CouponsService";
            public static readonly string RTTI_CLASSNAME = "InIssueTargeted";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.marketing.CouponsService.InIssueTargeted";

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
            /// Written as text via ToString and parsed with CouponTemplateID.From, without a null
            /// check on either side.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.CouponTemplateID TemplateId { get; set; }

            public Net.Sylerex.Octopus.Common.Environment Env { get; set; }

            /// <summary>
            /// Written as a JSON array of GUID strings in list order. ReadJson rebuilds the list in
            /// the same order, and an empty list round-trips as [].
            /// </summary>
            public List<System.Guid> Recipients { get; set; }

            /// <summary>
            /// Optional text; null omits the key.
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// Optional here, unlike the required id in the delete and register requests.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.CouponID Id { get; set; }

        }

        public class InIssueTargeted_JsonNetConverter : JsonNetConverter<InIssueTargeted> {

            /// <summary>
            /// Always writes templateId, env and recipients, then message and id only when they are
            /// non-null. Example: two recipients, no message and no id give
            /// {"templateId":"t","env":"e","recipients":["g1","g2"]}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InIssueTargeted v, JsonSerializer serializer) {
                writer.WriteStartObject();

                // templateId
                writer.WritePropertyName("templateId");
                writer.WriteValue(v.TemplateId.ToString());

                // env
                writer.WritePropertyName("env");
                writer.WriteValue(v.Env.ToString());

                // recipients
                writer.WritePropertyName("recipients");
                // The array is always written, even when empty.
                writer.WriteStartArray();

                foreach (var e in v.Recipients) {
                    // Guid.ToString() uses the default "D" format: 32 lowercase hex digits in
                    // groups of 8-4-4-4-12 joined by hyphens, which the Guid(string) constructor
                    // in ReadJson accepts.
                    writer.WriteValue(e.ToString());
                }

                // Closes the array before the optional keys, so those keys always follow
                // recipients in the output.
                writer.WriteEndArray();

                // message
                if (v.Message != null) {
                    // Written only when Message is set.
                    writer.WritePropertyName("message");
                    writer.WriteValue(v.Message);
                }

                // id
                if (v.Id != null) {
                    // A null Id leaves the key out, and ReadJson maps that absence back to null.
                    writer.WritePropertyName("id");
                    writer.WriteValue(v.Id.ToString());
                }

                writer.WriteEndObject();
            }

            /// <summary>
            /// Loads the object whole, then reads the required keys directly and the optional keys
            /// behind presence checks.
            /// </summary>
            public override InIssueTargeted ReadJson(JsonReader reader, Type objectType, InIssueTargeted existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);

                // Built fresh rather than reusing existingValue, so each call returns a new list.
                var recipients = new List<System.Guid>();
                // The cast throws an InvalidCastException if "recipients" holds a non-array token,
                // and a missing key leaves foreach a null, which throws a NullReferenceException.
                foreach (var item in (JArray)obj["recipients"]) {
                    // new Guid(string) throws a FormatException for text it cannot parse, so one
                    // bad entry fails the whole request.
                    var recipient = new System.Guid(item.Value<string>());

                    recipients.Add(recipient);
                }

                // Stays null unless the key exists and is not JSON null, matching WriteJson, which
                // omits the key when Message is null.
                string message = null;
                if (obj["message"] != null && obj["message"].Type != JTokenType.Null)
                    message = obj["message"].Value<string>();

                // Same optional handling as message: an absent key or JSON null gives a null id;
                // otherwise the text goes through CouponID.From.
                Net.Sylerex.Services.Bookkeeper.CouponID id = null;
                if (obj["id"] != null && obj["id"].Type != JTokenType.Null)
                    id = Net.Sylerex.Services.Bookkeeper.CouponID.From(obj["id"].Value<string>());

                // templateId and env are required and parsed without presence checks; recipients,
                // message and id come from the steps above.
                return new InIssueTargeted(Net.Sylerex.Services.Bookkeeper.CouponTemplateID.From(obj["templateId"].Value<string>()), EnvironmentHelpers.From(obj["env"].Value<string>()), recipients, message, id);
            }

        }

        // Out: CouponsService.IssueTargeted
        [JsonConverter(typeof(OutIssueTargeted_JsonNetConverter))]
        public abstract class OutIssueTargeted {

            /// <summary>
            /// Visitor entry point for targeted-issue replies.
            /// </summary>
            public abstract void Visit(IOutIssueTargetedVisitor visitor);

            /// <summary>
            /// Inside OutIssueTargeted this nested name hides
            /// Net.Sylerex.Services.Bookkeeper.CouponID. That is why the payload type is always
            /// spelled fully qualified within the class.
            /// </summary>
            public sealed class CouponID : OutIssueTargeted {

                /// <summary>
                /// Wraps the returned coupon ID unchanged.
                /// </summary>
                public CouponID(Net.Sylerex.Services.Bookkeeper.CouponID value) {
                    Value = value;
                }

                /// <summary>
                /// Fixed after construction by the private setter.
                /// </summary>
                public Net.Sylerex.Services.Bookkeeper.CouponID Value { get; private set; }

                public override void Visit(IOutIssueTargetedVisitor visitor) {
                    // Binds to Visit(CouponID) through the static type of this.
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwrapping a null instance throws, because m.Value is read without a check.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.CouponID(CouponID m) {
                    return m.Value;
                }

                public static explicit operator CouponID(Net.Sylerex.Services.Bookkeeper.CouponID m) {
                    return new CouponID(m);
                }

            }

            /// <summary>
            /// Failure variant of the targeted-issue reply.
            /// </summary>
            public sealed class BasicFailure : OutIssueTargeted {

                public BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }

                public override void Visit(IOutIssueTargetedVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(BasicFailure m) {
                    return m.Value;
                }

                public static explicit operator BasicFailure(Net.Sylerex.Octopus.Common.BasicFailure m) {
                    return new BasicFailure(m);
                }

            }

            /// <summary>
            /// Implementations handle the returned ID and the failure.
            /// </summary>
            public interface IOutIssueTargetedVisitor {

                void Visit(CouponID visitor);

                void Visit(BasicFailure visitor);

            }

            /// <summary>
            /// Only the two nested variants can derive from this class.
            /// </summary>
            private OutIssueTargeted() { }

        }

        public class OutIssueTargeted_JsonNetConverter : JsonNetConverter<OutIssueTargeted> {

            /// <summary>
            /// Writes {"CouponID": ...} or {"BasicFailure": {...}}.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutIssueTargeted al, JsonSerializer serializer) {
                writer.WriteStartObject();

                if (al is OutIssueTargeted.CouponID) {
                    writer.WritePropertyName("CouponID");
                    var value = (al as OutIssueTargeted.CouponID).Value;
                    // The CouponID is handed to the serializer here, whereas the request
                    // converters write IDs as ToString text, so its JSON form depends on how
                    // Json.NET handles CouponID.
                    serializer.Serialize(writer, value);

                } else if (al is OutIssueTargeted.BasicFailure) {
                    writer.WritePropertyName("BasicFailure");
                    var value = (al as OutIssueTargeted.BasicFailure).Value;
                    serializer.Serialize(writer, value);

                } else {
                    // Reached only with a null al.
                    throw new Exception("Unknown OutIssueTargeted type: " + al);
                }

                writer.WriteEndObject();
            }

            public override OutIssueTargeted ReadJson(JsonReader reader, Type objectType, OutIssueTargeted existingValue, bool hasExistingValue, JsonSerializer serializer) {

                JObject obj = JObject.Load(reader);
                // An empty object throws, and properties after the first are ignored.
                var prop = obj.Properties().First();

                switch (prop.Name) {
                    case "CouponID":
                        // Decoded through the serializer too, matching the write side, rather than
                        // through CouponID.From.
                        var couponId = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponID>(prop.Value.CreateReader());
                        return new OutIssueTargeted.CouponID(couponId);

                    case "BasicFailure":
                        var failure = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(prop.Value.CreateReader());
                        return new OutIssueTargeted.BasicFailure(failure);

                    default:
                        // An unknown first key throws, naming the key in the message.
                        throw new Exception("Unknown OutIssueTargeted type: " + prop.Name);
                }
            }

        }

    }

}
