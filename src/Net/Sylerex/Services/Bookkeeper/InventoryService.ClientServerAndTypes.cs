/*
 * Defines the client proxy, the server dispatcher, an overridable server base and the JSON-mapped
 * data types of an inventory service. A client call packs its arguments into an In* record and
 * hands it, with the service name and a method string, to the current transport; the reply or
 * error reaches the caller only through callbacks. On the server side the dispatcher matches that
 * same method string, unmarshals the same In* record, calls the server implementation and marshals
 * its result. Each data type carries a Json.NET converter that fixes its wire field names;
 * identifiers travel as prefixed strings, and ItemContent values are wrapped in an object keyed by
 * class name and resolved through a reflection-built registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Bookkeeper {
    /// <summary>
    /// Every operation returns void and reports its outcome only through the onSuccess, onFailure
    /// and onAny callbacks. C is constrained to a class so that ctx can default to null.
    /// </summary>
    public class InventoryServiceClientGeneric<C> : IInventoryServiceClient<C>
        where C : class, IRT.Transport.Client.IClientTransportContext
    {
        /// <summary>
        /// Each operation reads this property at call time, so calls made after SetHTTPTransport go
        /// through the replacement transport.
        /// </summary>
        public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// The transport is stored as given, with no null check.
        /// </summary>
        public InventoryServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t)
        {
            Transport = t;
        }

        // resets client transport to HTTP with specified settings
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
        {
            // The blocking flag chooses between the synchronous and asynchronous HTTP transports;
            // endpoint, marshaller and timeout are passed through unchanged to either one.
            if (blocking) {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        /// <summary>
        /// Retrieve has no arguments, so it sends a null payload typed as System.Object; the
        /// dispatcher's "retrieve" case never reads the payload.
        /// </summary>
        public void Retrieve(Action<InventoryService.OutRetrieve> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            Transport.Send<System.Object, InventoryService.OutRetrieve>(
                "InventoryService", 
                "retrieve",
                null,
                // 1:success, 2:failure, 3:any
                new ClientTransportCallback<InventoryService.OutRetrieve>(onSuccess, onFailure, onAny),
                ctx);
        }
        /// <summary>
        /// The method string "grant" must match the dispatcher's case label exactly, or the server
        /// throws DispatcherException.
        /// </summary>
        public void Grant(List<ItemUnit> items, BucketID bucket, Action<InventoryService.OutGrant> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var args = new InventoryService.InGrant(items, bucket);
            Transport.Send<InventoryService.InGrant, InventoryService.OutGrant>(
                "InventoryService", 
                "grant",
                args,
                // 1:success, 2:failure, 3:any
                new ClientTransportCallback<InventoryService.OutGrant>(onSuccess, onFailure, onAny),
                ctx);
        }
        /// <summary>
        /// Follows the same pattern as Grant, wrapping items and bucket in InDispose and sending it
        /// under "dispose".
        /// </summary>
        public void Dispose(List<ItemUnit> items, BucketID bucket, Action<InventoryService.OutDispose> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var args = new InventoryService.InDispose(items, bucket);
            Transport.Send<InventoryService.InDispose, InventoryService.OutDispose>(
                "InventoryService", 
                "dispose",
                args,
                // 1:success, 2:failure, 3:any
                new ClientTransportCallback<InventoryService.OutDispose>(onSuccess, onFailure, onAny),
                ctx);
        }
        /// <summary>
        /// Drop carries only the bucket.
        /// </summary>
        public void Drop(BucketID bucket, Action<InventoryService.OutDrop> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var args = new InventoryService.InDrop(bucket);
            Transport.Send<InventoryService.InDrop, InventoryService.OutDrop>(
                "InventoryService", 
                "drop",
                args,
                // 1:success, 2:failure, 3:any
                new ClientTransportCallback<InventoryService.OutDrop>(onSuccess, onFailure, onAny),
                ctx);
        }
        /// <summary>
        /// The four values go into InTrade in the order grantItems, consumeItems, grantToBucket,
        /// consumeFromBucket; the dispatcher reads them back by property name.
        /// </summary>
        public void Trade(List<ItemUnit> grantItems, List<ItemUnit> consumeItems, BucketID grantToBucket, BucketID consumeFromBucket, Action<InventoryService.OutTrade> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
        {
            var args = new InventoryService.InTrade(grantItems, consumeItems, grantToBucket, consumeFromBucket);
            Transport.Send<InventoryService.InTrade, InventoryService.OutTrade>(
                "InventoryService", 
                "trade",
                args,
                // 1:success, 2:failure, 3:any
                new ClientTransportCallback<InventoryService.OutTrade>(onSuccess, onFailure, onAny),
                ctx);
        }
    }

    /// <summary>
    /// Fixes the context type to IClientTransportContext so callers need no generic argument.
    /// </summary>
    public class InventoryServiceClient : InventoryServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
    {
        public InventoryServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t){}
    }

    public class InventoryServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D>
    {
        /// <summary>
        /// Lists the method strings Dispatch accepts and must stay in step with its switch. The
        /// array is static per closed generic type, and GetSupportedMethods returns it directly, so
        /// a caller that writes into it changes it for every dispatcher of the same C and D.
        /// </summary>
        private static readonly String[] methods = { 
            "retrieve",
            "grant",
            "dispose",
            "drop",
            "trade",
        };

        protected IMarshaller<D> marshaller;
        /// <summary>
        /// Protected rather than readonly so InventoryServiceServer can point it at itself after
        /// the base constructor has stored null.
        /// </summary>
        protected IInventoryServiceServer<C> server;

        public InventoryServiceDispatcher(IMarshaller<D> marshaller, IInventoryServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService()
        {
            return "InventoryService";
        }
        
        public string[] GetSupportedMethods()
        {
            return InventoryServiceDispatcher<C,D>.methods;
        }

        /// <summary>
        /// Matches method against the case labels with ordinary case-sensitive string comparison.
        /// For "grant", data is unmarshalled as InGrant, its Items and Bucket are passed to
        /// server.Grant together with ctx, and the returned OutGrant is marshalled into the reply.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            switch(method) {
                case "retrieve": {
                        // Retrieve takes no arguments, so data is ignored here.
                        var result = server.Retrieve(ctx);
                        return marshaller.Marshal(result);
                    }
                case "grant": {
                        var args = marshaller.Unmarshal<InventoryService.InGrant>(data);
                        var result = server.Grant(ctx, args.Items, args.Bucket);
                        return marshaller.Marshal(result);
                    }
                case "dispose": {
                        var args = marshaller.Unmarshal<InventoryService.InDispose>(data);
                        var result = server.Dispose(ctx, args.Items, args.Bucket);
                        return marshaller.Marshal(result);
                    }
                case "drop": {
                        var args = marshaller.Unmarshal<InventoryService.InDrop>(data);
                        var result = server.Drop(ctx, args.Bucket);
                        return marshaller.Marshal(result);
                    }
                case "trade": {
                        var args = marshaller.Unmarshal<InventoryService.InTrade>(data);
                        var result = server.Trade(ctx, args.GrantItems, args.ConsumeItems, args.GrantToBucket, args.ConsumeFromBucket);
                        return marshaller.Marshal(result);
                    }
                default:
                    // Any method string outside the five cases, including one that differs only in
                    // letter case, ends up here.
                    throw new IRT.DispatcherException(String.Format("Method {0} is not supported by InventoryServiceDispatcher.", method));
            }
        }
    }
    
    /// <summary>
    /// Makes one object both the dispatcher and the server: a subclass overrides the virtual
    /// operations, and Dispatch reaches them through the server field.
    /// </summary>
    public abstract class InventoryServiceServer<C, D> : InventoryServiceDispatcher<C, D>, IInventoryServiceServer<C>
    {

        /// <summary>
        /// The base constructor receives null for the server; the next line replaces it with this
        /// before the constructor returns.
        /// </summary>
        public InventoryServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
            server = this;
        }

        /// <summary>
        /// Each default implementation returns null, so any operation a subclass leaves
        /// unoverridden hands null to the marshaller.
        /// </summary>
        public virtual InventoryService.OutRetrieve Retrieve(C ctx) {
            return null;
        }

        public virtual InventoryService.OutGrant Grant(C ctx, List<ItemUnit> items, BucketID bucket) {
            return null;
        }

        public virtual InventoryService.OutDispose Dispose(C ctx, List<ItemUnit> items, BucketID bucket) {
            return null;
        }

        public virtual InventoryService.OutDrop Drop(C ctx, BucketID bucket) {
            return null;
        }

        public virtual InventoryService.OutTrade Trade(C ctx, List<ItemUnit> grantItems, List<ItemUnit> consumeItems, BucketID grantToBucket, BucketID consumeFromBucket) {
            return null;
        }

    }
    
    /// <summary>
    /// RTTI_FULLCLASSNAME is RTTI_PACKAGE and RTTI_CLASSNAME joined by a dot.
    /// </summary>
    [JsonConverter(typeof(InventoryTrade_JsonNetConverter))]
    public class InventoryTrade {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "InventoryTrade";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryTrade";
         
        /// <summary>
        /// Both lists start empty, so WriteJson can enumerate them; the two buckets stay null and
        /// are left out of the JSON.
        /// </summary>
        public InventoryTrade() {
            GrantItems = new List<ItemUnit>();
            ConsumeItems = new List<ItemUnit>();
        }

        /// <summary>
        /// The parameter order here (grantItems, consumeFromBucket, grantToBucket, consumeItems)
        /// differs from Trade and InTrade; ReadJson calls it in exactly this order.
        /// </summary>
        public InventoryTrade(List<ItemUnit> grantItems, BucketID consumeFromBucket, BucketID grantToBucket, List<ItemUnit> consumeItems)  {
            GrantItems = grantItems;
            ConsumeFromBucket = consumeFromBucket;
            GrantToBucket = grantToBucket;
            ConsumeItems = consumeItems;
        
        }

        /// <summary>
        /// These three accessors return the static RTTI strings.
        /// </summary>
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        // Field getters and setters
        public List<ItemUnit> GrantItems { get; set; }
        public BucketID ConsumeFromBucket { get; set; }
        public BucketID GrantToBucket { get; set; }
        public List<ItemUnit> ConsumeItems { get; set; }
    
    }
    
    public class InventoryTrade_JsonNetConverter : JsonNetConverter<InventoryTrade>
    {
        public InventoryTrade_JsonNetConverter() : base() {}

        public override void WriteJson(JsonWriter writer, InventoryTrade v, JsonSerializer serializer)
        {
            // Both item lists are written unconditionally, so neither may be null when
            // serializing; the buckets are optional.
            writer.WriteStartObject();
                writer.WritePropertyName("grantItems");
                writer.WriteStartArray();
                foreach (var val in v.GrantItems) {
                    serializer.Serialize(writer, val);
                }
                writer.WriteEndArray();
                // A null bucket is omitted entirely rather than written as JSON null.
                if (v.ConsumeFromBucket != null) {
                    writer.WritePropertyName("consumeFromBucket");
                    // A bucket is written in its ToString form and read back with BucketID.From,
                    // so those two must round-trip.
                    writer.WriteValue(v.ConsumeFromBucket.ToString());
                }
                if (v.GrantToBucket != null) {
                    writer.WritePropertyName("grantToBucket");
                    writer.WriteValue(v.GrantToBucket.ToString());
                }
                writer.WritePropertyName("consumeItems");
                writer.WriteStartArray();
                foreach (var val in v.ConsumeItems) {
                    serializer.Serialize(writer, val);
                }
                writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override InventoryTrade ReadJson(JsonReader reader, Type objectType, InventoryTrade existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // grantItems and consumeItems are required: if either key is missing, the cast yields
            // null and the foreach throws. Both bucket keys are optional.
            JObject jsonObject1 = JObject.Load(reader);
            var grantItems = new List<ItemUnit>();
            foreach (var jsonEl1 in (JArray)jsonObject1["grantItems"]) {
                // Each element is deserialized as ItemUnit, which goes through
                // ItemUnit_JsonNetConverter.
                var val1 = serializer.Deserialize<ItemUnit>(jsonEl1.CreateReader());
                grantItems.Add(val1);
            }
            BucketID consumeFromBucket = null;
            // Treats a missing key and an explicit JSON null alike, leaving the bucket null.
            if (jsonObject1["consumeFromBucket"] != null && jsonObject1["consumeFromBucket"].Type != JTokenType.Null) {
                consumeFromBucket = BucketID.From(jsonObject1["consumeFromBucket"].Value<String>());
            }
            BucketID grantToBucket = null;
            if (jsonObject1["grantToBucket"] != null && jsonObject1["grantToBucket"].Type != JTokenType.Null) {
                grantToBucket = BucketID.From(jsonObject1["grantToBucket"].Value<String>());
            }
            var consumeItems = new List<ItemUnit>();
            foreach (var jsonEl1 in (JArray)jsonObject1["consumeItems"]) {
                var val1 = serializer.Deserialize<ItemUnit>(jsonEl1.CreateReader());
                consumeItems.Add(val1);
            }
            return new InventoryTrade(grantItems, consumeFromBucket, grantToBucket, consumeItems);
        }
    }
    
    /// <summary>
    /// Pairs a bucket identifier with a Guid version.
    /// </summary>
    [JsonConverter(typeof(InventoryTransactionSuccess_JsonNetConverter))]
    public class InventoryTransactionSuccess {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "InventoryTransactionSuccess";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryTransactionSuccess";
         
        public InventoryTransactionSuccess() {
        }

        public InventoryTransactionSuccess(BucketID bucketId, Guid bucketVersion)  {
            BucketId = bucketId;
            BucketVersion = bucketVersion;
        
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        // Field getters and setters
        public BucketID BucketId { get; set; }
        public Guid BucketVersion { get; set; }
    
    }
    
    public class InventoryTransactionSuccess_JsonNetConverter : JsonNetConverter<InventoryTransactionSuccess>
    {
        public InventoryTransactionSuccess_JsonNetConverter() : base() {}

        /// <summary>
        /// Both fields are always written, so BucketId must be non-null or its ToString call
        /// throws.
        /// </summary>
        public override void WriteJson(JsonWriter writer, InventoryTransactionSuccess v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
                writer.WritePropertyName("bucketId");
                writer.WriteValue(v.BucketId.ToString());
                writer.WritePropertyName("bucketVersion");
                // Guid.ToString uses the hyphenated format, which the Guid(string) constructor in
                // ReadJson accepts.
                writer.WriteValue(v.BucketVersion.ToString());
            writer.WriteEndObject();
        }

        public override InventoryTransactionSuccess ReadJson(JsonReader reader, Type objectType, InventoryTransactionSuccess existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject1 = JObject.Load(reader);
            // Both keys are required; a missing key makes Value<String>() fail on null, and
            // malformed Guid text makes the Guid constructor throw FormatException.
            var bucketId = BucketID.From(jsonObject1["bucketId"].Value<String>());
            var bucketVersion = new Guid(jsonObject1["bucketVersion"].Value<String>());
            return new InventoryTransactionSuccess(bucketId, bucketVersion);
        }
    }
    
    /// <summary>
    /// Extends the ItemContent fields with an ItemID.
    /// </summary>
    [JsonConverter(typeof(Item_JsonNetConverter))]
    public class Item : ItemContent, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "Item";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.Item";
         
        /// <summary>
        /// Meta starts empty so WriteJson can enumerate it; Name and Id stay null.
        /// </summary>
        public Item() {
            Meta = new Dictionary<String, String>();
        }

        public Item(int initialAmount, Dictionary<String, String> meta, String name, ItemID id)  {
            InitialAmount = initialAmount;
            Meta = meta;
            Name = name;
            Id = id;
        
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        // Field getters and setters
        public int InitialAmount { get; set; }
        public Dictionary<String, String> Meta { get; set; }
        public String Name { get; set; }
        public ItemID Id { get; set; }
    
        /// <summary>
        /// Copies every field except Id into a new ItemContentStruct. Meta is the same dictionary
        /// object, not a copy, so later changes show through both.
        /// </summary>
        public ItemContent ToItemContent() {
          return new ItemContentStruct {
              InitialAmount = InitialAmount,
              Meta = Meta,
              Name = Name
          };
        }

        /// <summary>
        /// Overwrites the three content fields and leaves Id untouched; Meta again becomes a shared
        /// reference.
        /// </summary>
        public void LoadItemContent(ItemContent value) {
          InitialAmount = value.InitialAmount;
          Meta = value.Meta;
          Name = value.Name;
        }
    
    }
    
    public class Item_JsonNetConverter : JsonNetConverter<Item>
    {
        public Item_JsonNetConverter() : base() {}

        public override void WriteJson(JsonWriter writer, Item v, JsonSerializer serializer)
        {
            // Meta is written as a nested JSON object of string properties, so Meta must be
            // non-null; Id must be non-null too, because it is written in its ItemID string form.
            writer.WriteStartObject();
                writer.WritePropertyName("initialAmount");
                writer.WriteValue(v.InitialAmount);
                writer.WritePropertyName("meta");
                writer.WriteStartObject();
                foreach (var val in v.Meta) {
                    writer.WritePropertyName(val.Key.ToString());
                    writer.WriteValue(val.Value);
                }
                writer.WriteEndObject();
                writer.WritePropertyName("name");
                writer.WriteValue(v.Name);
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
            writer.WriteEndObject();
        }

        public override Item ReadJson(JsonReader reader, Type objectType, Item existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject1 = JObject.Load(reader);
            // Every key (initialAmount, meta, name, id) is required; the id string must pass
            // ItemID.From.
            var jsonObject2 = (JObject)jsonObject1["meta"];
            var meta = new Dictionary<String, String>();
            foreach (JProperty jsonProp2 in jsonObject2.Properties()) {
                var key2 = jsonProp2.Name;
                var val2 = jsonProp2.Value.Value<String>();
                meta.Add(key2, val2);
            }
            // Arguments follow the constructor order: initialAmount, meta, name, id.
            return new Item(jsonObject1["initialAmount"].Value<int>(), meta, jsonObject1["name"].Value<String>(), ItemID.From(jsonObject1["id"].Value<String>()));
        }
    }
    
    /// <summary>
    /// Handles values of the ItemContent type, whose concrete class is known only at run time.
    /// </summary>
    public class ItemContent_JsonNetConverter : JsonNetConverter<ItemContent>
    {
        public ItemContent_JsonNetConverter() : base() {}
        
        public override void WriteJson(JsonWriter writer, ItemContent value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // ItemContent is written as a single-property wrapper whose key is the concrete type's
            // full class name, e.g. {"net.sylerex.services.bookkeeper.Item": {...}}. ReadJson
            // depends on that key to choose the type.
            writer.WritePropertyName(value.GetFullClassName());
            // The inner object is produced by serializing the value itself under that key.
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads only the first property of the wrapper and ignores any others. An empty object
        /// makes First throw, and a key absent from the registry makes CreateInstance throw. The
        /// instance is then filled from the property's value by Populate.
        /// </summary>
        public override ItemContent ReadJson(JsonReader reader, Type objectType, ItemContent existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            var jsonProp = jsonObject.Properties().First();
            // For example, the key "net.sylerex.services.bookkeeper.ItemContent.Struct" produces a
            // new ItemContentStruct, and "net.sylerex.services.bookkeeper.Item" produces a new
            // Item.
            var target = ItemContentStruct.CreateInstance(jsonProp.Name); 
            serializer.Populate(jsonProp.Value.CreateReader(), target);
            return (ItemContent)target;
        }
    }
    
    /// <summary>
    /// The plain implementation of ItemContent with no identifier, and also the owner of the
    /// class-name registry that ItemContent_JsonNetConverter uses.
    /// </summary>
    [JsonConverter(typeof(ItemContentStruct_JsonNetConverter))]
    public class ItemContentStruct : ItemContent, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.ItemContent";
        public static readonly string RTTI_CLASSNAME = "Struct";
        /// <summary>
        /// The full name ends in "ItemContent.Struct" rather than the C# class name; this is the
        /// string used as its registry key and JSON wrapper key.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.ItemContent.Struct";
         
        public ItemContentStruct() {
            Meta = new Dictionary<String, String>();
        }

        public ItemContentStruct(int initialAmount, Dictionary<String, String> meta, String name)  {
            InitialAmount = initialAmount;
            Meta = meta;
            Name = name;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        // Field getters and setters
        public int InitialAmount { get; set; }
        public Dictionary<String, String> Meta { get; set; }
        public String Name { get; set; }
    
        /// <summary>
        /// Returns a new ItemContentStruct with the same values; Meta is shared, not copied.
        /// </summary>
        public ItemContent ToItemContent() {
          return new ItemContentStruct {
              InitialAmount = InitialAmount,
              Meta = Meta,
              Name = Name
          };
        }

        /// <summary>
        /// Meta becomes the same dictionary object as value's.
        /// </summary>
        public void LoadItemContent(ItemContent value) {
          InitialAmount = value.InitialAmount;
          Meta = value.Meta;
          Name = value.Name;
        }
    
        /// <summary>
        /// Register overwrites any constructor already stored under the same id. Unregister on an
        /// unknown id does nothing, because Dictionary.Remove just returns false.
        /// </summary>
        public static void Register(string id, Func<object> ctor) => __ctors[id] = ctor;
        public static void Unregister(string id) => __ctors.Remove(id);

        /// <summary>
        /// Each call runs the stored delegate, so every lookup yields a fresh instance. An unknown
        /// id throws a plain Exception naming the id.
        /// </summary>
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor))
                throw new Exception("Unknown class name: " + id + " for interface ItemContent.");
            return ctor();
        }
      
        /// <summary>
        /// Fills the registry with every concrete type in this assembly that implements ItemContent
        /// and has a public static RTTI_FULLCLASSNAME field, keyed by that field's value. Item and
        /// ItemContentStruct both qualify, under "net.sylerex.services.bookkeeper.Item" and
        /// "net.sylerex.services.bookkeeper.ItemContent.Struct". A type without the field is never
        /// registered, so ItemContent_JsonNetConverter cannot read it back.
        /// </summary>
        static ItemContentStruct() {
            __ctors = new Dictionary<string, Func<object>>();
            var it = typeof(ItemContent);
            // Only the executing assembly is scanned, so ItemContent types defined in other
            // assemblies must be added through Register.
            foreach (var ass in (Assembly[])new Assembly[]{Assembly.GetExecutingAssembly()}) {
                Type[] ts;
                // If GetTypes throws, for instance with ReflectionTypeLoadException, the whole
                // assembly is skipped and none of its types are registered.
                try { ts = ass.GetTypes(); } catch (Exception) { continue; }
                foreach (var tp in ts) {
                    // IsAssignableFrom also matches ItemContent itself, which the interface check
                    // then excludes.
                    if (it.IsAssignableFrom(tp) && !tp.IsInterface) {
                        // GetField with no binding flags finds only public fields; GetValue(null)
                        // works because the field is static.
                        var fi = tp.GetField("RTTI_FULLCLASSNAME");
                        if (fi != null) {
                            // Since C# 5 the foreach variable is fresh in each iteration, so each
                            // lambda captures its own tp and creates that type.
                            Register((string)fi.GetValue(null), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }
    
        /// <summary>
        /// Has no initializer; the static constructor assigns it before its first Register call,
        /// and any use of Register or CreateInstance triggers that constructor first.
        /// </summary>
        private static Dictionary<string, Func<object>> __ctors;
    }
    
    public class ItemContentStruct_JsonNetConverter : JsonNetConverter<ItemContentStruct>
    {
        public ItemContentStruct_JsonNetConverter() : base() {}

        /// <summary>
        /// Same layout as Item's converter but with no id; Meta must be non-null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ItemContentStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
                writer.WritePropertyName("initialAmount");
                writer.WriteValue(v.InitialAmount);
                writer.WritePropertyName("meta");
                writer.WriteStartObject();
                foreach (var val in v.Meta) {
                    writer.WritePropertyName(val.Key.ToString());
                    writer.WriteValue(val.Value);
                }
                writer.WriteEndObject();
                writer.WritePropertyName("name");
                writer.WriteValue(v.Name);
            writer.WriteEndObject();
        }

        public override ItemContentStruct ReadJson(JsonReader reader, Type objectType, ItemContentStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // initialAmount, meta and name are all required; a missing meta makes the cast null
            // and Properties() then throws.
            JObject jsonObject1 = JObject.Load(reader);
            var jsonObject2 = (JObject)jsonObject1["meta"];
            var meta = new Dictionary<String, String>();
            foreach (JProperty jsonProp2 in jsonObject2.Properties()) {
                var key2 = jsonProp2.Name;
                var val2 = jsonProp2.Value.Value<String>();
                meta.Add(key2, val2);
            }
            return new ItemContentStruct(jsonObject1["initialAmount"].Value<int>(), meta, jsonObject1["name"].Value<String>());
        }
    }
    
    /// <summary>
    /// Identifies an item by two Guids: Id, and App, which is written first in the string form.
    /// </summary>
    [JsonConverter(typeof(ItemID_JsonNetConverter))]
    public class ItemID {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "ItemID";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.ItemID";
         
        public ItemID() {
        }

        public ItemID(Guid id, Guid app)  {
            Id = id;
            App = app;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        // Field getters and setters
        public Guid Id { get; set; }
        public Guid App { get; set; }
        
        /// <summary>
        /// Shared by From to split the part after the prefix at the colon.
        /// </summary>
        private static char[] idSplitter = new char[] {':'};
        
        /// <summary>
        /// Produces "ItemID#" + App + ":" + Id. Guid text contains only hex digits and hyphens,
        /// which EscapeDataString leaves as they are, so the escaping changes nothing for the Guid
        /// parts.
        /// </summary>
        public override string ToString() {
            string path1 = Uri.EscapeDataString(App.ToString()) + ':' + Uri.EscapeDataString(Id.ToString())
                ;
            return "ItemID#" + path1;
        }
    
        /// <summary>
        /// Reverses ToString. "ItemID#" is exactly 7 characters, hence Substring(7). A null value
        /// throws ArgumentNullException; a wrong prefix, or a colon count giving other than two
        /// parts, throws ArgumentException; malformed Guid text throws FormatException. parts[0]
        /// becomes App and parts[1] becomes Id, matching the order ToString writes.
        /// </summary>
        public static ItemID From(string value) {
            if (value == null) throw new ArgumentNullException("value");
            if (!value.StartsWith("ItemID#", StringComparison.Ordinal)) {
                throw new ArgumentException(string.Format("Expected identifier for type ItemID, got {0}", value));
            }
          
            var s = value.Substring(7, value.Length - 7);
            var parts = s.Split(idSplitter);
            if (parts.Length != 2) throw new ArgumentException(string.Format("Expected identifier for type ItemID with 2 parts, got {0} in string {1}", parts.Length, value));
            return new ItemID {
              App = new Guid(Uri.UnescapeDataString(parts[0])),
              Id = new Guid(Uri.UnescapeDataString(parts[1]))
            };
        }

    }
    
    public class ItemID_JsonNetConverter : JsonNetConverter<ItemID>
    {
        public ItemID_JsonNetConverter() : base() {}
        
        /// <summary>
        /// Written as a bare JSON string rather than an object.
        /// </summary>
        public override void WriteJson(JsonWriter writer, ItemID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override ItemID ReadJson(JsonReader reader, Type objectType, ItemID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null Value, so From throws ArgumentNullException; a non-string
            // token such as a number fails the string cast with InvalidCastException.
            return ItemID.From((string)reader.Value);
        }
    }
    
    /// <summary>
    /// Pairs an integer amount with the ItemID it counts.
    /// </summary>
    [JsonConverter(typeof(ItemUnit_JsonNetConverter))]
    public class ItemUnit {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "ItemUnit";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.ItemUnit";
         
        public ItemUnit() {
        }

        public ItemUnit(int amount, ItemID item)  {
            Amount = amount;
            Item = item;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        // Field getters and setters
        public int Amount { get; set; }
        public ItemID Item { get; set; }
    
    }

    public class ItemUnit_JsonNetConverter : JsonNetConverter<ItemUnit>
    {
        public ItemUnit_JsonNetConverter() : base() {}

        public override void WriteJson(JsonWriter writer, ItemUnit v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
                writer.WritePropertyName("amount");
                writer.WriteValue(v.Amount);
                writer.WritePropertyName("item");
                // The item is written directly in ItemID's string form, the same text
                // ItemID_JsonNetConverter would produce; it must be non-null.
                writer.WriteValue(v.Item.ToString());
            writer.WriteEndObject();
        }

        public override ItemUnit ReadJson(JsonReader reader, Type objectType, ItemUnit existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject1 = JObject.Load(reader);
            // Both amount and item are required; item must pass ItemID.From.
            return new ItemUnit(jsonObject1["amount"].Value<int>(), ItemID.From(jsonObject1["item"].Value<String>()));
        }
    }
    
    /// <summary>
    /// Implements MassCouponData and IdentifiedCoupon through separate conversion methods: one
    /// group carries everything except Id, the other carries only Id.
    /// </summary>
    [JsonConverter(typeof(MassCoupon_JsonNetConverter))]
    public class MassCoupon : MassCouponData, IdentifiedCoupon, AbstractCouponData, IRT.IRTTI {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "MassCoupon";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.MassCoupon";
         
        /// <summary>
        /// Goods starts empty. ValidTill, ValidFrom and Limit start as null, Claims as 0 and
        /// Disabled as false.
        /// </summary>
        public MassCoupon() {
            Goods = new List<ItemUnit>();
        }

        public MassCoupon(String name, DateTime? validTill, DateTime? validFrom, String code, CouponID id, List<ItemUnit> goods, long claims, String message, bool disabled, long? limit)  {
            Name = name;
            ValidTill = validTill;
            ValidFrom = validFrom;
            Code = code;
            Id = id;
            Goods = goods;
            Claims = claims;
            Message = message;
            Disabled = disabled;
            Limit = limit;
        
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        // Field getters and setters
        public String Name { get; set; }
        public DateTime? ValidTill { get; set; }
        public DateTime? ValidFrom { get; set; }
        public String Code { get; set; }
        public CouponID Id { get; set; }
        public List<ItemUnit> Goods { get; set; }
        public long Claims { get; set; }
        public String Message { get; set; }
        public bool Disabled { get; set; }
        public long? Limit { get; set; }
    
        /// <summary>
        /// Copies every field except Id into a new MassCouponDataStruct. Goods is the same list
        /// object, so adding to one list also adds to the other.
        /// </summary>
        public MassCouponData ToMassCouponData() {
          return new MassCouponDataStruct {
              Name = Name,
              ValidTill = ValidTill,
              ValidFrom = ValidFrom,
              Code = Code,
              Goods = Goods,
              Claims = Claims,
              Message = Message,
              Disabled = Disabled,
              Limit = Limit
          };
        }

        /// <summary>
        /// Overwrites all data fields and keeps Id, so a loaded coupon keeps its identity; Goods
        /// becomes a shared reference.
        /// </summary>
        public void LoadMassCouponData(MassCouponData value) {
          Name = value.Name;
          ValidTill = value.ValidTill;
          ValidFrom = value.ValidFrom;
          Code = value.Code;
          Goods = value.Goods;
          Claims = value.Claims;
          Message = value.Message;
          Disabled = value.Disabled;
          Limit = value.Limit;
        }

        /// <summary>
        /// Copies only Id; the data fields are carried by ToMassCouponData.
        /// </summary>
        public IdentifiedCoupon ToIdentifiedCoupon() {
          return new IdentifiedCouponStruct {
              Id = Id
          };
        }

        /// <summary>
        /// Replaces Id only and leaves every data field as it was.
        /// </summary>
        public void LoadIdentifiedCoupon(IdentifiedCoupon value) {
          Id = value.Id;
        }
    
    }
    
}
