/*
 * Defines the request and response messages of a payment service and the Json.NET converters that
 * write and read each of them. Every request type (names starting with In) is a plain class with
 * settable properties and a converter that writes named fields, leaving optional ones out when
 * null. Every response type (names starting with Out) is a closed union: an abstract base with a
 * private constructor, one sealed nested case per outcome wrapping a payload, and a visitor
 * interface with one overload per case. Response converters write an object whose single key names
 * the case, and read it back by switching on the first key found.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using SystemCollections = System.Collections;
using Newtonsoft.Json;
using Net;
using Net.Sylerex;
using Net.Sylerex.Services;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;



namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Static container only: it holds no state and has no members of its own beyond the nested
    /// message and converter types, so every type here is reached as PaymentService.Something.
    /// </summary>
    public static class PaymentService
    {
        #region InValidate

        /// <summary>
        /// Request that carries a single Payment. The attribute makes Json.NET route every read and
        /// write of this type through InValidate_JsonNetConverter instead of its default property
        /// mapping.
        /// </summary>
        [JsonConverter(typeof(InValidate_JsonNetConverter))]
        public class InValidate
        {
            /// <summary>
            /// Leaves Payment null; such an instance cannot be written until Payment is set,
            /// because the converter calls a method on it.
            /// </summary>
            public InValidate()
            {
            }

            public InValidate(
                Payment payment)
            {
                this.Payment = payment;
            }

            /// <summary>
            /// These three instance methods return the static constants below, so every instance of
            /// the type reports the same names whatever its property values.
            /// </summary>
            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }

            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }

            public Payment Payment { get; set; }

            /// <summary>
            /// The full class name is the package, a dot and the class name, for example
            /// "net.sylerex.services.bookkeeper.PaymentService" + "." + "InValidate". The three
            /// constants are kept in step by hand.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PaymentService";
            public static readonly string RTTI_CLASSNAME = "InValidate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentService.InValidate";
        }

        /// <summary>
        /// Fixes the JSON shape of InValidate as an object with one key, "payment", whose value is
        /// itself an object with a single key, the payment's full class name, mapped to the
        /// serialized payment.
        /// </summary>
        public class InValidate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InValidate>
        {
            public InValidate_JsonNetConverter()
            {

            }

            /// <summary>
            /// Payment must be non-null here, since its GetFullClassName is called to build the
            /// inner key before anything is serialized.
            /// </summary>
            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, InValidate v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("payment");
                writer.WriteStartObject();
                // The inner key is taken from the payment object itself, so the written JSON
                // records which payment type was sent alongside its fields.
                writer.WritePropertyName(v.Payment.GetFullClassName());
                serializer.Serialize(writer, v.Payment);
                writer.WriteEndObject();
                writer.WriteEndObject();
            }

            /// <summary>
            /// JObject.Load buffers the whole object first, so keys can be looked up by name in any
            /// order. existingValue and hasExistingValue are ignored and a new instance is always
            /// returned.
            /// </summary>
            public override InValidate ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InValidate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);

                // The whole wrapper object under "payment", key included, is handed to the
                // serializer as a Payment; decoding that one-key shape is left to how Payment
                // itself is deserialized. A missing "payment" key makes the indexer return null
                // and CreateReader then throws NullReferenceException.
                return new InValidate(
                serializer.Deserialize<Payment>(jsonObj["payment"].CreateReader())
                );
            }
        }
        #endregion
        #region OutValidate

        /// <summary>
        /// Result of the validate call: exactly one of two cases, a validation result or a common
        /// failure. Callers tell them apart with the visitor or a type test.
        /// </summary>
        [JsonConverter(typeof(OutValidate_JsonNetConverter))]
        public abstract class OutValidate
        {
            /// <summary>
            /// A private constructor can be called only from inside this class body, so the nested
            /// sealed cases are the only possible subclasses and the set of outcomes is closed.
            /// </summary>
            private OutValidate()
            {

            }

            /// <summary>
            /// Double dispatch: each case overrides this to call visitor.Visit(this), and because
            /// this has the case's own static type there, the compiler binds the matching overload
            /// of the visitor interface.
            /// </summary>
            public abstract void Visit(IOutValidateVisitor visitor);

            #region OutValidate Sealed Classes

            /// <summary>
            /// Wraps the payload type of the same name from the enclosing namespace, so the payload
            /// is written with its full namespace here to avoid naming this case itself.
            /// </summary>
            public sealed class PaymentValidationResult : OutValidate
            {
                public PaymentValidationResult(Net.Sylerex.Services.Bookkeeper.PaymentValidationResult value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.PaymentValidationResult Value { get; private set; }

                public override void Visit(IOutValidateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwraps the payload; a null case instance makes the Value access throw
                /// NullReferenceException.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.PaymentValidationResult(PaymentValidationResult m)
                {
                    return m.Value;
                }

                /// <summary>
                /// Wraps a payload in a new case instance each time; no null check is made, so a
                /// null payload yields a case holding null.
                /// </summary>
                public static explicit operator PaymentValidationResult(Net.Sylerex.Services.Bookkeeper.PaymentValidationResult m)
                {
                    return new PaymentValidationResult(m);
                }
            }

            /// <summary>
            /// Second outcome, wrapping the shared CommonFailure payload from
            /// Net.Sylerex.Services.Shared.
            /// </summary>
            public sealed class CommonFailure : OutValidate
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutValidateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m)
                {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new CommonFailure(m);
                }
            }
            #endregion

            #region IOutValidateVisitor
            /// <summary>
            /// One Visit overload per case. Adding a case means adding an overload here, a branch
            /// in the converter's writer and a matching switch label in its reader, with the same
            /// key string in both.
            /// </summary>
            public interface IOutValidateVisitor
            {
                void Visit(PaymentValidationResult visitor);
                void Visit(CommonFailure visitor);
            }

            #endregion
        }
        /// <summary>
        /// Writes a case as an object with one key naming it, for example a validation result
        /// becomes {"PaymentValidationResult": serialized payload}, and reads the same shape back.
        /// </summary>
        public class OutValidate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutValidate>
        {
            public OutValidate_JsonNetConverter()
            {

            }

            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, OutValidate al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                // The cases are sealed and disjoint, so at most one test matches and their order
                // does not matter. Since no other subclass can exist, the final throw is reached
                // only when al is null.
                if (al is OutValidate.PaymentValidationResult)
                {
                    writer.WritePropertyName("PaymentValidationResult");
                    var payload = (al as OutValidate.PaymentValidationResult).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutValidate.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var payload = (al as OutValidate.CommonFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                throw new Exception("Unknown OutValidate type: " + al);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Only the first property decides the case; any further keys are ignored. An empty
            /// object makes First throw InvalidOperationException before the switch is reached.
            /// </summary>
            public override OutValidate ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutValidate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);
                var valueType = jsonObj.Properties().First();
                // The labels are compared exactly, case included, against the key strings the
                // writer above emits.
                switch (valueType.Name)
                {
                    case "PaymentValidationResult":
                        {
                            // This converter is nested in PaymentService, not in OutValidate, so
                            // the short name PaymentValidationResult resolves to the namespace
                            // payload type rather than to the union case.
                            var payload = serializer.Deserialize<PaymentValidationResult>(valueType.Value.CreateReader());
                            return new OutValidate.PaymentValidationResult(payload);
                        }

                    case "CommonFailure":
                        {
                            var payload = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(valueType.Value.CreateReader());
                            return new OutValidate.CommonFailure(payload);
                        }

                    default:
                        // Any key other than the two the writer emits ends here, with the
                        // offending key in the message.
                        throw new Exception("Unknown OutValidate type: " + valueType.Name);
                }
            }
        }
        #endregion
        #region InPurchase

        /// <summary>
        /// Purchase request: a required Payment plus two optional values, a target bucket and a
        /// time offset, each left out of the JSON when null.
        /// </summary>
        [JsonConverter(typeof(InPurchase_JsonNetConverter))]
        public class InPurchase
        {
            public InPurchase()
            {
            }

            /// <summary>
            /// Stores the arguments as given; nothing is checked or copied.
            /// </summary>
            public InPurchase(
                Payment payment, BucketID targetBucket, int? timeOffset)
            {
                this.Payment = payment;
                this.TargetBucket = targetBucket;
                this.TimeOffset = timeOffset;
            }

            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }

            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }

            public Payment Payment { get; set; }

            public BucketID TargetBucket { get; set; }

            /// <summary>
            /// Nullable so that "no offset" can be told apart from an offset of zero; null is
            /// written by omitting the key.
            /// </summary>
            public int? TimeOffset { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PaymentService";
            public static readonly string RTTI_CLASSNAME = "InPurchase";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentService.InPurchase";
        }

        /// <summary>
        /// For a payment, bucket B and TimeOffset 30 the output is {"payment": wrapped payment,
        /// "targetBucket": B.ToString(), "timeOffset": 30}; with both optionals null only the
        /// "payment" key remains.
        /// </summary>
        public class InPurchase_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InPurchase>
        {
            public InPurchase_JsonNetConverter()
            {

            }

            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, InPurchase v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("payment");
                writer.WriteStartObject();
                writer.WritePropertyName(v.Payment.GetFullClassName());
                serializer.Serialize(writer, v.Payment);
                writer.WriteEndObject();

                // The bucket is written as its ToString text and read back through BucketID.From,
                // so From must accept exactly the text that ToString produces for the value to
                // round-trip.
                if (v.TargetBucket != null)
                {
                    writer.WritePropertyName("targetBucket");
                    writer.WriteValue(v.TargetBucket.ToString());
                }
                // A zero offset has a value and is still written as "timeOffset": 0; only null is
                // left out.
                if (v.TimeOffset != null)
                {
                    writer.WritePropertyName("timeOffset");
                    writer.WriteValue(v.TimeOffset.Value);
                }
                writer.WriteEndObject();
            }

            public override InPurchase ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InPurchase existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);

                BucketID targetBucket = null;
                // A missing key and an explicit JSON null both leave targetBucket null, matching
                // the writer, which omits the key for null.
                if (jsonObj["targetBucket"] != null && jsonObj["targetBucket"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    targetBucket = BucketID.From(jsonObj["targetBucket"].Value<string>());
                }

                System.Nullable<int> timeOffset = default(System.Nullable<int>);
                // As with the bucket, absent or null gives a null offset; a present number such as
                // 30 becomes 30.
                if (jsonObj["timeOffset"] != null && jsonObj["timeOffset"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    timeOffset = jsonObj["timeOffset"].Value<int>();
                }

                // "payment" is the one required key: if it is absent the indexer returns null and
                // CreateReader throws NullReferenceException.
                return new InPurchase(
                serializer.Deserialize<Payment>(jsonObj["payment"].CreateReader()),
                targetBucket,
                timeOffset
                );
            }
        }
        #endregion
        #region OutPurchase

        /// <summary>
        /// Result of the purchase call with four possible outcomes: a purchase response, a purchase
        /// failure, a common failure or an unknown-items failure.
        /// </summary>
        [JsonConverter(typeof(OutPurchase_JsonNetConverter))]
        public abstract class OutPurchase
        {
            private OutPurchase()
            {

            }

            public abstract void Visit(IOutPurchaseVisitor visitor);

            #region OutPurchase Sealed Classes

            /// <summary>
            /// Success case, wrapping the namespace type PurchaseResponse.
            /// </summary>
            public sealed class PurchaseResponse : OutPurchase
            {
                public PurchaseResponse(Net.Sylerex.Services.Bookkeeper.PurchaseResponse value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.PurchaseResponse Value { get; private set; }

                public override void Visit(IOutPurchaseVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.PurchaseResponse(PurchaseResponse m)
                {
                    return m.Value;
                }

                public static explicit operator PurchaseResponse(Net.Sylerex.Services.Bookkeeper.PurchaseResponse m)
                {
                    return new PurchaseResponse(m);
                }
            }

            /// <summary>
            /// Purchase-specific failure, wrapping the namespace type PurchaseFailure.
            /// </summary>
            public sealed class PurchaseFailure : OutPurchase
            {
                public PurchaseFailure(Net.Sylerex.Services.Bookkeeper.PurchaseFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.PurchaseFailure Value { get; private set; }

                public override void Visit(IOutPurchaseVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.PurchaseFailure(PurchaseFailure m)
                {
                    return m.Value;
                }

                public static explicit operator PurchaseFailure(Net.Sylerex.Services.Bookkeeper.PurchaseFailure m)
                {
                    return new PurchaseFailure(m);
                }
            }

            /// <summary>
            /// Shared failure case, wrapping Net.Sylerex.Services.Shared.CommonFailure; separate
            /// from the CommonFailure case of the other unions.
            /// </summary>
            public sealed class CommonFailure : OutPurchase
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutPurchaseVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m)
                {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new CommonFailure(m);
                }
            }

            /// <summary>
            /// Failure case wrapping the namespace type UnknownItemsFailure.
            /// </summary>
            public sealed class UnknownItemsFailure : OutPurchase
            {
                public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

                public override void Visit(IOutPurchaseVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m)
                {
                    return m.Value;
                }

                public static explicit operator UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m)
                {
                    return new UnknownItemsFailure(m);
                }
            }
            #endregion

            #region IOutPurchaseVisitor
            /// <summary>
            /// A visitor must handle all four outcomes; the compiler rejects an implementation that
            /// misses one.
            /// </summary>
            public interface IOutPurchaseVisitor
            {
                void Visit(PurchaseResponse visitor);
                void Visit(PurchaseFailure visitor);
                void Visit(CommonFailure visitor);
                void Visit(UnknownItemsFailure visitor);
            }

            #endregion
        }
        /// <summary>
        /// Same one-key shape as the other unions, with four possible keys: "PurchaseResponse",
        /// "PurchaseFailure", "CommonFailure" and "UnknownItemsFailure".
        /// </summary>
        public class OutPurchase_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutPurchase>
        {
            public OutPurchase_JsonNetConverter()
            {

            }

            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, OutPurchase al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                // Each branch casts with as after a successful is test, so the cast cannot yield
                // null there.
                if (al is OutPurchase.PurchaseResponse)
                {
                    writer.WritePropertyName("PurchaseResponse");
                    var payload = (al as OutPurchase.PurchaseResponse).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutPurchase.PurchaseFailure)
                {
                    writer.WritePropertyName("PurchaseFailure");
                    var payload = (al as OutPurchase.PurchaseFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutPurchase.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var payload = (al as OutPurchase.CommonFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutPurchase.UnknownItemsFailure)
                {
                    writer.WritePropertyName("UnknownItemsFailure");
                    var payload = (al as OutPurchase.UnknownItemsFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                throw new Exception("Unknown OutPurchase type: " + al);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Reads the whole object and picks the case from its first key; further keys are
            /// ignored and an empty object throws from First.
            /// </summary>
            public override OutPurchase ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutPurchase existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);
                var valueType = jsonObj.Properties().First();
                switch (valueType.Name)
                {
                    case "PurchaseResponse":
                        {
                            // Outside OutPurchase, the short names PurchaseResponse,
                            // PurchaseFailure and UnknownItemsFailure resolve to the payload
                            // types, which are then wrapped in the union cases.
                            var payload = serializer.Deserialize<PurchaseResponse>(valueType.Value.CreateReader());
                            return new OutPurchase.PurchaseResponse(payload);
                        }

                    case "PurchaseFailure":
                        {
                            var payload = serializer.Deserialize<PurchaseFailure>(valueType.Value.CreateReader());
                            return new OutPurchase.PurchaseFailure(payload);
                        }

                    case "CommonFailure":
                        {
                            var payload = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(valueType.Value.CreateReader());
                            return new OutPurchase.CommonFailure(payload);
                        }

                    case "UnknownItemsFailure":
                        {
                            var payload = serializer.Deserialize<UnknownItemsFailure>(valueType.Value.CreateReader());
                            return new OutPurchase.UnknownItemsFailure(payload);
                        }

                    default:
                        // The message carries the unmatched key, not the payload.
                        throw new Exception("Unknown OutPurchase type: " + valueType.Name);
                }
            }
        }
        #endregion
        #region InPurchaseAndDispose

        /// <summary>
        /// Purchase request that also asks for items to be disposed: a Payment, a DisposeAll flag,
        /// a list of item units and the same optional bucket and offset as InPurchase.
        /// </summary>
        [JsonConverter(typeof(InPurchaseAndDispose_JsonNetConverter))]
        public class InPurchaseAndDispose
        {
            /// <summary>
            /// Starts with an empty list so that a new instance can be written at once: the writer
            /// loops over ItemsToDispose without a null check and an empty list writes [].
            /// </summary>
            public InPurchaseAndDispose()
            {
                this.ItemsToDispose = new List<ItemUnit>();
            }

            /// <summary>
            /// Keeps the given list reference itself, so later changes to that list show up here;
            /// passing null leaves ItemsToDispose null, which the writer cannot loop over.
            /// </summary>
            public InPurchaseAndDispose(
                Payment payment, bool disposeAll, List<ItemUnit> itemsToDispose, BucketID targetBucket, int? timeOffset)
            {
                this.Payment = payment;
                this.DisposeAll = disposeAll;
                this.ItemsToDispose = itemsToDispose;
                this.TargetBucket = targetBucket;
                this.TimeOffset = timeOffset;
            }

            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }

            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }

            public Payment Payment { get; set; }

            /// <summary>
            /// Always written, even when false, because the reader requires the key.
            /// </summary>
            public bool DisposeAll { get; set; }

            public List<ItemUnit> ItemsToDispose { get; set; }

            public BucketID TargetBucket { get; set; }

            public int? TimeOffset { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PaymentService";
            public static readonly string RTTI_CLASSNAME = "InPurchaseAndDispose";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentService.InPurchaseAndDispose";
        }

        public class InPurchaseAndDispose_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InPurchaseAndDispose>
        {
            public InPurchaseAndDispose_JsonNetConverter()
            {

            }

            /// <summary>
            /// For DisposeAll false and three item units the output is {"payment": wrapped payment,
            /// "disposeAll": false, "itemsToDispose": [u1, u2, u3]} followed by the optional bucket
            /// and offset keys.
            /// </summary>
            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, InPurchaseAndDispose v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("payment");
                writer.WriteStartObject();
                writer.WritePropertyName(v.Payment.GetFullClassName());
                serializer.Serialize(writer, v.Payment);
                writer.WriteEndObject();
                writer.WritePropertyName("disposeAll");
                writer.WriteValue(v.DisposeAll);
                // The array key is written even when the list is empty, giving "itemsToDispose":
                // [], because the reader needs it to be present.
                writer.WritePropertyName("itemsToDispose");
                writer.WriteStartArray();
                foreach (var item in v.ItemsToDispose)
                {
                    // Item units are serialized directly, without the one-key type wrapper used
                    // for the payment.
                    serializer.Serialize(writer, item);
                }
                writer.WriteEndArray();

                if (v.TargetBucket != null)
                {
                    writer.WritePropertyName("targetBucket");
                    writer.WriteValue(v.TargetBucket.ToString());
                }
                if (v.TimeOffset != null)
                {
                    writer.WritePropertyName("timeOffset");
                    writer.WriteValue(v.TimeOffset.Value);
                }

                writer.WriteEndObject();
            }

            /// <summary>
            /// Missing optional keys are tolerated, but "payment", "disposeAll" and
            /// "itemsToDispose" must be present.
            /// </summary>
            public override InPurchaseAndDispose ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InPurchaseAndDispose existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);

                var itemsToDispose = new List<ItemUnit>();
                // The cast requires an array: a missing key gives null and the foreach throws
                // NullReferenceException, and any other token type fails the cast with
                // InvalidCastException. Items are added in array order.
                foreach (var node in (JArray)jsonObj["itemsToDispose"])
                {
                    var item = serializer.Deserialize<ItemUnit>(node.CreateReader());
                    itemsToDispose.Add(item);
                }

                BucketID targetBucket = null;
                if (jsonObj["targetBucket"] != null && jsonObj["targetBucket"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    targetBucket = BucketID.From(jsonObj["targetBucket"].Value<string>());
                }

                System.Nullable<int> timeOffset = default(System.Nullable<int>);
                if (jsonObj["timeOffset"] != null && jsonObj["timeOffset"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    timeOffset = jsonObj["timeOffset"].Value<int>();
                }

                // Arguments follow the constructor's order: payment, disposeAll, items, bucket,
                // offset. The flag is read with Value<bool>() and has no null handling.
                return new InPurchaseAndDispose(
                serializer.Deserialize<Payment>(jsonObj["payment"].CreateReader()),
                jsonObj["disposeAll"].Value<bool>(),
                itemsToDispose,
                targetBucket,
                timeOffset
                );
            }
        }
        #endregion
        #region OutPurchaseAndDispose

        /// <summary>
        /// Result of purchase-and-dispose with five possible outcomes: the four of OutPurchase plus
        /// NotEnoughItemsFailure.
        /// </summary>
        [JsonConverter(typeof(OutPurchaseAndDispose_JsonNetConverter))]
        public abstract class OutPurchaseAndDispose
        {
            private OutPurchaseAndDispose()
            {

            }

            public abstract void Visit(IOutPurchaseAndDisposeVisitor visitor);

            #region OutPurchaseAndDispose Sealed Classes

            public sealed class PurchaseResponse : OutPurchaseAndDispose
            {
                public PurchaseResponse(Net.Sylerex.Services.Bookkeeper.PurchaseResponse value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.PurchaseResponse Value { get; private set; }

                public override void Visit(IOutPurchaseAndDisposeVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.PurchaseResponse(PurchaseResponse m)
                {
                    return m.Value;
                }

                public static explicit operator PurchaseResponse(Net.Sylerex.Services.Bookkeeper.PurchaseResponse m)
                {
                    return new PurchaseResponse(m);
                }
            }

            public sealed class PurchaseFailure : OutPurchaseAndDispose
            {
                public PurchaseFailure(Net.Sylerex.Services.Bookkeeper.PurchaseFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.PurchaseFailure Value { get; private set; }

                public override void Visit(IOutPurchaseAndDisposeVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.PurchaseFailure(PurchaseFailure m)
                {
                    return m.Value;
                }

                public static explicit operator PurchaseFailure(Net.Sylerex.Services.Bookkeeper.PurchaseFailure m)
                {
                    return new PurchaseFailure(m);
                }
            }

            /// <summary>
            /// Outcome only this union has, wrapping the namespace type NotEnoughItemsFailure.
            /// </summary>
            public sealed class NotEnoughItemsFailure : OutPurchaseAndDispose
            {
                public NotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure Value { get; private set; }

                public override void Visit(IOutPurchaseAndDisposeVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure(NotEnoughItemsFailure m)
                {
                    return m.Value;
                }

                public static explicit operator NotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure m)
                {
                    return new NotEnoughItemsFailure(m);
                }
            }

            public sealed class CommonFailure : OutPurchaseAndDispose
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutPurchaseAndDisposeVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m)
                {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new CommonFailure(m);
                }
            }

            public sealed class UnknownItemsFailure : OutPurchaseAndDispose
            {
                public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

                public override void Visit(IOutPurchaseAndDisposeVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m)
                {
                    return m.Value;
                }

                public static explicit operator UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m)
                {
                    return new UnknownItemsFailure(m);
                }
            }
            #endregion

            #region IOutPurchaseAndDisposeVisitor
            /// <summary>
            /// Five overloads, one per case; an implementation must handle NotEnoughItemsFailure as
            /// well as the outcomes shared with OutPurchase.
            /// </summary>
            public interface IOutPurchaseAndDisposeVisitor
            {
                void Visit(PurchaseResponse visitor);
                void Visit(PurchaseFailure visitor);
                void Visit(NotEnoughItemsFailure visitor);
                void Visit(CommonFailure visitor);
                void Visit(UnknownItemsFailure visitor);
            }

            #endregion
        }
        /// <summary>
        /// Its keys are the five case names; the same key strings in OutPurchase map to that
        /// union's cases, so the two unions are told apart by the type being read, not by the JSON.
        /// </summary>
        public class OutPurchaseAndDispose_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutPurchaseAndDispose>
        {
            public OutPurchaseAndDispose_JsonNetConverter()
            {

            }

            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, OutPurchaseAndDispose al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                // Same if-chain as the other unions, extended by the NotEnoughItemsFailure branch.
                if (al is OutPurchaseAndDispose.PurchaseResponse)
                {
                    writer.WritePropertyName("PurchaseResponse");
                    var payload = (al as OutPurchaseAndDispose.PurchaseResponse).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutPurchaseAndDispose.PurchaseFailure)
                {
                    writer.WritePropertyName("PurchaseFailure");
                    var payload = (al as OutPurchaseAndDispose.PurchaseFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutPurchaseAndDispose.NotEnoughItemsFailure)
                {
                    writer.WritePropertyName("NotEnoughItemsFailure");
                    var payload = (al as OutPurchaseAndDispose.NotEnoughItemsFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutPurchaseAndDispose.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var payload = (al as OutPurchaseAndDispose.CommonFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutPurchaseAndDispose.UnknownItemsFailure)
                {
                    writer.WritePropertyName("UnknownItemsFailure");
                    var payload = (al as OutPurchaseAndDispose.UnknownItemsFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                throw new Exception("Unknown OutPurchaseAndDispose type: " + al);
                writer.WriteEndObject();
            }

            /// <summary>
            /// First key decides the case; an empty object throws from First and unknown keys reach
            /// the default label.
            /// </summary>
            public override OutPurchaseAndDispose ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutPurchaseAndDispose existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);
                var valueType = jsonObj.Properties().First();
                switch (valueType.Name)
                {
                    case "PurchaseResponse":
                        {
                            var payload = serializer.Deserialize<PurchaseResponse>(valueType.Value.CreateReader());
                            return new OutPurchaseAndDispose.PurchaseResponse(payload);
                        }

                    case "PurchaseFailure":
                        {
                            var payload = serializer.Deserialize<PurchaseFailure>(valueType.Value.CreateReader());
                            return new OutPurchaseAndDispose.PurchaseFailure(payload);
                        }

                    case "NotEnoughItemsFailure":
                        {
                            // Deserializes the namespace payload type NotEnoughItemsFailure, then
                            // wraps it in this union's case.
                            var payload = serializer.Deserialize<NotEnoughItemsFailure>(valueType.Value.CreateReader());
                            return new OutPurchaseAndDispose.NotEnoughItemsFailure(payload);
                        }

                    case "CommonFailure":
                        {
                            var payload = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(valueType.Value.CreateReader());
                            return new OutPurchaseAndDispose.CommonFailure(payload);
                        }

                    case "UnknownItemsFailure":
                        {
                            var payload = serializer.Deserialize<UnknownItemsFailure>(valueType.Value.CreateReader());
                            return new OutPurchaseAndDispose.UnknownItemsFailure(payload);
                        }

                    default:
                        // Reached for any key the writer never produces, including case names from
                        // other unions such as "UserPurchases".
                        throw new Exception("Unknown OutPurchaseAndDispose type: " + valueType.Name);
                }
            }
        }
        #endregion
        #region InGetPurchases

        /// <summary>
        /// Request for a list of purchases, with an optional OffsetLimit named Iterator; a null
        /// iterator is sent by leaving the key out.
        /// </summary>
        [JsonConverter(typeof(InGetPurchases_JsonNetConverter))]
        public class InGetPurchases
        {
            public InGetPurchases()
            {
            }

            /// <summary>
            /// Stores the iterator as given, null included.
            /// </summary>
            public InGetPurchases(
                OffsetLimit iterator)
            {
                this.Iterator = iterator;
            }

            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }

            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }

            public Net.Sylerex.Services.Shared.OffsetLimit Iterator { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PaymentService";
            public static readonly string RTTI_CLASSNAME = "InGetPurchases";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentService.InGetPurchases";
        }

        public class InGetPurchases_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetPurchases>
        {
            public InGetPurchases_JsonNetConverter()
            {

            }

            /// <summary>
            /// With a null iterator the output is just {}; otherwise the OffsetLimit is serialized
            /// under "iterator" by the serializer, not converted to text as the bucket is.
            /// </summary>
            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, InGetPurchases v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                if (v.Iterator != null)
                {
                    writer.WritePropertyName("iterator");
                    serializer.Serialize(writer, v.Iterator);
                }
                writer.WriteEndObject();
            }

            public override InGetPurchases ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InGetPurchases existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);

                Net.Sylerex.Services.Shared.OffsetLimit iterator = null;
                // An absent key or JSON null both give a null iterator, so {} reads back as an
                // InGetPurchases with Iterator null.
                if (jsonObj["iterator"] != null && jsonObj["iterator"].Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    iterator = serializer.Deserialize<Net.Sylerex.Services.Shared.OffsetLimit>(jsonObj["iterator"].CreateReader());
                }

                return new InGetPurchases(
                iterator
                );
            }
        }
        #endregion
        #region OutGetPurchases

        /// <summary>
        /// Result of the purchase listing: either the user's purchases or a common failure.
        /// </summary>
        [JsonConverter(typeof(OutGetPurchases_JsonNetConverter))]
        public abstract class OutGetPurchases
        {
            private OutGetPurchases()
            {

            }

            public abstract void Visit(IOutGetPurchasesVisitor visitor);

            #region OutGetPurchases Sealed Classes

            public sealed class UserPurchases : OutGetPurchases
            {
                public UserPurchases(Net.Sylerex.Services.Bookkeeper.UserPurchases value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UserPurchases Value { get; private set; }

                public override void Visit(IOutGetPurchasesVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UserPurchases(UserPurchases m)
                {
                    return m.Value;
                }

                public static explicit operator UserPurchases(Net.Sylerex.Services.Bookkeeper.UserPurchases m)
                {
                    return new UserPurchases(m);
                }
            }

            public sealed class CommonFailure : OutGetPurchases
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutGetPurchasesVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m)
                {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new CommonFailure(m);
                }
            }
            #endregion

            #region IOutGetPurchasesVisitor
            /// <summary>
            /// Two overloads, one for the purchase list and one for the failure.
            /// </summary>
            public interface IOutGetPurchasesVisitor
            {
                void Visit(UserPurchases visitor);
                void Visit(CommonFailure visitor);
            }

            #endregion
        }
        /// <summary>
        /// Keys are "UserPurchases" or "CommonFailure", each mapped to its serialized payload.
        /// </summary>
        public class OutGetPurchases_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetPurchases>
        {
            public OutGetPurchases_JsonNetConverter()
            {

            }

            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, OutGetPurchases al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutGetPurchases.UserPurchases)
                {
                    writer.WritePropertyName("UserPurchases");
                    var payload = (al as OutGetPurchases.UserPurchases).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutGetPurchases.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var payload = (al as OutGetPurchases.CommonFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                throw new Exception("Unknown OutGetPurchases type: " + al);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Same first-key switch as the other union readers; the short name UserPurchases
            /// resolves to the namespace payload type.
            /// </summary>
            public override OutGetPurchases ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutGetPurchases existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);
                var valueType = jsonObj.Properties().First();
                switch (valueType.Name)
                {
                    case "UserPurchases":
                        {
                            var payload = serializer.Deserialize<UserPurchases>(valueType.Value.CreateReader());
                            return new OutGetPurchases.UserPurchases(payload);
                        }

                    case "CommonFailure":
                        {
                            var payload = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(valueType.Value.CreateReader());
                            return new OutGetPurchases.CommonFailure(payload);
                        }

                    default:
                        throw new Exception("Unknown OutGetPurchases type: " + valueType.Name);
                }
            }
        }
        #endregion
        #region InMigrate

        /// <summary>
        /// Request that carries a list of payments. The default constructor starts with an empty
        /// list so that a fresh instance writes "payments": [].
        /// </summary>
        [JsonConverter(typeof(InMigrate_JsonNetConverter))]
        public class InMigrate
        {
            public InMigrate()
            {
                this.Payments = new List<Payment>();
            }

            /// <summary>
            /// Keeps the given list reference; a null list cannot be written, because the writer
            /// loops over it without a check.
            /// </summary>
            public InMigrate(
                List<Payment> payments)
            {
                this.Payments = payments;
            }

            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }

            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }

            public List<Payment> Payments { get; set; }

            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PaymentService";
            public static readonly string RTTI_CLASSNAME = "InMigrate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PaymentService.InMigrate";
        }

        public class InMigrate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InMigrate>
        {
            public InMigrate_JsonNetConverter()
            {

            }

            /// <summary>
            /// For two payments the output is {"payments": [w1, w2]}, where each w is a one-key
            /// object mapping that payment's full class name to its serialized body.
            /// </summary>
            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, InMigrate v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("payments");
                writer.WriteStartArray();
                foreach (var item in v.Payments)
                {
                    // Each element gets its own type key, so one array can hold payments of
                    // different concrete types.
                    writer.WriteStartObject();
                    writer.WritePropertyName(item.GetFullClassName());
                    serializer.Serialize(writer, item);
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();

                writer.WriteEndObject();
            }

            public override InMigrate ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, InMigrate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);

                var payments = new List<Payment>();
                // Each array element, wrapper key included, is handed whole to the serializer as a
                // Payment. The key is required: if absent the cast yields null and the foreach
                // throws NullReferenceException.
                foreach (var node in (JArray)jsonObj["payments"])
                {
                    var item = serializer.Deserialize<Payment>(node.CreateReader());
                    payments.Add(item);
                }

                return new InMigrate(
                payments
                );
            }
        }
        #endregion
        #region OutMigrate

        /// <summary>
        /// Result of the migrate call: a shared CommonSuccess or a shared CommonFailure.
        /// </summary>
        [JsonConverter(typeof(OutMigrate_JsonNetConverter))]
        public abstract class OutMigrate
        {
            private OutMigrate()
            {

            }

            public abstract void Visit(IOutMigrateVisitor visitor);

            #region OutMigrate Sealed Classes

            /// <summary>
            /// Success case wrapping Net.Sylerex.Services.Shared.CommonSuccess.
            /// </summary>
            public sealed class CommonSuccess : OutMigrate
            {
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

                public override void Visit(IOutMigrateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m)
                {
                    return m.Value;
                }

                public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m)
                {
                    return new CommonSuccess(m);
                }
            }

            public sealed class CommonFailure : OutMigrate
            {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
                {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutMigrateVisitor visitor)
                {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m)
                {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m)
                {
                    return new CommonFailure(m);
                }
            }
            #endregion

            #region IOutMigrateVisitor
            public interface IOutMigrateVisitor
            {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }

            #endregion
        }
        /// <summary>
        /// Writes {"CommonSuccess": payload} or {"CommonFailure": payload}, and reads the same
        /// shape.
        /// </summary>
        public class OutMigrate_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutMigrate>
        {
            public OutMigrate_JsonNetConverter()
            {

            }

            public override void WriteJson(
            Newtonsoft.Json.JsonWriter writer, OutMigrate al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();

                if (al is OutMigrate.CommonSuccess)
                {
                    writer.WritePropertyName("CommonSuccess");
                    var payload = (al as OutMigrate.CommonSuccess).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                if (al is OutMigrate.CommonFailure)
                {
                    writer.WritePropertyName("CommonFailure");
                    var payload = (al as OutMigrate.CommonFailure).Value;
                    serializer.Serialize(writer, payload);
                }
                else
                throw new Exception("Unknown OutMigrate type: " + al);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Both payload types are named with their full namespace, so no short-name resolution
            /// is involved here.
            /// </summary>
            public override OutMigrate ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, OutMigrate existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jsonObj = JObject.Load(reader);
                var valueType = jsonObj.Properties().First();
                switch (valueType.Name)
                {
                    case "CommonSuccess":
                        {
                            var payload = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(valueType.Value.CreateReader());
                            return new OutMigrate.CommonSuccess(payload);
                        }

                    case "CommonFailure":
                        {
                            var payload = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(valueType.Value.CreateReader());
                            return new OutMigrate.CommonFailure(payload);
                        }

                    default:
                        // Any other first key, or a case name from one of the other unions, ends
                        // here.
                        throw new Exception("Unknown OutMigrate type: " + valueType.Name);
                }
            }
        }
        #endregion
    }
}
