/*
 * Holds the request and response messages of six inventory operations and the Json.NET converters
 * that map each message to JSON and back. Requests are mutable classes written as flat objects
 * with lowercase keys: identifiers and the environment travel as strings made by ToString and
 * rebuilt by From, while nested content goes through the serializer. Responses are closed two-case
 * unions, each case wrapping one payload and dispatching through a visitor, and their JSON is an
 * object whose single key names the case. Warning 109 stays disabled to the end of the file, as no
 * restore follows.
 */
#pragma warning disable 109
namespace Net.Sylerex.Octopus.Apps
{
    using System;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;
    
    /// <summary>
    /// A container only. It has no members of its own, so outside code reaches every message and
    /// converter through its name, for example AppsInventoryService.InCreateItem.
    /// </summary>
    public static class AppsInventoryService // service
    {
        /* requests */
        /// Marshallable class 'AppsInventoryService.InCreateItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.InCreateItem {
        ///     app: AppID;
        ///     content: PortalInventoryItemContent;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(InCreateItem_JsonNetConverter))]
        public  class InCreateItem // TSingle 
        {
            /// <summary>
            /// Leaves App and Content at their defaults for callers that set the properties
            /// afterwards. WriteJson reads both, so set them before serializing.
            /// </summary>
            public InCreateItem() { }
            
            /// <summary>
            /// Stores both arguments as given, without checks. ReadJson builds every InCreateItem
            /// through this constructor, so a check added here would also apply to incoming JSON.
            /// </summary>
            public InCreateItem(AppID app, global::Net.Sylerex.Octopus.Apps.PortalInventoryItemContent content)
            {
                this.App = app;
                this.Content = content;
            }
            
            /// <summary>
            /// These are static readonly fields rather than constants, so other assemblies read the
            /// value at run time instead of embedding a copy. Every request class in this service
            /// uses the same package string.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsInventoryService";
            public static readonly string RTTI_CLASSNAME = "InCreateItem";
            /// <summary>
            /// The full name is always the package plus "." plus the class name:
            /// "net.sylerex.octopus.apps.AppsInventoryService" + "." + "InCreateItem". If either
            /// part changes, this value must change with it.
            /// </summary>
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsInventoryService.InCreateItem";
            
            /* marshallable interface */
            public string GetPackageName() { return RTTI_PACKAGE; }
            /// <summary>
            /// The getters return the static fields, so every instance reports the same names
            /// whatever its property values.
            /// </summary>
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            
            
            /* fields */
            
            public  AppID App {get; set;}
            /// <summary>
            /// Sent as a nested JSON value through the serializer, unlike App, which is flattened
            /// to a string.
            /// </summary>
            public  global::Net.Sylerex.Octopus.Apps.PortalInventoryItemContent Content {get; set;}
            
        } // class InCreateItem
        
        
        
        /// <summary>
        /// Gives InCreateItem the JSON shape {"app": string, "content": object}. The JsonConverter
        /// attribute on the class sends serializer calls for this type here.
        /// </summary>
        public class InCreateItem_JsonNetConverter : JsonNetConverter<InCreateItem>
        {
            public InCreateItem_JsonNetConverter() {}
            
            /// <summary>
            /// Keys are written in a fixed order, app then content. ReadJson looks them up by name,
            /// so key order in incoming JSON does not matter for requests.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InCreateItem v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                
                {
                    writer.WritePropertyName("app");
                    // App becomes a plain string. ReadJson rebuilds it with AppID.From on that
                    // string, so ToString and From must stay inverse or a request will not survive
                    // a round trip.
                    writer.WriteValue(v.App.ToString());
                }
                
                
                {
                    writer.WritePropertyName("content");
                    // Passing the same serializer applies its settings, and any converter
                    // registered for PortalInventoryItemContent, to the nested value.
                    serializer.Serialize(writer, v.Content);
                }
                
                
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// objectType, existingValue and hasExistingValue are ignored, and every call builds a
            /// fresh instance. Keys other than app and content are skipped without error.
            /// </summary>
            public override InCreateItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InCreateItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Loads the whole object at the reader's position into memory, so fields can be
                // read by name in any order.
                var jo = JObject.Load(reader);
                
                
                // If the content key is absent, the indexer yields null and CreateReader fails on
                // it, so a request without content cannot be read. Content is read before app, so
                // a bad content value fails first.
                var CValueContent = serializer.Deserialize<global::Net.Sylerex.Octopus.Apps.PortalInventoryItemContent>(jo["content"].CreateReader());
                
                // Example: {"app": "a1", "content": {...}} gives an InCreateItem whose App is
                // AppID.From("a1"). A missing app key also yields null here, so the read fails
                // rather than producing a default.
                return new InCreateItem(AppID.From(jo["app"].Value<string>()), CValueContent);
            }
        }
        
        
        /// Marshallable class 'AppsInventoryService.OutCreateItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.OutCreateItem {
        ///     inventoryItemID: ItemID {
        ///         value: String;
        ///         
        ///     };
        ///     
        ///     failure: AppsService.Failure;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(OutCreateItem_JsonNetConverter))]
        public abstract class OutCreateItem
        {
            
