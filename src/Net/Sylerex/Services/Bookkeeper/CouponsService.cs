/*
 * Defines the JSON wire types and the client and server plumbing for a remote "CouponsService"
 * with three calls: claim, purchase and getCoupons. On the client side, each call packs its
 * arguments into an input object (InClaim or InPurchase, or nothing for getCoupons). It then hands
 * that object to a transport under the service name and a method string. On the server side, the
 * dispatcher matches the same method string, unmarshals the input and calls the server
 * implementation. It then marshals the returned result, which is one of the closed union types
 * OutClaim, OutPurchase or OutGetCoupons. Each union serializes as a single-property JSON object
 * whose key names the variant. The method strings in the client and in the dispatcher's switch
 * must stay identical, or calls fail with a DispatcherException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using IRT.Transport.Client;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Bookkeeper
{
/// <summary>
/// Static container for the per-method input and output types, so that their RTTI package names
/// carry the service name.
/// </summary>
public static class CouponsService
{
    /// <summary>
    /// Input of the claim call; on the wire it is {"code": ..., "targetBucket": ...}, with
    /// targetBucket present only when set.
    /// </summary>
    [JsonConverter(typeof(InClaim_JsonNetConverter))]
    public class InClaim
    {
        public InClaim(String code, BucketID targetBucket)
        {
            Code = code;
            TargetBucket = targetBucket;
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

        /// <summary>
        /// Leaves Code and TargetBucket null; the converter's ReadJson uses the two-argument
        /// constructor instead.
        /// </summary>
        public InClaim() {}
        
        public String Code { get; set; }
        public BucketID TargetBucket { get; set; }
        
        /// <summary>
        /// The package includes the service name because the type is nested in CouponsService;
        /// compare Delivery, whose package has no such suffix.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.CouponsService";
        public static readonly string RTTI_CLASSNAME = "InClaim";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponsService.InClaim";
    }

    public class InClaim_JsonNetConverter : JsonNetConverter<InClaim>
    {
        /// <summary>
        /// Writes the property names by hand in camelCase, so they stay fixed regardless of the
        /// serializer's naming settings.
        /// </summary>
        public override void WriteJson(JsonWriter writer, InClaim v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("code");
            // Code is written even when null, giving "code": null.
            writer.WriteValue(v.Code);
            // A null bucket is omitted entirely rather than written as null; ReadJson treats both
            // forms the same way.
            if (v.TargetBucket != null) {
                writer.WritePropertyName("targetBucket");
                // BucketID travels as its string form and is rebuilt with BucketID.From on read,
                // so ToString and From must round-trip.
                writer.WriteValue(v.TargetBucket.ToString());
            }
            writer.WriteEndObject();
        } 
        
        public override InClaim ReadJson(JsonReader reader, Type objectType, InClaim existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Buffers the whole object, so property order in the incoming JSON does not matter.
            var jo = JObject.Load(reader);

            BucketID targetBucket = null;
            // A missing key and an explicit JSON null both leave targetBucket null.
            if (jo["targetBucket"] != null && jo["targetBucket"].Type != JTokenType.Null)
            {
                targetBucket = BucketID.From(jo["targetBucket"].Value<String>());
            }

            return new InClaim(
                  jo["code"].Value<String>(),
                  targetBucket            );
        }
    }

    /// <summary>
    /// Result of claim: exactly one of four variants, each wrapping a payload object and serialized
    /// as {"VariantName": payload}.
    /// </summary>
    [JsonConverter(typeof(OutClaim_JsonNetConverter))]
    public abstract class OutClaim
    {
        /// <summary>
        /// Double dispatch: each variant calls the visitor overload for its own type, so a visitor
        /// handles every case without type tests.
        /// </summary>
        public abstract void Visit(IOutClaimVisitor visitor);

        /// <summary>
        /// A private constructor means only the nested classes below can derive, which keeps the
        /// set of variants closed at four.
        /// </summary>
        private OutClaim()
        {
        }

        /// <summary>
        /// Success variant wrapping the payload of the same name from the Bookkeeper namespace; the
        /// fully qualified names avoid a clash with this nested class.
        /// </summary>
        public sealed class CouponClaimResponse : OutClaim
        {
            public CouponClaimResponse(Net.Sylerex.Services.Bookkeeper.CouponClaimResponse value)
            {
                Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.CouponClaimResponse Value { get; private set; }

            public override void Visit(IOutClaimVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Explicit conversions unwrap to the payload or wrap a payload into the variant;
            /// wrapping always allocates a new instance.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Bookkeeper.CouponClaimResponse(CouponClaimResponse m)
            {
                return m.Value;
            }
            public static explicit operator CouponClaimResponse(Net.Sylerex.Services.Bookkeeper.CouponClaimResponse m)
            {
                return new CouponClaimResponse(m);
            }
        }

        public sealed class BadCouponFailure : OutClaim
        {
            public BadCouponFailure(Net.Sylerex.Services.Bookkeeper.BadCouponFailure value)
            {
                Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.BadCouponFailure Value { get; private set; }

            public override void Visit(IOutClaimVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Bookkeeper.BadCouponFailure(BadCouponFailure m)
            {
                return m.Value;
            }
            public static explicit operator BadCouponFailure(Net.Sylerex.Services.Bookkeeper.BadCouponFailure m)
            {
                return new BadCouponFailure(m);
            }
        }

        /// <summary>
        /// Wraps the shared CommonFailure from Net.Sylerex.Services.Shared, the same payload type
        /// that OutPurchase and OutGetCoupons also wrap.
        /// </summary>
        public sealed class CommonFailure : OutClaim
        {
            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
            {
                Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

            public override void Visit(IOutClaimVisitor visitor)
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

        public sealed class UnknownItemsFailure : OutClaim
        {
            public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
            {
                Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

            public override void Visit(IOutClaimVisitor visitor)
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

        /// <summary>
        /// Implementers must handle all four variants; adding a variant means adding an overload
        /// here and a branch in both converter methods.
        /// </summary>
        public interface IOutClaimVisitor
        {
            void Visit(CouponClaimResponse visitor);
            void Visit(BadCouponFailure visitor);
            void Visit(CommonFailure visitor);
            void Visit(UnknownItemsFailure visitor);
        }
    }

        public class OutClaim_JsonNetConverter : JsonNetConverter<OutClaim>
    {
        /// <summary>
        /// For example, a successful result is written as {"CouponClaimResponse": {...}}, and the
        /// payload itself goes through the serializer, so its own converter applies.
        /// </summary>
        public override void WriteJson(JsonWriter writer, OutClaim al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is OutClaim.CouponClaimResponse)
            {
                writer.WritePropertyName("CouponClaimResponse");
                var v = (al as OutClaim.CouponClaimResponse).Value;
                serializer.Serialize(writer, v);
            }
            else if (al is OutClaim.BadCouponFailure)
            {
                writer.WritePropertyName("BadCouponFailure");
                var v = (al as OutClaim.BadCouponFailure).Value;
                serializer.Serialize(writer, v);
            }
            else if (al is OutClaim.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                var v = (al as OutClaim.CommonFailure).Value;
                serializer.Serialize(writer, v);
            }
            else if (al is OutClaim.UnknownItemsFailure)
            {
                writer.WritePropertyName("UnknownItemsFailure");
                var v = (al as OutClaim.UnknownItemsFailure).Value;
                serializer.Serialize(writer, v);
            }
            else
            {
                // Also reached when al is null, because every `is` test fails on null.
                throw new Exception("Unknown OutClaim type: " + al);
            }
            writer.WriteEndObject();
        } 
        
        public override OutClaim ReadJson(JsonReader reader, Type objectType, OutClaim existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Only the first property decides the variant and any later properties are ignored; an
            // empty object makes First throw InvalidOperationException.
            var prop = jo.Properties().First();
            // Matching is ordinal and case-sensitive, so the keys must equal the names WriteJson
            // emits.
            switch (prop.Name)
            {
                case "CouponClaimResponse":
                    // CreateReader re-reads the buffered payload token, so the nested
                    // deserialization does not consume the outer reader.
                    var CouponClaimResponse = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponClaimResponse>(prop.Value.CreateReader());
                    return new OutClaim.CouponClaimResponse(CouponClaimResponse);
                case "BadCouponFailure":
                    var BadCouponFailure = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.BadCouponFailure>(prop.Value.CreateReader());
                    return new OutClaim.BadCouponFailure(BadCouponFailure);
                case "CommonFailure":
                    var CommonFailure = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                    return new OutClaim.CommonFailure(CommonFailure);
                case "UnknownItemsFailure":
                    var UnknownItemsFailure = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(prop.Value.CreateReader());
                    return new OutClaim.UnknownItemsFailure(UnknownItemsFailure);
                // An unrecognized key is an error rather than a null result.
                default:
                    throw new Exception("Unknown OutClaim type: " + prop.Name);
            }
        }
    }
    

    /// <summary>
    /// Input of the purchase call: a coupon template id, a list of recipient GUIDs and an optional
    /// bucket that is charged.
    /// </summary>
    [JsonConverter(typeof(InPurchase_JsonNetConverter))]
    public class InPurchase
    {
        public InPurchase(CouponTemplateID id, List<Guid> recipients, BucketID costBucket)
        {
            Id = id;
            Recipients = recipients;
            CostBucket = costBucket;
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

        /// <summary>
        /// Starts with an empty recipient list, because WriteJson enumerates Recipients without a
        /// null check.
        /// </summary>
        public InPurchase()
        {
            Recipients = new List<Guid>();
        }
        
        public CouponTemplateID Id { get; set; }
        public List<Guid> Recipients { get; set; }
        public BucketID CostBucket { get; set; }
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.CouponsService";
        public static readonly string RTTI_CLASSNAME = "InPurchase";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CouponsService.InPurchase";
    }

    public class InPurchase_JsonNetConverter : JsonNetConverter<InPurchase>
    {
        public override void WriteJson(JsonWriter writer, InPurchase v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("id");
            // Id is not null-checked, unlike CostBucket, so it must be set before serializing.
            writer.WriteValue(v.Id.ToString());
            writer.WritePropertyName("recipients");
            // An empty list is written as [] and reads back as an empty list.
            writer.WriteStartArray();
            foreach (var element in v.Recipients) {
                // Guid.ToString uses the hyphenated "D" format, which the Guid(string) constructor
                // in ReadJson parses back.
                writer.WriteValue(element.ToString());
            }
            writer.WriteEndArray();
            // As with InClaim, a null bucket is left out of the object rather than written as
            // null.
            if (v.CostBucket != null) {
                writer.WritePropertyName("costBucket");
                writer.WriteValue(v.CostBucket.ToString());
            }
            writer.WriteEndObject();
        } 
        
        public override InPurchase ReadJson(JsonReader reader, Type objectType, InPurchase existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);

            List<Guid> recipients = new List<Guid>();
            // Requires "recipients" to be present as a JSON array; the `as` cast gives null for a
            // missing key or a non-array value.
            foreach(var element in jo["recipients"] as JArray)
            {
                // Each element must be a string that parses as a GUID, otherwise the Guid
                // constructor throws.
                var v = new Guid(element.Value<String>());
                recipients.Add(v);
            }
            
            BucketID costBucket = null;
            if (jo["costBucket"] != null && jo["costBucket"].Type != JTokenType.Null)
            {
                costBucket = BucketID.From(jo["costBucket"].Value<String>());
            }

            // The id is required here; it is read from the "id" key and parsed with
            // CouponTemplateID.From.
            return new InPurchase(
                  CouponTemplateID.From(jo["id"].Value<String>()),
                  recipients,
                  costBucket            );
        }
    }

    /// <summary>
    /// Result of purchase, a closed four-way union like OutClaim, except that NotEnoughItemsFailure
    /// takes the place of BadCouponFailure.
    /// </summary>
    [JsonConverter(typeof(OutPurchase_JsonNetConverter))]
    public abstract class OutPurchase
    {
        public abstract void Visit(IOutPurchaseVisitor visitor);

        /// <summary>
        /// The private constructor keeps the variant set closed to the nested classes.
        /// </summary>
        private OutPurchase()
        {
        }

        public sealed class CouponPurchaseResponse : OutPurchase
        {
            public CouponPurchaseResponse(Net.Sylerex.Services.Bookkeeper.CouponPurchaseResponse value)
            {
                Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.CouponPurchaseResponse Value { get; private set; }

            public override void Visit(IOutPurchaseVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Bookkeeper.CouponPurchaseResponse(CouponPurchaseResponse m)
            {
                return m.Value;
            }
            public static explicit operator CouponPurchaseResponse(Net.Sylerex.Services.Bookkeeper.CouponPurchaseResponse m)
            {
                return new CouponPurchaseResponse(m);
            }
        }

        /// <summary>
        /// The one failure variant specific to purchase; the converter writes it under the key
        /// "NotEnoughItemsFailure".
        /// </summary>
        public sealed class NotEnoughItemsFailure : OutPurchase
        {
            public NotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure value)
            {
                Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure Value { get; private set; }

            public override void Visit(IOutPurchaseVisitor visitor)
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

        /// <summary>
        /// Every variant needs an overload; the nested CommonFailure and UnknownItemsFailure here
        /// are distinct types from the OutClaim ones of the same name.
        /// </summary>
        public interface IOutPurchaseVisitor
        {
            void Visit(CouponPurchaseResponse visitor);
            void Visit(NotEnoughItemsFailure visitor);
            void Visit(CommonFailure visitor);
            void Visit(UnknownItemsFailure visitor);
        }
    }

        public class OutPurchase_JsonNetConverter : JsonNetConverter<OutPurchase>
    {
        /// <summary>
        /// Uses the same single-key envelope as the OutClaim converter, with the key taken from the
        /// variant's class name.
        /// </summary>
        public override void WriteJson(JsonWriter writer, OutPurchase al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is OutPurchase.CouponPurchaseResponse)
            {
                writer.WritePropertyName("CouponPurchaseResponse");
                var v = (al as OutPurchase.CouponPurchaseResponse).Value;
                serializer.Serialize(writer, v);
            }
            else if (al is OutPurchase.NotEnoughItemsFailure)
            {
                writer.WritePropertyName("NotEnoughItemsFailure");
                var v = (al as OutPurchase.NotEnoughItemsFailure).Value;
                serializer.Serialize(writer, v);
            }
            else if (al is OutPurchase.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                var v = (al as OutPurchase.CommonFailure).Value;
                serializer.Serialize(writer, v);
            }
            else if (al is OutPurchase.UnknownItemsFailure)
            {
                writer.WritePropertyName("UnknownItemsFailure");
                var v = (al as OutPurchase.UnknownItemsFailure).Value;
                serializer.Serialize(writer, v);
            }
            else
            {
                throw new Exception("Unknown OutPurchase type: " + al);
            }
            writer.WriteEndObject();
        } 
        
        public override OutPurchase ReadJson(JsonReader reader, Type objectType, OutPurchase existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // As in OutClaim, only the first property is read; an empty object throws.
            var prop = jo.Properties().First();
            switch (prop.Name)
            {
                case "CouponPurchaseResponse":
                    var CouponPurchaseResponse = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.CouponPurchaseResponse>(prop.Value.CreateReader());
                    return new OutPurchase.CouponPurchaseResponse(CouponPurchaseResponse);
                case "NotEnoughItemsFailure":
                    var NotEnoughItemsFailure = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure>(prop.Value.CreateReader());
                    return new OutPurchase.NotEnoughItemsFailure(NotEnoughItemsFailure);
                case "CommonFailure":
                    var CommonFailure = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                    return new OutPurchase.CommonFailure(CommonFailure);
                case "UnknownItemsFailure":
                    var UnknownItemsFailure = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(prop.Value.CreateReader());
                    return new OutPurchase.UnknownItemsFailure(UnknownItemsFailure);
                default:
                    throw new Exception("Unknown OutPurchase type: " + prop.Name);
            }
        }
    }
    

    /// <summary>
    /// Result of getCoupons, with only two variants: the user's coupons or a common failure.
    /// </summary>
    [JsonConverter(typeof(OutGetCoupons_JsonNetConverter))]
    public abstract class OutGetCoupons
    {
        public abstract void Visit(IOutGetCouponsVisitor visitor);

        private OutGetCoupons()
        {
        }

        public sealed class UserCouponsResponse : OutGetCoupons
        {
            public UserCouponsResponse(Net.Sylerex.Services.Bookkeeper.UserCouponsResponse value)
            {
                Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.UserCouponsResponse Value { get; private set; }

            public override void Visit(IOutGetCouponsVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Bookkeeper.UserCouponsResponse(UserCouponsResponse m)
            {
                return m.Value;
            }
            public static explicit operator UserCouponsResponse(Net.Sylerex.Services.Bookkeeper.UserCouponsResponse m)
            {
                return new UserCouponsResponse(m);
            }
        }

        public sealed class CommonFailure : OutGetCoupons
        {
            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value)
            {
                Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

            public override void Visit(IOutGetCouponsVisitor visitor)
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
        /// Two overloads, one per variant.
        /// </summary>
        public interface IOutGetCouponsVisitor
        {
            void Visit(UserCouponsResponse visitor);
            void Visit(CommonFailure visitor);
        }
    }

        public class OutGetCoupons_JsonNetConverter : JsonNetConverter<OutGetCoupons>
    {
        /// <summary>
        /// For example, success is written as {"UserCouponsResponse": {...}} and failure as
        /// {"CommonFailure": {...}}.
        /// </summary>
        public override void WriteJson(JsonWriter writer, OutGetCoupons al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is OutGetCoupons.UserCouponsResponse)
            {
                writer.WritePropertyName("UserCouponsResponse");
                var v = (al as OutGetCoupons.UserCouponsResponse).Value;
                serializer.Serialize(writer, v);
            }
            else if (al is OutGetCoupons.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                var v = (al as OutGetCoupons.CommonFailure).Value;
                serializer.Serialize(writer, v);
            }
            else
            {
                throw new Exception("Unknown OutGetCoupons type: " + al);
            }
            writer.WriteEndObject();
        } 
        
        /// <summary>
        /// Any key other than the two variant names throws, including the failure keys that are
        /// valid for the other unions.
        /// </summary>
        public override OutGetCoupons ReadJson(JsonReader reader, Type objectType, OutGetCoupons existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            var prop = jo.Properties().First();
            switch (prop.Name)
            {
                case "UserCouponsResponse":
                    var UserCouponsResponse = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UserCouponsResponse>(prop.Value.CreateReader());
                    return new OutGetCoupons.UserCouponsResponse(UserCouponsResponse);
                case "CommonFailure":
                    var CommonFailure = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(prop.Value.CreateReader());
                    return new OutGetCoupons.CommonFailure(CommonFailure);
                default:
                    throw new Exception("Unknown OutGetCoupons type: " + prop.Name);
            }
        }
    }
    
}

/// <summary>
/// Typed client whose three methods return nothing; results arrive through onSuccess, errors
/// through onFailure, and onAny is passed to the callback as well.
/// </summary>
public class CouponsServiceClientGeneric<C> : ICouponsServiceClient<C>
    where C : class, IClientTransportContext
{
    public CouponsServiceClientGeneric(IClientTransport<C> t)
    {
        Transport = t;
    }

    /// <summary>
    /// Set at construction time; SetHTTPTransport can replace it later, and later calls use the
    /// replacement.
    /// </summary>
    public IClientTransport<C> Transport { get; private set; }

    /// <summary>
    /// blocking chooses the synchronous HTTP transport over the asynchronous one; endpoint,
    /// marshaller and timeout are passed unchanged to either one.
    /// </summary>
    public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
    {
        if (blocking) {
            Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        } else {
            Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        }
    }

    public void Claim(string code, BucketID targetBucket, Action<CouponsService.OutClaim> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var method = "claim";
        var data = new CouponsService.InClaim(code, targetBucket);
        // The service name and method string must match GetSupportedService and the dispatcher's
        // case labels, or the server rejects the call.
        Transport.Send("CouponsService", method, data, new ClientTransportCallback<CouponsService.OutClaim>(onSuccess, onFailure, onAny), ctx);
    }

    public void Purchase(CouponTemplateID id, List<Guid> recipients, BucketID costBucket, Action<CouponsService.OutPurchase> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var method = "purchase";
        // The recipients list is passed by reference into the input object, not copied.
        var data = new CouponsService.InPurchase(id, recipients, costBucket);
        Transport.Send("CouponsService", method, data, new ClientTransportCallback<CouponsService.OutPurchase>(onSuccess, onFailure, onAny), ctx);
    }

    public void GetCoupons(Action<CouponsService.OutGetCoupons> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
    {
        var method = "getCoupons";
        // getCoupons has no input, so null is sent as the payload, and the dispatcher never
        // unmarshals it.
        var data = (object)null;
        Transport.Send("CouponsService", method, data, new ClientTransportCallback<CouponsService.OutGetCoupons>(onSuccess, onFailure, onAny), ctx);
    }
}

/// <summary>
/// Fixes the context type to the plain IClientTransportContext interface.
/// </summary>
public class CouponsServiceClient : CouponsServiceClientGeneric<IClientTransportContext>
{
    public CouponsServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {}
}


/// <summary>
/// Server-side router that turns a method name plus marshalled data into a call on an
/// ICouponsServiceServer and marshals the result back.
/// </summary>
public class CouponsServiceDispatcher<C, D> : IServiceDispatcher<C, D>
{
    /// <summary>
    /// Protected so that CouponsServiceServer can install itself as the server after the base
    /// constructor has run.
    /// </summary>
    protected IMarshaller<D> marshaller;
    protected ICouponsServiceServer<C> server;


    public CouponsServiceDispatcher(IMarshaller<D> marshaller, ICouponsServiceServer<C> server)
    {
        this.marshaller = marshaller;
        this.server     = server;
    }

    public string GetSupportedService()
    {
        return "CouponsService";
    }
    
    public string[] GetSupportedMethods()
    {
        // Returns the shared static array itself rather than a copy.
        return CouponsServiceDispatcher<C, D>.methods;
    }


    /// <summary>
    /// The flow is: unmarshal the method's input type from data, call the matching server method
    /// with its fields, then marshal the returned union.
    /// </summary>
    public D Dispatch(C ctx, String method, D data)
    {
        switch (method)
        {
            case "claim":
                // A payload with the wrong shape fails inside the marshaller before the server is
                // called.
                var claim_in = marshaller.Unmarshal<CouponsService.InClaim>(data);
                // Whatever the server returns is marshalled, including null from the default
                // CouponsServiceServer methods.
                return marshaller.Marshal(server.Claim(ctx, claim_in.Code, claim_in.TargetBucket));
            case "purchase":
                var purchase_in = marshaller.Unmarshal<CouponsService.InPurchase>(data);
                return marshaller.Marshal(server.Purchase(ctx, purchase_in.Id, purchase_in.Recipients, purchase_in.CostBucket));
            case "getCoupons":
                // No unmarshalling is needed here, because getCoupons has no input.
                return marshaller.Marshal(server.GetCoupons(ctx));
            default:
                // Method names are matched case-sensitively, so "Claim" is rejected here.
                throw new DispatcherException(String.Format("Method {0} is not supported by CouponsServiceDispatcher.", method));
        }
    }
    
    /// <summary>
    /// Must list the same names as the case labels in Dispatch.
    /// </summary>
    private static readonly string[] methods = new string[] {"claim", "purchase", "getCoupons"};
}

/// <summary>
/// Base class for implementing the service by overriding the three virtual methods; it is its own
/// dispatch target.
/// </summary>
public abstract class CouponsServiceServer<C, D> : CouponsServiceDispatcher<C, D>, ICouponsServiceServer<C>
{
    /// <summary>
    /// The base constructor is given a null server because `this` cannot be passed to it; the body
    /// then sets server to this instance.
    /// </summary>
    public CouponsServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
    {
        server = this;
    }
    
    /// <summary>
    /// By default, every method returns null without doing anything, so unimplemented calls yield a
    /// marshalled null instead of an error.
    /// </summary>
    public virtual CouponsService.OutClaim Claim(C ctx, String code, BucketID targetBucket)
    {
        return null;
    }

    public virtual CouponsService.OutPurchase Purchase(C ctx, CouponTemplateID id, List<Guid> recipients, BucketID costBucket)
    {
        return null;
    }

    public virtual CouponsService.OutGetCoupons GetCoupons(C ctx)
    {
        return null;
    }
}
}