            /// <summary>
            /// Callers implement one method per case, and Visit on a result calls the method for
            /// its actual case, so no type tests are needed. Adding a case means adding a method
            /// here, which breaks every implementer at compile time.
            /// </summary>
            public interface IOutCreateItemVisitor
            {
                /// <summary>
                /// The parameter receives the case object itself, and its Value holds the ItemID of
                /// the created item.
                /// </summary>
                void Visit(InventoryItemID visitor);
                void Visit(AppsServiceFailure visitor);
            }
            
            /// <summary>
            /// Each sealed case overrides this with a single call that passes itself to the
            /// visitor.
            /// </summary>
            public abstract void Visit(IOutCreateItemVisitor visitor);
            
            /// <summary>
            /// Private, so only the nested classes can derive from OutCreateItem. InventoryItemID
            /// and AppsServiceFailure are therefore the only cases that can exist.
            /// </summary>
            private OutCreateItem() {}
            
            /// <summary>
            /// Success case, carrying the Bookkeeper ItemID of the new item.
            /// </summary>
            public sealed class InventoryItemID : OutCreateItem
            {
                public InventoryItemID(Net.Sylerex.Services.Bookkeeper.ItemID value) { Value = value; }
                /// <summary>
                /// The setter is private, so a case cannot be pointed at another payload after
                /// construction.
                /// </summary>
                public Net.Sylerex.Services.Bookkeeper.ItemID Value {get; private set;}
                
                /// <summary>
                /// Inside this class, this has the static type InventoryItemID, so overload
                /// resolution picks visitor.Visit(InventoryItemID) at compile time.
                /// </summary>
                public override void Visit(IOutCreateItemVisitor visitor) { visitor.Visit(this); }
                /// <summary>
                /// Explicit unwrap. Casting a null InventoryItemID throws, because m.Value is read
                /// without a check.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.ItemID(InventoryItemID m) { return m.Value; }
                /// <summary>
                /// Explicit wrap. Every cast builds a new case object, so two casts of one ItemID
                /// give two distinct instances.
                /// </summary>
                public static explicit operator InventoryItemID(Net.Sylerex.Services.Bookkeeper.ItemID m) { return new InventoryItemID(m); }
            }
            
            
            
            /// <summary>
            /// Failure case, wrapping a BasicFailure from the common package. The same failure case
            /// recurs in every response type in this service.
            /// </summary>
            public sealed class AppsServiceFailure : OutCreateItem
            {
                public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value {get; private set;}
                
                public override void Visit(IOutCreateItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
                public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }
            }
            
            
            
        } // OutCreateItem
        
        
        
        /// <summary>
        /// Encodes the case by name as {"InventoryItemID": ItemID JSON} or {"AppsServiceFailure":
        /// BasicFailure JSON}.
        /// </summary>
        public class OutCreateItem_JsonNetConverter : JsonNetConverter<OutCreateItem>
        {
            public OutCreateItem_JsonNetConverter() {}
            
            /// <summary>
            /// Both cases are tested with is, which is false for null. With a null al, neither
            /// branch runs and the final throw fires after the start of the object has already been
            /// written. The message then ends after the colon, because null concatenates as an
            /// empty string.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutCreateItem al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                if (al is OutCreateItem.InventoryItemID)
                {
                    // This string is the type tag on the wire and must match the case label in
                    // ReadJson exactly.
                    writer.WritePropertyName("InventoryItemID");
                    
                    var v = (al as OutCreateItem.InventoryItemID).Value;
                    // Here the ItemID goes through the serializer, whereas the requests write an
                    // ItemID with ToString. Its JSON shape in this response therefore depends on
                    // how the serializer handles ItemID.
                    serializer.Serialize(writer, v);
                }
                else
                if (al is OutCreateItem.AppsServiceFailure)
                {
                    writer.WritePropertyName("AppsServiceFailure");
                    
                    var v = (al as OutCreateItem.AppsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else throw new System.Exception("Unknown OutCreateItem type: " + al);
                
                writer.WriteEndObject();
            }
            
            public override OutCreateItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutCreateItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // Unlike the request readers, this reader looks at the first property only. Any
                // later properties are ignored.
                var jo = JObject.Load(reader);
                // An empty object makes First throw before the switch. An extra key placed before
                // the tag, as in {"note": 1, "InventoryItemID": ...}, lands in the default branch.
                var firstNode = jo.Properties().First();
            
                // Matching is ordinal and case-sensitive, so a tag spelled "inventoryItemID" is
                // rejected.
                switch (firstNode.Name)
                {
                    case "InventoryItemID":
                        // CreateReader on the property's value lets the serializer parse that
                        // subtree alone, applying any converter registered for ItemID.
                        var Value_InventoryItemID = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemID>(firstNode.Value.CreateReader());
                        return new OutCreateItem.InventoryItemID(Value_InventoryItemID);
                    case "AppsServiceFailure":
                        var Value_AppsServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(firstNode.Value.CreateReader());
                        return new OutCreateItem.AppsServiceFailure(Value_AppsServiceFailure);
                    default:   
                        // An unrecognised tag throws a plain System.Exception that names the tag,
                        // not a Json.NET exception type.
                        throw new System.Exception("Unknown OutCreateItem type: " + firstNode.Name);
                }
            }
        }
        
        /// Marshallable class 'AppsInventoryService.InUpdateItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.InUpdateItem {
        ///     item: PortalInventoryItem;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(InUpdateItem_JsonNetConverter))]
        public  class InUpdateItem // TSingle 
        {
            public InUpdateItem() { }
            
            /// <summary>
            /// An update carries one complete PortalInventoryItem and has no separate ID field,
            /// unlike delete, register and unregister.
            /// </summary>
            public InUpdateItem(global::Net.Sylerex.Octopus.Apps.PortalInventoryItem item)
            {
                this.Item = item;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsInventoryService";
            public static readonly string RTTI_CLASSNAME = "InUpdateItem";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsInventoryService.InUpdateItem";
            
            /* marshallable interface */
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            
            
            /* fields */
            
            public  global::Net.Sylerex.Octopus.Apps.PortalInventoryItem Item {get; set;}
            
        } // class InUpdateItem
        
        
        
        /// <summary>
        /// Writes {"item": object}. This is the only request whose single field goes through the
        /// serializer, so nothing in it is flattened to a string.
        /// </summary>
        public class InUpdateItem_JsonNetConverter : JsonNetConverter<InUpdateItem>
        {
            public InUpdateItem_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUpdateItem v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                
                {
                    writer.WritePropertyName("item");
                    serializer.Serialize(writer, v.Item);
                }
                
                
                writer.WriteEndObject();
            }
            
            public override InUpdateItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InUpdateItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                
                
                // A missing item key leaves the indexer result null, and CreateReader then fails,
                // so the read never reaches the constructor.
                var CValueItem = serializer.Deserialize<global::Net.Sylerex.Octopus.Apps.PortalInventoryItem>(jo["item"].CreateReader());
                
                return new InUpdateItem(CValueItem);
            }
        }
        
        
        /// Marshallable class 'AppsInventoryService.OutUpdateItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.OutUpdateItem {
        ///     success: AppsService.Success;
        ///     
        ///     failure: AppsService.Failure;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(OutUpdateItem_JsonNetConverter))]
        public abstract class OutUpdateItem
        {
            
            /// <summary>
            /// Each response type has its own visitor interface whose overloads take that type's
            /// nested cases, so one class can implement several of these interfaces without
            /// clashes.
            /// </summary>
            public interface IOutUpdateItemVisitor
            {
                void Visit(AppsServiceSuccess visitor);
                void Visit(AppsServiceFailure visitor);
            }
            
            public abstract void Visit(IOutUpdateItemVisitor visitor);
            
            /// <summary>
            /// The private constructor closes the union to AppsServiceSuccess and
            /// AppsServiceFailure.
            /// </summary>
            private OutUpdateItem() {}
            
            /// <summary>
            /// Success carries a BasicSuccess payload rather than nothing. A caller that needs only
            /// the outcome can test the case and ignore Value.
            /// </summary>
            public sealed class AppsServiceSuccess : OutUpdateItem
            {
                public AppsServiceSuccess(global::Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicSuccess Value {get; private set;}
                
                public override void Visit(IOutUpdateItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) { return m.Value; }
                public static explicit operator AppsServiceSuccess(global::Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AppsServiceSuccess(m); }
            }
            
            
            
            public sealed class AppsServiceFailure : OutUpdateItem
            {
                public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value {get; private set;}
                
                public override void Visit(IOutUpdateItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
                public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }
            }
            
            
            
        } // OutUpdateItem
        
        
        
        /// <summary>
        /// Writes {"AppsServiceSuccess": ...} or {"AppsServiceFailure": ...}. The tags are string
        /// literals, so renaming a case class does not change the wire format.
        /// </summary>
        public class OutUpdateItem_JsonNetConverter : JsonNetConverter<OutUpdateItem>
        {
            public OutUpdateItem_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUpdateItem al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                // The checks run in order, and the cases are disjoint sealed types, so at most one
                // branch matches.
                if (al is OutUpdateItem.AppsServiceSuccess)
                {
                    writer.WritePropertyName("AppsServiceSuccess");
                    
                    var v = (al as OutUpdateItem.AppsServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else
                if (al is OutUpdateItem.AppsServiceFailure)
                {
                    writer.WritePropertyName("AppsServiceFailure");
                    
                    var v = (al as OutUpdateItem.AppsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else throw new System.Exception("Unknown OutUpdateItem type: " + al);
                
                // Closes the single-key object. When the throw above fires, this line is never
                // reached and the writer is left inside an open object.
                writer.WriteEndObject();
            }
            
            public override OutUpdateItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutUpdateItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                // Example: for {"AppsServiceFailure": {...}}, the first property is the failure
                // tag, and the JSON under it is handed to the serializer as a BasicFailure.
                var firstNode = jo.Properties().First();
            
                switch (firstNode.Name)
                {
                    case "AppsServiceSuccess":
                        var Value_AppsServiceSuccess = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicSuccess>(firstNode.Value.CreateReader());
                        return new OutUpdateItem.AppsServiceSuccess(Value_AppsServiceSuccess);
                    case "AppsServiceFailure":
                        var Value_AppsServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(firstNode.Value.CreateReader());
                        return new OutUpdateItem.AppsServiceFailure(Value_AppsServiceFailure);
                    default:   
                        throw new System.Exception("Unknown OutUpdateItem type: " + firstNode.Name);
                }
            }
        }
        
        /// Marshallable class 'AppsInventoryService.InDeleteItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.InDeleteItem {
        ///     id: ItemID {
        ///         value: String;
        ///         
        ///     };
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(InDeleteItem_JsonNetConverter))]
        public  class InDeleteItem // TSingle 
        {
            public InDeleteItem() { }
            
            /// <summary>
            /// A delete is addressed by ItemID alone. No AppID is sent, unlike create and list.
            /// </summary>
            public InDeleteItem(Net.Sylerex.Services.Bookkeeper.ItemID id)
            {
                this.Id = id;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsInventoryService";
            public static readonly string RTTI_CLASSNAME = "InDeleteItem";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsInventoryService.InDeleteItem";
            
            /* marshallable interface */
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            
            
            /* fields */
            
            public  Net.Sylerex.Services.Bookkeeper.ItemID Id {get; set;}
            
        } // class InDeleteItem
        
        
        
        /// <summary>
        /// Writes {"id": string}, flattening the ItemID through ToString, even though OutCreateItem
        /// sends ItemID through the serializer. ItemID.From on read must accept whatever ToString
        /// produced.
        /// </summary>
        public class InDeleteItem_JsonNetConverter : JsonNetConverter<InDeleteItem>
        {
            public InDeleteItem_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InDeleteItem v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                
                {
                    writer.WritePropertyName("id");
                    writer.WriteValue(v.Id.ToString());
                }
                
                
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Keys other than id are ignored, and a missing id key makes the read fail.
            /// </summary>
            public override InDeleteItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InDeleteItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                
                
                // Example: {"id": "i1"} becomes new InDeleteItem(ItemID.From("i1")).
                return new InDeleteItem(Net.Sylerex.Services.Bookkeeper.ItemID.From(jo["id"].Value<string>()));
            }
        }
        
        
        /// Marshallable class 'AppsInventoryService.OutDeleteItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.OutDeleteItem {
        ///     success: AppsService.Success;
        ///     
        ///     failure: AppsService.Failure;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(OutDeleteItem_JsonNetConverter))]
        public abstract class OutDeleteItem
        {
            
            /// <summary>
            /// With only these two overloads, any visitor must handle both the success case and the
            /// failure case.
            /// </summary>
            public interface IOutDeleteItemVisitor
            {
                void Visit(AppsServiceSuccess visitor);
                void Visit(AppsServiceFailure visitor);
            }
            
            public abstract void Visit(IOutDeleteItemVisitor visitor);
            
            /// <summary>
            /// No other class can add a case, which the converter below relies on when it treats
            /// anything else as an error.
            /// </summary>
            private OutDeleteItem() {}
            
            public sealed class AppsServiceSuccess : OutDeleteItem
            {
                public AppsServiceSuccess(global::Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicSuccess Value {get; private set;}
                
                /// <summary>
                /// The parameter type is IOutDeleteItemVisitor, so passing a visitor built for
                /// another response type does not compile.
                /// </summary>
                public override void Visit(IOutDeleteItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) { return m.Value; }
                public static explicit operator AppsServiceSuccess(global::Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AppsServiceSuccess(m); }
            }
            
            
            
            public sealed class AppsServiceFailure : OutDeleteItem
            {
                public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value {get; private set;}
                
                public override void Visit(IOutDeleteItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
                public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }
            }
            
            
            
        } // OutDeleteItem
        
        
        
        /// <summary>
        /// The JSON shape is identical to that of OutUpdateItem, so JSON alone cannot tell a delete
        /// response from an update response. The caller must know which request it sent.
        /// </summary>
        public class OutDeleteItem_JsonNetConverter : JsonNetConverter<OutDeleteItem>
        {
            public OutDeleteItem_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutDeleteItem al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                if (al is OutDeleteItem.AppsServiceSuccess)
                {
                    writer.WritePropertyName("AppsServiceSuccess");
                    
                    var v = (al as OutDeleteItem.AppsServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else
                if (al is OutDeleteItem.AppsServiceFailure)
                {
                    writer.WritePropertyName("AppsServiceFailure");
                    
                    var v = (al as OutDeleteItem.AppsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else throw new System.Exception("Unknown OutDeleteItem type: " + al);
                
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// Ignores existingValue and always returns a fresh case object, or throws.
            /// </summary>
            public override OutDeleteItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutDeleteItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                // Example: {} has no properties, so First throws InvalidOperationException before
                // the switch is reached.
                var firstNode = jo.Properties().First();
            
                switch (firstNode.Name)
                {
                    case "AppsServiceSuccess":
                        var Value_AppsServiceSuccess = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicSuccess>(firstNode.Value.CreateReader());
                        return new OutDeleteItem.AppsServiceSuccess(Value_AppsServiceSuccess);
                    case "AppsServiceFailure":
                        var Value_AppsServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(firstNode.Value.CreateReader());
                        return new OutDeleteItem.AppsServiceFailure(Value_AppsServiceFailure);
                    default:   
                        // The default branch also catches a correct tag that is not in first
                        // place.
                        throw new System.Exception("Unknown OutDeleteItem type: " + firstNode.Name);
                }
            }
        }
        
        /// Marshallable class 'AppsInventoryService.InGetItems'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.InGetItems {
        ///     app: AppID;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(InGetItems_JsonNetConverter))]
        public  class InGetItems // TSingle 
        {
            public InGetItems() { }
            
            /// <summary>
            /// Listing takes only the AppID. There are no paging or filter fields in the request.
            /// </summary>
            public InGetItems(AppID app)
            {
                this.App = app;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsInventoryService";
            public static readonly string RTTI_CLASSNAME = "InGetItems";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsInventoryService.InGetItems";
            
            /* marshallable interface */
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            
            
            /* fields */
            
            public  AppID App {get; set;}
            
        } // class InGetItems
        
        
        
        /// <summary>
        /// Writes {"app": string}, using the same key and string encoding as the app field of
        /// InCreateItem.
        /// </summary>
        public class InGetItems_JsonNetConverter : JsonNetConverter<InGetItems>
        {
            public InGetItems_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InGetItems v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                
                {
                    writer.WritePropertyName("app");
                    writer.WriteValue(v.App.ToString());
                }
                
                
                writer.WriteEndObject();
            }
            
            public override InGetItems ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InGetItems existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                
                // Parses app with AppID.From. Any other key is ignored, and a missing app key
                // fails the read.
                return new InGetItems(AppID.From(jo["app"].Value<string>()));
            }
        }
        
        
        /// Marshallable class 'AppsInventoryService.OutGetItems'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.OutGetItems {
        ///     response: ItemsResponse;
        ///     
        ///     failure: AppsService.Failure;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(OutGetItems_JsonNetConverter))]
        public abstract class OutGetItems
        {
            
            /// <summary>
            /// Unlike the other responses, the success case here carries data, an ItemsResponse,
            /// instead of a BasicSuccess.
            /// </summary>
            public interface IOutGetItemsVisitor
            {
                void Visit(ItemsResponse visitor);
                void Visit(AppsServiceFailure visitor);
            }
            
            public abstract void Visit(IOutGetItemsVisitor visitor);
            
            /// <summary>
            /// The private constructor limits OutGetItems to the nested ItemsResponse and
            /// AppsServiceFailure cases.
            /// </summary>
            private OutGetItems() {}
            
            /// <summary>
            /// This nested case has the same name as Net.Sylerex.Octopus.Apps.ItemsResponse. Inside
            /// OutGetItems the plain name means this nested class, so the payload type must stay
            /// fully qualified with global::, or the constructor would take its own wrapper type.
            /// </summary>
            public sealed class ItemsResponse : OutGetItems
            {
                public ItemsResponse(global::Net.Sylerex.Octopus.Apps.ItemsResponse value) { Value = value; }
                public global::Net.Sylerex.Octopus.Apps.ItemsResponse Value {get; private set;}
                
                /// <summary>
                /// Here this has the type OutGetItems.ItemsResponse, which selects the first
                /// overload of the interface.
                /// </summary>
                public override void Visit(IOutGetItemsVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Apps.ItemsResponse(ItemsResponse m) { return m.Value; }
                public static explicit operator ItemsResponse(global::Net.Sylerex.Octopus.Apps.ItemsResponse m) { return new ItemsResponse(m); }
            }
            
            
            
            /// <summary>
            /// Same failure payload as the other responses, so one failure handler can serve every
            /// operation.
            /// </summary>
            public sealed class AppsServiceFailure : OutGetItems
            {
                public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value {get; private set;}
                
                public override void Visit(IOutGetItemsVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
                public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }
            }
            
            
            
        } // OutGetItems
        
        
        
        /// <summary>
        /// Tags the cases as ItemsResponse and AppsServiceFailure. Only the success tag differs
        /// from those of the other response converters.
        /// </summary>
        public class OutGetItems_JsonNetConverter : JsonNetConverter<OutGetItems>
        {
            public OutGetItems_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutGetItems al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                // is matches the nested wrapper type here, not the top-level ItemsResponse type
                // that the wrapper holds.
                if (al is OutGetItems.ItemsResponse)
                {
                    writer.WritePropertyName("ItemsResponse");
                    
                    var v = (al as OutGetItems.ItemsResponse).Value;
                    serializer.Serialize(writer, v);
                }
                else
                if (al is OutGetItems.AppsServiceFailure)
                {
                    writer.WritePropertyName("AppsServiceFailure");
                    
                    var v = (al as OutGetItems.AppsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else throw new System.Exception("Unknown OutGetItems type: " + al);
                
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// The read follows the same first-property rule as the other responses. The success
            /// payload is parsed as the top-level ItemsResponse and then wrapped.
            /// </summary>
            public override OutGetItems ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutGetItems existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                var firstNode = jo.Properties().First();
            
                switch (firstNode.Name)
                {
                    // Case-sensitive tag. It must match the name written by WriteJson above.
                    case "ItemsResponse":
                        var Value_ItemsResponse = serializer.Deserialize<global::Net.Sylerex.Octopus.Apps.ItemsResponse>(firstNode.Value.CreateReader());
                        return new OutGetItems.ItemsResponse(Value_ItemsResponse);
                    case "AppsServiceFailure":
                        var Value_AppsServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(firstNode.Value.CreateReader());
                        return new OutGetItems.AppsServiceFailure(Value_AppsServiceFailure);
                    default:   
                        // Reached for any first key other than the two tags, including a key that
                        // belongs to another response type, such as "AppsServiceSuccess".
                        throw new System.Exception("Unknown OutGetItems type: " + firstNode.Name);
                }
            }
        }
        
        /// Marshallable class 'AppsInventoryService.InRegisterItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.InRegisterItem {
        ///     id: ItemID {
        ///         value: String;
        ///         
        ///     };
        ///     env: Environment;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(InRegisterItem_JsonNetConverter))]
        public  class InRegisterItem // TSingle 
        {
            public InRegisterItem() { }
            
            /// <summary>
            /// Registration names an item and an Environment. InUnregisterItem carries the same
            /// pair.
            /// </summary>
            public InRegisterItem(Net.Sylerex.Services.Bookkeeper.ItemID id, Net.Sylerex.Octopus.Common.Environment env)
            {
                this.Id = id;
                this.Env = env;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsInventoryService";
            public static readonly string RTTI_CLASSNAME = "InRegisterItem";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsInventoryService.InRegisterItem";
            
            /* marshallable interface */
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            
            
            /* fields */
            
            public  Net.Sylerex.Services.Bookkeeper.ItemID Id {get; set;}
            /// <summary>
            /// Env comes from the common package, and the converter below writes it as a string,
            /// not as a nested object.
            /// </summary>
            public  Net.Sylerex.Octopus.Common.Environment Env {get; set;}
            
        } // class InRegisterItem
        
        
        
        /// <summary>
        /// Writes {"id": string, "env": string}. Both values are text, so this message has no
        /// nested objects.
        /// </summary>
        public class InRegisterItem_JsonNetConverter : JsonNetConverter<InRegisterItem>
        {
            public InRegisterItem_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InRegisterItem v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                
                {
                    writer.WritePropertyName("id");
                    writer.WriteValue(v.Id.ToString());
                }
                
                
                {
                    writer.WritePropertyName("env");
                    // env is written with Env.ToString() and read with EnvironmentHelpers.From.
                    // The two must agree on every Environment value, or a register request will
                    // not survive a round trip.
                    writer.WriteValue(v.Env.ToString());
                }
                
                
                writer.WriteEndObject();
            }
            
            /// <summary>
            /// All constructor arguments are evaluated before the constructor runs. If either key
            /// is missing, the read fails and no partial request is created.
            /// </summary>
            public override InRegisterItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InRegisterItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                
                
                // Example: {"id": "i1", "env": "e1"} gives Id = ItemID.From("i1") and Env =
                // EnvironmentHelpers.From("e1").
                return new InRegisterItem(Net.Sylerex.Services.Bookkeeper.ItemID.From(jo["id"].Value<string>()), global::Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(jo["env"].Value<string>()));
            }
        }
        
        
        /// Marshallable class 'AppsInventoryService.OutRegisterItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.OutRegisterItem {
        ///     success: AppsService.Success;
        ///     
        ///     failure: AppsService.Failure;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(OutRegisterItem_JsonNetConverter))]
        public abstract class OutRegisterItem
        {
            
            /// <summary>
            /// Register outcomes use the same success and failure payloads as update and delete,
            /// dispatched through this separate interface.
            /// </summary>
            public interface IOutRegisterItemVisitor
            {
                void Visit(AppsServiceSuccess visitor);
                void Visit(AppsServiceFailure visitor);
            }
            
            public abstract void Visit(IOutRegisterItemVisitor visitor);
            
            /// <summary>
            /// The private constructor limits OutRegisterItem to the two sealed cases declared
            /// below.
            /// </summary>
            private OutRegisterItem() {}
            
            public sealed class AppsServiceSuccess : OutRegisterItem
            {
                public AppsServiceSuccess(global::Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicSuccess Value {get; private set;}
                
                public override void Visit(IOutRegisterItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) { return m.Value; }
                public static explicit operator AppsServiceSuccess(global::Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AppsServiceSuccess(m); }
            }
            
            
            
            public sealed class AppsServiceFailure : OutRegisterItem
            {
                public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value {get; private set;}
                
                public override void Visit(IOutRegisterItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
                public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }
            }
            
            
            
        } // OutRegisterItem
        
        
        
        /// <summary>
        /// Uses the same tag strings as the update and delete converters, so a register response is
        /// recognisable only from the request that produced it.
        /// </summary>
        public class OutRegisterItem_JsonNetConverter : JsonNetConverter<OutRegisterItem>
        {
            public OutRegisterItem_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutRegisterItem al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                if (al is OutRegisterItem.AppsServiceSuccess)
                {
                    writer.WritePropertyName("AppsServiceSuccess");
                    
                    var v = (al as OutRegisterItem.AppsServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else
                if (al is OutRegisterItem.AppsServiceFailure)
                {
                    writer.WritePropertyName("AppsServiceFailure");
                    
                    var v = (al as OutRegisterItem.AppsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else throw new System.Exception("Unknown OutRegisterItem type: " + al);
                
                // Written only after one of the two branches has serialized its payload.
                writer.WriteEndObject();
            }
            
            public override OutRegisterItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutRegisterItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                // Tag lookup uses the first property only, as in the other response readers.
                var firstNode = jo.Properties().First();
            
                switch (firstNode.Name)
                {
                    case "AppsServiceSuccess":
                        var Value_AppsServiceSuccess = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicSuccess>(firstNode.Value.CreateReader());
                        return new OutRegisterItem.AppsServiceSuccess(Value_AppsServiceSuccess);
                    case "AppsServiceFailure":
                        var Value_AppsServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(firstNode.Value.CreateReader());
                        return new OutRegisterItem.AppsServiceFailure(Value_AppsServiceFailure);
                    default:   
                        // The message names OutRegisterItem, so a log shows which response type
                        // failed to parse.
                        throw new System.Exception("Unknown OutRegisterItem type: " + firstNode.Name);
                }
            }
        }
        
        /// Marshallable class 'AppsInventoryService.InUnregisterItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.InUnregisterItem {
        ///     id: ItemID {
        ///         value: String;
        ///         
        ///     };
        ///     env: Environment;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(InUnregisterItem_JsonNetConverter))]
        public  class InUnregisterItem // TSingle 
        {
            public InUnregisterItem() { }
            
            /// <summary>
            /// Mirrors InRegisterItem field for field, and the JSON carries no type tag, so the two
            /// requests look the same on the wire.
            /// </summary>
            public InUnregisterItem(Net.Sylerex.Services.Bookkeeper.ItemID id, Net.Sylerex.Octopus.Common.Environment env)
            {
                this.Id = id;
                this.Env = env;
            }
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps.AppsInventoryService";
            public static readonly string RTTI_CLASSNAME = "InUnregisterItem";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppsInventoryService.InUnregisterItem";
            
            /* marshallable interface */
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            
            
            
            /* fields */
            
            public  Net.Sylerex.Services.Bookkeeper.ItemID Id {get; set;}
            public  Net.Sylerex.Octopus.Common.Environment Env {get; set;}
            
        } // class InUnregisterItem
        
        
        
        /// <summary>
        /// The encoding matches InRegisterItem_JsonNetConverter exactly. Keeping the two in step
        /// keeps register and unregister symmetric.
        /// </summary>
        public class InUnregisterItem_JsonNetConverter : JsonNetConverter<InUnregisterItem>
        {
            public InUnregisterItem_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, InUnregisterItem v, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                
                {
                    writer.WritePropertyName("id");
                    writer.WriteValue(v.Id.ToString());
                }
                
                
                {
                    writer.WritePropertyName("env");
                    // Uses the same string form as the register request, so an Environment value
                    // read from one can be sent in the other.
                    writer.WriteValue(v.Env.ToString());
                }
                
                
                writer.WriteEndObject();
            }
            
            public override InUnregisterItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, InUnregisterItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                
                
                // A JSON null under id or env is read by Value<string> as a null string, which is
                // then passed to ItemID.From or EnvironmentHelpers.From.
                return new InUnregisterItem(Net.Sylerex.Services.Bookkeeper.ItemID.From(jo["id"].Value<string>()), global::Net.Sylerex.Octopus.Common.EnvironmentHelpers.From(jo["env"].Value<string>()));
            }
        }
        
        
        /// Marshallable class 'AppsInventoryService.OutUnregisterItem'
        /// 
        /// Originial marshallable structure 'AppsInventoryService.OutUnregisterItem {
        ///     success: AppsService.Success;
        ///     
        ///     failure: AppsService.Failure;
        ///     
        /// }'
        [Newtonsoft.Json.JsonConverter(typeof(OutUnregisterItem_JsonNetConverter))]
        public abstract class OutUnregisterItem
        {
            
            /// <summary>
            /// Handles unregister outcomes. The overloads take the two nested cases of
            /// OutUnregisterItem, not those of OutRegisterItem.
            /// </summary>
            public interface IOutUnregisterItemVisitor
            {
                void Visit(AppsServiceSuccess visitor);
                void Visit(AppsServiceFailure visitor);
            }
            
            public abstract void Visit(IOutUnregisterItemVisitor visitor);
            
            /// <summary>
            /// The private constructor keeps the union closed, so the converter below handles every
            /// case that can exist.
            /// </summary>
            private OutUnregisterItem() {}
            
            public sealed class AppsServiceSuccess : OutUnregisterItem
            {
                public AppsServiceSuccess(global::Net.Sylerex.Octopus.Common.BasicSuccess value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicSuccess Value {get; private set;}
                
                public override void Visit(IOutUnregisterItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicSuccess(AppsServiceSuccess m) { return m.Value; }
                public static explicit operator AppsServiceSuccess(global::Net.Sylerex.Octopus.Common.BasicSuccess m) { return new AppsServiceSuccess(m); }
            }
            
            
            
            public sealed class AppsServiceFailure : OutUnregisterItem
            {
                public AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value {get; private set;}
                
                public override void Visit(IOutUnregisterItemVisitor visitor) { visitor.Visit(this); }
                public static explicit operator global::Net.Sylerex.Octopus.Common.BasicFailure(AppsServiceFailure m) { return m.Value; }
                public static explicit operator AppsServiceFailure(global::Net.Sylerex.Octopus.Common.BasicFailure m) { return new AppsServiceFailure(m); }
            }
            
            
            
        } // OutUnregisterItem
        
        
        
        /// <summary>
        /// This converter writes and reads the same two tags as the update, delete and register
        /// response converters.
        /// </summary>
        public class OutUnregisterItem_JsonNetConverter : JsonNetConverter<OutUnregisterItem>
        {
            public OutUnregisterItem_JsonNetConverter() {}
            
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, OutUnregisterItem al, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteStartObject();
                
                // A null value fails both checks, so it reaches the throw below rather than being
                // written as JSON null.
                if (al is OutUnregisterItem.AppsServiceSuccess)
                {
                    writer.WritePropertyName("AppsServiceSuccess");
                    
                    var v = (al as OutUnregisterItem.AppsServiceSuccess).Value;
                    serializer.Serialize(writer, v);
                }
                else
                if (al is OutUnregisterItem.AppsServiceFailure)
                {
                    writer.WritePropertyName("AppsServiceFailure");
                    
                    var v = (al as OutUnregisterItem.AppsServiceFailure).Value;
                    serializer.Serialize(writer, v);
                }
                else throw new System.Exception("Unknown OutUnregisterItem type: " + al);
                
                writer.WriteEndObject();
            }
            
            public override OutUnregisterItem ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, OutUnregisterItem existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var jo = JObject.Load(reader);
                // An empty object throws here. Otherwise the first key decides the case, and the
                // remaining keys are not examined.
                var firstNode = jo.Properties().First();
            
                switch (firstNode.Name)
                {
                    case "AppsServiceSuccess":
                        var Value_AppsServiceSuccess = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicSuccess>(firstNode.Value.CreateReader());
                        return new OutUnregisterItem.AppsServiceSuccess(Value_AppsServiceSuccess);
                    case "AppsServiceFailure":
                        var Value_AppsServiceFailure = serializer.Deserialize<global::Net.Sylerex.Octopus.Common.BasicFailure>(firstNode.Value.CreateReader());
                        return new OutUnregisterItem.AppsServiceFailure(Value_AppsServiceFailure);
                    default:   
                        // Any unmatched tag ends the read with an exception, so no default case is
                        // ever returned.
                        throw new System.Exception("Unknown OutUnregisterItem type: " + firstNode.Name);
                }
            }
        }
        
        
        /// End of file in package: net.sylerex.octopus.apps.AppsInventoryService
    } // class def
    
} // namespace
