/*
 * Defines the request and reply messages of an inventory service, plus the Json.NET converters
 * that turn them to and from JSON. Each operation has a mutable In class. Its converter writes a
 * flat object with lowercase field names. Each operation also has an abstract Out class whose
 * nested sealed cases form a closed union, written as a one-property object keyed by the case
 * name. The JsonConverter attribute on each message binds it to its converter, so nested
 * serializer calls also reach the right one. Callers consume Out values through a visitor
 * interface that has one Visit overload per case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
/// <summary>
/// This static container holds no state or members of its own. Every message, case and converter is
/// nested in it, which is why each RTTI name below is PrivateInventoryService's package path
/// followed by the message name.
/// </summary>
public static class PrivateInventoryService
{
    /// <summary>
    /// The attribute ties this message to InRegisterItem_JsonNetConverter. Json.NET therefore calls
    /// that converter, instead of reflecting over the three properties, whenever an InRegisterItem
    /// is serialized or deserialized.
    /// </summary>
    [JsonConverter(typeof(InRegisterItem_JsonNetConverter))]
    public class InRegisterItem
    {
        /// <summary>
        /// The parameterless constructor leaves every property at its default, so a caller must set
        /// afterwards any field that should appear in the JSON. Of the three fields, only Id has a
        /// null path in the converter.
        /// </summary>
        public InRegisterItem() {}
        /// <summary>
        /// Stores the three values as given, with no checks. Passing null for id is how to build a
        /// request without an identifier, since the converter then omits the id key entirely.
        /// </summary>
        public InRegisterItem (Net.Sylerex.Services.Shared.AppId app, Net.Sylerex.Services.Bookkeeper.RegisterItemRequest item, Net.Sylerex.Services.Bookkeeper.ItemID id)
        {
            this.App = app;
            this.Item = item;
            this.Id = id;
        }
        /// <summary>
        /// These accessors return the static RTTI strings below, so every instance of this class
        /// reports the same three names.
        /// </summary>
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// RTTI_FULLCLASSNAME equals RTTI_PACKAGE, then a dot, then RTTI_CLASSNAME: the package
        /// string plus "." plus "InRegisterItem" gives exactly the full name. Keep the three in
        /// step if either part changes.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateInventoryService";
        public static readonly string RTTI_CLASSNAME = "InRegisterItem";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateInventoryService.InRegisterItem";

        /// <summary>
        /// In JSON, App and Id travel as plain strings built with ToString. Item is handed to the
        /// serializer and keeps whatever shape its own contract or converter gives it.
        /// </summary>
        public Net.Sylerex.Services.Shared.AppId App { get; set; }
        public Net.Sylerex.Services.Bookkeeper.RegisterItemRequest Item { get; set; }
        public Net.Sylerex.Services.Bookkeeper.ItemID Id { get; set; }
    }

    /// <summary>
    /// Produces and consumes objects of the form {"app": string, "item": object, "id": string},
    /// where the id key appears only when Id is set.
    /// </summary>
    public class InRegisterItem_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.InRegisterItem>
    {
        public InRegisterItem_JsonNetConverter() {}

        /// <summary>
        /// Writes the fields in the fixed order app, item, id. ReadJson looks them up by name, so
        /// this order shapes only the text produced and never affects reading.
        /// </summary>
        public override void WriteJson(JsonWriter writer, PrivateInventoryService.InRegisterItem v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Field app (AppId)
            writer.WritePropertyName("app");
            // App goes out as its ToString text. AppId.From must be able to parse that text in
            // ReadJson for a round trip to give back an equal value.
            writer.WriteValue(v.App.ToString());

            // Field item (RegisterItemRequest)
            writer.WritePropertyName("item");
            // Item is delegated to the same serializer, so the serializer's settings and any
            // converter registered for RegisterItemRequest apply to this nested object.
            serializer.Serialize(writer, v.Item);

            // Optional field id (ItemID)
            if (v.Id != null)
            {
                // Reached only when Id is not null. A null Id leaves no id key at all rather than
                // writing "id": null, and ReadJson treats both forms the same way.
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Loads the whole object into a JObject first, so fields can be read by name in any order.
        /// A token that is not a JSON object makes JObject.Load throw a JsonReaderException before
        /// any field is read.
        /// </summary>
        public override PrivateInventoryService.InRegisterItem ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.InRegisterItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // The item key is required. If it is missing, the indexer returns null and
            // CreateReader throws a NullReferenceException. The sub-reader lets the serializer,
            // and any converter for RegisterItemRequest, parse just that nested token.
            var readItem = serializer.Deserialize<RegisterItemRequest>(jsonObject["item"].CreateReader());

            ItemID readId = null;
            // A missing id key and an explicit "id": null both yield a null Id, so
            // {"app":"a","item":{}} and {"app":"a","item":{},"id":null} read the same. Any other
            // token is taken as a string and passed to ItemID.From.
            if (jsonObject["id"] != null && jsonObject["id"].Type != JTokenType.Null)
            {
                readId = Net.Sylerex.Services.Bookkeeper.ItemID.From(jsonObject["id"].Value<string>());
            }

            // Arguments are evaluated after readItem and readId, so app is parsed last and a bad
            // item or id is reported first. existingValue and hasExistingValue are ignored; a new
            // instance is always returned.
            return new InRegisterItem(
                Net.Sylerex.Services.Shared.AppId.From(jsonObject["app"].Value<string>()),
                readItem,
                readId
            );
        }
    }

    /// <summary>
    /// The reply of the register operation is either the new ItemID or a CommonFailure. The private
    /// constructor means only the nested classes can derive from this type, so these two cases are
    /// the complete set.
    /// </summary>
    [JsonConverter(typeof(OutRegisterItem_JsonNetConverter))]
    public abstract class OutRegisterItem
    {
        private OutRegisterItem() {}
        /// <summary>
        /// Each case overrides Visit to call the visitor overload for its own type, which lets
        /// callers branch on the case without type tests or casts.
        /// </summary>
        public abstract void Visit(IOutRegisterItemVisitor visitor);
        
        /// <summary>
        /// The success case carries the identifier. Inside OutRegisterItem, its name hides the
        /// bookkeeper ItemID type, which is why the members below spell out the full namespace for
        /// the wrapped type.
        /// </summary>
        public sealed class ItemID : OutRegisterItem
        {
            public ItemID (Net.Sylerex.Services.Bookkeeper.ItemID value)
            {
                this.Value = value;
            }

            /// <summary>
            /// The initializer sets the default first and the constructor then overwrites it. The
            /// private setter keeps the wrapped value fixed once the case is built.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.ItemID Value { get; private set; } = default(Net.Sylerex.Services.Bookkeeper.ItemID);

            public override void Visit(IOutRegisterItemVisitor visitor)
            {
                // Because this has the static type OutRegisterItem.ItemID here, overload
                // resolution picks the matching Visit overload. That is the double dispatch the
                // visitor pattern relies on.
                visitor.Visit(this);
            }

            /// <summary>
            /// These explicit conversions wrap and unwrap the value. Casting an ItemID to this case
            /// creates a new wrapper each time, and casting back returns the stored Value.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Bookkeeper.ItemID (ItemID m) { return m.Value; }
            public static explicit operator ItemID (Net.Sylerex.Services.Bookkeeper.ItemID m) { return new ItemID(m); }
        }

        /// <summary>
        /// This failure case wraps the shared CommonFailure. The same case appears in every Out
        /// union declared in this class.
        /// </summary>
        public sealed class CommonFailure : OutRegisterItem
        {
            public CommonFailure (Net.Sylerex.Services.Shared.CommonFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonFailure);

            public override void Visit(IOutRegisterItemVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
        }

        /// <summary>
        /// Implementers must handle both cases. Adding a case to OutRegisterItem means adding an
        /// overload here, which every implementer must then supply before the code compiles.
        /// </summary>
        public interface IOutRegisterItemVisitor
        {
            void Visit(PrivateInventoryService.OutRegisterItem.ItemID visitor);
            void Visit(PrivateInventoryService.OutRegisterItem.CommonFailure visitor);
        }
    }
    /// <summary>
    /// Writes an OutRegisterItem as a one-property object whose key names the case. For example, a
    /// success becomes {"ItemID": &lt;ItemID as the serializer writes it&gt;} and a failure becomes
    /// {"CommonFailure": {...}}.
    /// </summary>
    public class OutRegisterItem_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.OutRegisterItem>
    {
        public OutRegisterItem_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.OutRegisterItem al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Checks each known case in turn. Since the cases are distinct sealed types, at most
            // one test can match, so the order of the branches never changes the output.
            if (al is PrivateInventoryService.OutRegisterItem.ItemID)
            {
                writer.WritePropertyName("ItemID");
                Net.Sylerex.Services.Bookkeeper.ItemID ItemIDVal = (al as PrivateInventoryService.OutRegisterItem.ItemID).Value;
                // Here the ItemID goes through serializer.Serialize, not through ToString as in
                // InRegisterItem, so its JSON form in a reply depends on how the serializer
                // handles ItemID.
                serializer.Serialize(writer, ItemIDVal);
            }
            else if (al is PrivateInventoryService.OutRegisterItem.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                Net.Sylerex.Services.Shared.CommonFailure CommonFailureVal = (al as PrivateInventoryService.OutRegisterItem.CommonFailure).Value;
                serializer.Serialize(writer, CommonFailureVal);
            }
            else
            {
                // Thrown for a value that matches none of the case checks. The message is the
                // prefix concatenated with the value, so for null it is the prefix alone.
                throw new Exception("Unknown OutRegisterItem type: " + al);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Dispatches on the name of the object's first property only. The key strings in this
        /// switch must match the ones WriteJson emits exactly, including capitalization.
        /// </summary>
        public override PrivateInventoryService.OutRegisterItem ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.OutRegisterItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // First() throws InvalidOperationException on an empty object {}. When several
            // properties are present, only the first counts, so
            // {"CommonFailure":{...},"ItemID":...} reads as a failure and the rest is ignored.
            var firstProperty = jsonObject.Properties().First();
            switch (firstProperty.Name)
            {
                case "ItemID":
                    // Only the property's value is handed to the serializer through a sub-reader,
                    // so the case key is stripped before the ItemID itself is parsed.
                    var readItemIDVal = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemID>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutRegisterItem.ItemID(readItemIDVal);
                case "CommonFailure":
                    var readCommonFailureVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutRegisterItem.CommonFailure(readCommonFailureVal);
                default:
                    // Any other first key ends here with an exception naming that key, including a
                    // known case name written with different capitalization.
                    throw new Exception("Unknown OutRegisterItem type: " + firstProperty.Name);
            }
        }
    }

    /// <summary>
    /// The request to update an item has a single field, the full Item, which the serializer writes
    /// as a nested object.
    /// </summary>
    [JsonConverter(typeof(InUpdateItem_JsonNetConverter))]
    public class InUpdateItem
    {
        /// <summary>
        /// Leaves Item null. WriteJson then passes that null straight to the serializer for the
        /// item field.
        /// </summary>
        public InUpdateItem() {}
        public InUpdateItem (Net.Sylerex.Services.Bookkeeper.Item item)
        {
            this.Item = item;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateInventoryService";
        public static readonly string RTTI_CLASSNAME = "InUpdateItem";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateInventoryService.InUpdateItem";

        public Net.Sylerex.Services.Bookkeeper.Item Item { get; set; }
    }

    public class InUpdateItem_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.InUpdateItem>
    {
        public InUpdateItem_JsonNetConverter() {}

        /// <summary>
        /// Writes a single-field object {"item": ...} with no null check on Item.
        /// </summary>
        public override void WriteJson(JsonWriter writer, PrivateInventoryService.InUpdateItem v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Field item (Item)
            writer.WritePropertyName("item");
            // Item is written through the serializer, so its shape comes from the Item type's own
            // contract or converter, not from this converter.
            serializer.Serialize(writer, v.Item);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Builds a new InUpdateItem from the item key alone. Any other keys in the object are
        /// ignored.
        /// </summary>
        public override PrivateInventoryService.InUpdateItem ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.InUpdateItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // As in InRegisterItem, the item key is required. A missing key leaves a null token,
            // and CreateReader then throws a NullReferenceException.
            var readItem = serializer.Deserialize<Item>(jsonObject["item"].CreateReader());

            return new InUpdateItem(
                readItem
            );
        }
    }

    /// <summary>
    /// The reply of the update operation is CommonSuccess or CommonFailure, closed to these two by
    /// the private constructor. The success case carries a CommonSuccess value rather than the
    /// updated item.
    /// </summary>
    [JsonConverter(typeof(OutUpdateItem_JsonNetConverter))]
    public abstract class OutUpdateItem
    {
        private OutUpdateItem() {}
        public abstract void Visit(IOutUpdateItemVisitor visitor);
        
        public sealed class CommonSuccess : OutUpdateItem
        {
            public CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess value)
            {
                this.Value = value;
            }

            /// <summary>
            /// The value is fixed once the case is built. The explicit casts below convert between
            /// this case and the shared CommonSuccess, creating a new wrapper on each inbound cast.
            /// </summary>
            public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonSuccess);

            public override void Visit(IOutUpdateItemVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess (CommonSuccess m) { return m.Value; }
            public static explicit operator CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
        }

        public sealed class CommonFailure : OutUpdateItem
        {
            public CommonFailure (Net.Sylerex.Services.Shared.CommonFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonFailure);

            public override void Visit(IOutUpdateItemVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
        }

        /// <summary>
        /// Has one overload per case, so code acting on update results implements both the success
        /// and the failure path.
        /// </summary>
        public interface IOutUpdateItemVisitor
        {
            void Visit(PrivateInventoryService.OutUpdateItem.CommonSuccess visitor);
            void Visit(PrivateInventoryService.OutUpdateItem.CommonFailure visitor);
        }
    }
    /// <summary>
    /// Uses the same tagged layout as the register reply, with the keys CommonSuccess and
    /// CommonFailure, for example {"CommonSuccess": {...}}.
    /// </summary>
    public class OutUpdateItem_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.OutUpdateItem>
    {
        public OutUpdateItem_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.OutUpdateItem al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is PrivateInventoryService.OutUpdateItem.CommonSuccess)
            {
                writer.WritePropertyName("CommonSuccess");
                Net.Sylerex.Services.Shared.CommonSuccess CommonSuccessVal = (al as PrivateInventoryService.OutUpdateItem.CommonSuccess).Value;
                serializer.Serialize(writer, CommonSuccessVal);
            }
            else if (al is PrivateInventoryService.OutUpdateItem.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                Net.Sylerex.Services.Shared.CommonFailure CommonFailureVal = (al as PrivateInventoryService.OutUpdateItem.CommonFailure).Value;
                serializer.Serialize(writer, CommonFailureVal);
            }
            else
            {
                throw new Exception("Unknown OutUpdateItem type: " + al);
            }
            writer.WriteEndObject();
        }

        public override PrivateInventoryService.OutUpdateItem ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.OutUpdateItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            var firstProperty = jsonObject.Properties().First();
            // A key spelled differently from the writer's, such as commonSuccess, falls through to
            // the default branch and throws.
            switch (firstProperty.Name)
            {
                case "CommonSuccess":
                    var readCommonSuccessVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutUpdateItem.CommonSuccess(readCommonSuccessVal);
                case "CommonFailure":
                    var readCommonFailureVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutUpdateItem.CommonFailure(readCommonFailureVal);
                default:
                    throw new Exception("Unknown OutUpdateItem type: " + firstProperty.Name);
            }
        }
    }

    /// <summary>
    /// The request to unregister an item carries the identifier only. Unlike in InRegisterItem, id
    /// here is required and is always written.
    /// </summary>
    [JsonConverter(typeof(InUnregisterItem_JsonNetConverter))]
    public class InUnregisterItem
    {
        public InUnregisterItem() {}
        /// <summary>
        /// Stores id as given. ItemID is a reference type, so a null id reaches v.Id.ToString() in
        /// WriteJson and throws a NullReferenceException there.
        /// </summary>
        public InUnregisterItem (Net.Sylerex.Services.Bookkeeper.ItemID id)
        {
            this.Id = id;
        }
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateInventoryService";
        public static readonly string RTTI_CLASSNAME = "InUnregisterItem";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateInventoryService.InUnregisterItem";

        public Net.Sylerex.Services.Bookkeeper.ItemID Id { get; set; }
    }

    public class InUnregisterItem_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.InUnregisterItem>
    {
        public InUnregisterItem_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.InUnregisterItem v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Field id (ItemID)
            writer.WritePropertyName("id");
            // There is no null check here, unlike the optional id of InRegisterItem. The string
            // written must be one that ItemID.From accepts on the way back in.
            writer.WriteValue(v.Id.ToString());

            writer.WriteEndObject();
        }

        /// <summary>
        /// Only the id key is read; other keys in the input are ignored.
        /// </summary>
        public override PrivateInventoryService.InUnregisterItem ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.InUnregisterItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // The id key is required. Its string value is passed straight to ItemID.From, which
            // alone decides whether the text is acceptable.
            return new InUnregisterItem(
                Net.Sylerex.Services.Bookkeeper.ItemID.From(jsonObject["id"].Value<string>())
            );
        }
    }

    /// <summary>
    /// The reply of the unregister operation holds the same pair of cases as OutUpdateItem but is a
    /// separate type, so a visitor written for one cannot be passed to the other.
    /// </summary>
    [JsonConverter(typeof(OutUnregisterItem_JsonNetConverter))]
    public abstract class OutUnregisterItem
    {
        private OutUnregisterItem() {}
        public abstract void Visit(IOutUnregisterItemVisitor visitor);
        
        public sealed class CommonSuccess : OutUnregisterItem
        {
            public CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonSuccess);

            public override void Visit(IOutUnregisterItemVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess (CommonSuccess m) { return m.Value; }
            public static explicit operator CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
        }

        public sealed class CommonFailure : OutUnregisterItem
        {
            public CommonFailure (Net.Sylerex.Services.Shared.CommonFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonFailure);

            public override void Visit(IOutUnregisterItemVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
        }

        public interface IOutUnregisterItemVisitor
        {
            void Visit(PrivateInventoryService.OutUnregisterItem.CommonSuccess visitor);
            void Visit(PrivateInventoryService.OutUnregisterItem.CommonFailure visitor);
        }
    }
    /// <summary>
    /// Uses the tagged layout with the keys CommonSuccess and CommonFailure. The writer's branches
    /// and the switch in ReadJson must list the same names.
    /// </summary>
    public class OutUnregisterItem_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.OutUnregisterItem>
    {
        public OutUnregisterItem_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.OutUnregisterItem al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is PrivateInventoryService.OutUnregisterItem.CommonSuccess)
            {
                writer.WritePropertyName("CommonSuccess");
                Net.Sylerex.Services.Shared.CommonSuccess CommonSuccessVal = (al as PrivateInventoryService.OutUnregisterItem.CommonSuccess).Value;
                serializer.Serialize(writer, CommonSuccessVal);
            }
            else if (al is PrivateInventoryService.OutUnregisterItem.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                Net.Sylerex.Services.Shared.CommonFailure CommonFailureVal = (al as PrivateInventoryService.OutUnregisterItem.CommonFailure).Value;
                serializer.Serialize(writer, CommonFailureVal);
            }
            else
            {
                throw new Exception("Unknown OutUnregisterItem type: " + al);
            }
            writer.WriteEndObject();
        }

        public override PrivateInventoryService.OutUnregisterItem ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.OutUnregisterItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // An empty reply object {} makes First throw InvalidOperationException before the
            // switch is reached.
            var firstProperty = jsonObject.Properties().First();
            switch (firstProperty.Name)
            {
                case "CommonSuccess":
                    var readCommonSuccessVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutUnregisterItem.CommonSuccess(readCommonSuccessVal);
                case "CommonFailure":
                    var readCommonFailureVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutUnregisterItem.CommonFailure(readCommonFailureVal);
                default:
                    throw new Exception("Unknown OutUnregisterItem type: " + firstProperty.Name);
            }
        }
    }

    /// <summary>
    /// The request for the items registered under an app has a single field, the app identifier,
    /// written as a string.
    /// </summary>
    [JsonConverter(typeof(InGetRegisteredItems_JsonNetConverter))]
    public class InGetRegisteredItems
    {
        public InGetRegisteredItems() {}
        public InGetRegisteredItems (Net.Sylerex.Services.Shared.AppId app)
        {
            this.App = app;
        }
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateInventoryService";
        public static readonly string RTTI_CLASSNAME = "InGetRegisteredItems";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateInventoryService.InGetRegisteredItems";

        public Net.Sylerex.Services.Shared.AppId App { get; set; }
    }

    public class InGetRegisteredItems_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.InGetRegisteredItems>
    {
        public InGetRegisteredItems_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.InGetRegisteredItems v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Field app (AppId)
            writer.WritePropertyName("app");
            // App is written through ToString with no null check, and its text must round-trip
            // through AppId.From in ReadJson.
            writer.WriteValue(v.App.ToString());

            writer.WriteEndObject();
        }

        public override PrivateInventoryService.InGetRegisteredItems ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.InGetRegisteredItems existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            return new InGetRegisteredItems(
                Net.Sylerex.Services.Shared.AppId.From(jsonObject["app"].Value<string>())
            );
        }
    }

    /// <summary>
    /// The reply listing registered items holds the RegisteredItems value on success or a
    /// CommonFailure. The success case has the same name as the type it wraps, so inside this class
    /// RegisteredItems means the case and the wrapped type needs its namespace.
    /// </summary>
    [JsonConverter(typeof(OutGetRegisteredItems_JsonNetConverter))]
    public abstract class OutGetRegisteredItems
    {
        private OutGetRegisteredItems() {}
        public abstract void Visit(IOutGetRegisteredItemsVisitor visitor);
        
        public sealed class RegisteredItems : OutGetRegisteredItems
        {
            public RegisteredItems (Net.Sylerex.Services.Bookkeeper.RegisteredItems value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.RegisteredItems Value { get; private set; } = default(Net.Sylerex.Services.Bookkeeper.RegisteredItems);

            public override void Visit(IOutGetRegisteredItemsVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Bookkeeper.RegisteredItems (RegisteredItems m) { return m.Value; }
            public static explicit operator RegisteredItems (Net.Sylerex.Services.Bookkeeper.RegisteredItems m) { return new RegisteredItems(m); }
        }

        public sealed class CommonFailure : OutGetRegisteredItems
        {
            public CommonFailure (Net.Sylerex.Services.Shared.CommonFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonFailure);

            public override void Visit(IOutGetRegisteredItemsVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
        }

        public interface IOutGetRegisteredItemsVisitor
        {
            void Visit(PrivateInventoryService.OutGetRegisteredItems.RegisteredItems visitor);
            void Visit(PrivateInventoryService.OutGetRegisteredItems.CommonFailure visitor);
        }
    }
    /// <summary>
    /// Writes {"RegisteredItems": &lt;value&gt;} or {"CommonFailure": {...}}, and delegates the
    /// inner value to the serializer in both cases.
    /// </summary>
    public class OutGetRegisteredItems_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.OutGetRegisteredItems>
    {
        public OutGetRegisteredItems_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.OutGetRegisteredItems al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is PrivateInventoryService.OutGetRegisteredItems.RegisteredItems)
            {
                writer.WritePropertyName("RegisteredItems");
                Net.Sylerex.Services.Bookkeeper.RegisteredItems RegisteredItemsVal = (al as PrivateInventoryService.OutGetRegisteredItems.RegisteredItems).Value;
                serializer.Serialize(writer, RegisteredItemsVal);
            }
            else if (al is PrivateInventoryService.OutGetRegisteredItems.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                Net.Sylerex.Services.Shared.CommonFailure CommonFailureVal = (al as PrivateInventoryService.OutGetRegisteredItems.CommonFailure).Value;
                serializer.Serialize(writer, CommonFailureVal);
            }
            else
            {
                throw new Exception("Unknown OutGetRegisteredItems type: " + al);
            }
            writer.WriteEndObject();
        }

        public override PrivateInventoryService.OutGetRegisteredItems ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.OutGetRegisteredItems existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            var firstProperty = jsonObject.Properties().First();
            switch (firstProperty.Name)
            {
                case "RegisteredItems":
                    // The nested value is read by the serializer, so RegisteredItems is parsed by
                    // whatever contract or converter it has. This wrapper only selects the case.
                    var readRegisteredItemsVal = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.RegisteredItems>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutGetRegisteredItems.RegisteredItems(readRegisteredItemsVal);
                case "CommonFailure":
                    var readCommonFailureVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutGetRegisteredItems.CommonFailure(readCommonFailureVal);
                default:
                    throw new Exception("Unknown OutGetRegisteredItems type: " + firstProperty.Name);
            }
        }
    }

    /// <summary>
    /// The request to fetch one user's inventory within one app identifies the user by a Guid and
    /// the app by an AppId, and carries both as strings.
    /// </summary>
    [JsonConverter(typeof(InRetrieve_JsonNetConverter))]
    public class InRetrieve
    {
        public InRetrieve() {}
        /// <summary>
        /// Guid is a value type, so User can never be null and WriteJson needs no null check for
        /// it.
        /// </summary>
        public InRetrieve (Guid user, Net.Sylerex.Services.Shared.AppId app)
        {
            this.User = user;
            this.App = app;
        }
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateInventoryService";
        public static readonly string RTTI_CLASSNAME = "InRetrieve";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateInventoryService.InRetrieve";

        public Guid User { get; set; }
        public Net.Sylerex.Services.Shared.AppId App { get; set; }
    }

    public class InRetrieve_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.InRetrieve>
    {
        public InRetrieve_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.InRetrieve v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Field user (UUID)
            writer.WritePropertyName("user");
            // Guid.ToString() with no format gives 32 hex digits in hyphenated groups of
            // 8-4-4-4-12, which with the 4 hyphens is 36 characters in all. ReadJson's new Guid
            // call accepts that form back.
            writer.WriteValue(v.User.ToString());

            // Field app (AppId)
            writer.WritePropertyName("app");
            writer.WriteValue(v.App.ToString());

            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads user before app, so a malformed user is reported first. Both keys are looked up by
        /// name, so their order in the input text is free.
        /// </summary>
        public override PrivateInventoryService.InRetrieve ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.InRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // new Guid(string) also accepts other standard layouts, such as no hyphens or braces.
            // It throws FormatException for text in none of them, which fails the whole read.
            return new InRetrieve(
                new Guid(jsonObject["user"].Value<string>()),
                Net.Sylerex.Services.Shared.AppId.From(jsonObject["app"].Value<string>())
            );
        }
    }

    /// <summary>
    /// The reply of the retrieve operation is a UserInventory on success or a CommonFailure.
    /// </summary>
    [JsonConverter(typeof(OutRetrieve_JsonNetConverter))]
    public abstract class OutRetrieve
    {
        private OutRetrieve() {}
        public abstract void Visit(IOutRetrieveVisitor visitor);
        
        public sealed class UserInventory : OutRetrieve
        {
            public UserInventory (Net.Sylerex.Services.Bookkeeper.UserInventory value)
            {
                this.Value = value;
            }

            /// <summary>
            /// Holds the retrieved inventory. The private setter means a case, once built, always
            /// reports the value it was created with.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.UserInventory Value { get; private set; } = default(Net.Sylerex.Services.Bookkeeper.UserInventory);

            public override void Visit(IOutRetrieveVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Bookkeeper.UserInventory (UserInventory m) { return m.Value; }
            public static explicit operator UserInventory (Net.Sylerex.Services.Bookkeeper.UserInventory m) { return new UserInventory(m); }
        }

        public sealed class CommonFailure : OutRetrieve
        {
            public CommonFailure (Net.Sylerex.Services.Shared.CommonFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonFailure);

            public override void Visit(IOutRetrieveVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
        }

        public interface IOutRetrieveVisitor
        {
            void Visit(PrivateInventoryService.OutRetrieve.UserInventory visitor);
            void Visit(PrivateInventoryService.OutRetrieve.CommonFailure visitor);
        }
    }
    /// <summary>
    /// Uses the tagged layout with the keys UserInventory and CommonFailure, for example
    /// {"UserInventory": {...}}.
    /// </summary>
    public class OutRetrieve_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.OutRetrieve>
    {
        public OutRetrieve_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.OutRetrieve al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is PrivateInventoryService.OutRetrieve.UserInventory)
            {
                writer.WritePropertyName("UserInventory");
                Net.Sylerex.Services.Bookkeeper.UserInventory UserInventoryVal = (al as PrivateInventoryService.OutRetrieve.UserInventory).Value;
                serializer.Serialize(writer, UserInventoryVal);
            }
            else if (al is PrivateInventoryService.OutRetrieve.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                Net.Sylerex.Services.Shared.CommonFailure CommonFailureVal = (al as PrivateInventoryService.OutRetrieve.CommonFailure).Value;
                serializer.Serialize(writer, CommonFailureVal);
            }
            else
            {
                throw new Exception("Unknown OutRetrieve type: " + al);
            }
            writer.WriteEndObject();
        }

        public override PrivateInventoryService.OutRetrieve ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.OutRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            var firstProperty = jsonObject.Properties().First();
            switch (firstProperty.Name)
            {
                case "UserInventory":
                    // Only the first property's value is passed on, so the serializer sees just
                    // the inventory object nested under the case key.
                    var readUserInventoryVal = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UserInventory>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutRetrieve.UserInventory(readUserInventoryVal);
                case "CommonFailure":
                    var readCommonFailureVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutRetrieve.CommonFailure(readCommonFailureVal);
                default:
                    throw new Exception("Unknown OutRetrieve type: " + firstProperty.Name);
            }
        }
    }

    /// <summary>
    /// The request to add units of items to a bucket holds a BucketID and a list of ItemUnit
    /// entries, written as {"bucket": string, "items": [ ... ]}.
    /// </summary>
    [JsonConverter(typeof(InGrant_JsonNetConverter))]
    public class InGrant
    {
        /// <summary>
        /// Items starts as an empty list, so a request built this way serializes as "items": []
        /// instead of failing in WriteJson's loop over Items.
        /// </summary>
        public InGrant()
        {
            Items = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
        }

        /// <summary>
        /// Keeps the list reference passed in, not a copy, so the caller's later changes to that
        /// list show up here. A null list makes WriteJson's foreach throw a NullReferenceException.
        /// </summary>
        public InGrant (Net.Sylerex.Services.Bookkeeper.BucketID bucket, List<Net.Sylerex.Services.Bookkeeper.ItemUnit> items)
        {
            this.Bucket = bucket;
            this.Items = items;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateInventoryService";
        public static readonly string RTTI_CLASSNAME = "InGrant";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateInventoryService.InGrant";

        public Net.Sylerex.Services.Bookkeeper.BucketID Bucket { get; set; }
        public List<Net.Sylerex.Services.Bookkeeper.ItemUnit> Items { get; set; }
    }

    public class InGrant_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.InGrant>
    {
        public InGrant_JsonNetConverter() {}

        /// <summary>
        /// For one unit the output is {"bucket": "&lt;bucket text&gt;", "items": [ &lt;unit&gt; ]},
        /// with bucket always written first.
        /// </summary>
        public override void WriteJson(JsonWriter writer, PrivateInventoryService.InGrant v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Field bucket (BucketID)
            writer.WritePropertyName("bucket");
            // Bucket has no null check and goes out as its ToString text, which BucketID.From must
            // accept when the request is read back.
            writer.WriteValue(v.Bucket.ToString());

            // Field items (list)
            writer.WritePropertyName("items");
            // The array is opened and closed around the loop by hand. Each ItemUnit is written by
            // the serializer in list order, and an empty list gives "items": [].
            writer.WriteStartArray();
            foreach (var itemsElem in v.Items)
            {
                serializer.Serialize(writer, itemsElem);
            }
            writer.WriteEndArray();

            writer.WriteEndObject();
        }

        public override PrivateInventoryService.InGrant ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.InGrant existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // A fresh list is built on every read and elements are appended in array order, so [a,
            // b] comes back as a list of count 2 with a first.
            var readItems = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
            // The cast requires items to be a JSON array. An object or an explicit null is a
            // non-array token and throws InvalidCastException. A missing key yields null, so the
            // foreach throws NullReferenceException.
            foreach (var itemsElem in (JArray)jsonObject["items"])
            {
                var readItemsElem = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemUnit>(itemsElem.CreateReader());
                readItems.Add(readItemsElem);
            }

            return new InGrant(
                Net.Sylerex.Services.Bookkeeper.BucketID.From(jsonObject["bucket"].Value<string>()),
                readItems
            );
        }
    }

    /// <summary>
    /// The reply of the grant operation has three cases: CommonSuccess, CommonFailure, and the
    /// bookkeeper UnknownItemsFailure.
    /// </summary>
    [JsonConverter(typeof(OutGrant_JsonNetConverter))]
    public abstract class OutGrant
    {
        private OutGrant() {}
        public abstract void Visit(IOutGrantVisitor visitor);
        
        public sealed class CommonSuccess : OutGrant
        {
            public CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonSuccess);

            public override void Visit(IOutGrantVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess (CommonSuccess m) { return m.Value; }
            public static explicit operator CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
        }

        public sealed class CommonFailure : OutGrant
        {
            public CommonFailure (Net.Sylerex.Services.Shared.CommonFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonFailure);

            public override void Visit(IOutGrantVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
        }

        /// <summary>
        /// The third case holds an UnknownItemsFailure value, so a grant visitor needs three Visit
        /// overloads where most replies in this class need two.
        /// </summary>
        public sealed class UnknownItemsFailure : OutGrant
        {
            public UnknownItemsFailure (Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; } = default(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure);

            public override void Visit(IOutGrantVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure (UnknownItemsFailure m) { return m.Value; }
            public static explicit operator UnknownItemsFailure (Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) { return new UnknownItemsFailure(m); }
        }

        public interface IOutGrantVisitor
        {
            void Visit(PrivateInventoryService.OutGrant.CommonSuccess visitor);
            void Visit(PrivateInventoryService.OutGrant.CommonFailure visitor);
            void Visit(PrivateInventoryService.OutGrant.UnknownItemsFailure visitor);
        }
    }
    /// <summary>
    /// Writes one of three keys, CommonSuccess, CommonFailure or UnknownItemsFailure, for example
    /// {"UnknownItemsFailure": {...}} for that case.
    /// </summary>
    public class OutGrant_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.OutGrant>
    {
        public OutGrant_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.OutGrant al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is PrivateInventoryService.OutGrant.CommonSuccess)
            {
                writer.WritePropertyName("CommonSuccess");
                Net.Sylerex.Services.Shared.CommonSuccess CommonSuccessVal = (al as PrivateInventoryService.OutGrant.CommonSuccess).Value;
                serializer.Serialize(writer, CommonSuccessVal);
            }
            else if (al is PrivateInventoryService.OutGrant.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                Net.Sylerex.Services.Shared.CommonFailure CommonFailureVal = (al as PrivateInventoryService.OutGrant.CommonFailure).Value;
                serializer.Serialize(writer, CommonFailureVal);
            }
            else if (al is PrivateInventoryService.OutGrant.UnknownItemsFailure)
            {
                writer.WritePropertyName("UnknownItemsFailure");
                Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure UnknownItemsFailureVal = (al as PrivateInventoryService.OutGrant.UnknownItemsFailure).Value;
                serializer.Serialize(writer, UnknownItemsFailureVal);
            }
            else
            {
                throw new Exception("Unknown OutGrant type: " + al);
            }
            writer.WriteEndObject();
        }

        public override PrivateInventoryService.OutGrant ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.OutGrant existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            var firstProperty = jsonObject.Properties().First();
            switch (firstProperty.Name)
            {
                case "CommonSuccess":
                    var readCommonSuccessVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutGrant.CommonSuccess(readCommonSuccessVal);
                case "CommonFailure":
                    var readCommonFailureVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutGrant.CommonFailure(readCommonFailureVal);
                // The UnknownItemsFailure key is matched exactly as WriteJson writes it, and its
                // value is parsed as the bookkeeper UnknownItemsFailure type.
                case "UnknownItemsFailure":
                    var readUnknownItemsFailureVal = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutGrant.UnknownItemsFailure(readUnknownItemsFailureVal);
                default:
                    throw new Exception("Unknown OutGrant type: " + firstProperty.Name);
            }
        }
    }

    /// <summary>
    /// The request to remove units of items from a bucket has the same fields and JSON shape as
    /// InGrant. It is still a distinct type with its own converter and RTTI names.
    /// </summary>
    [JsonConverter(typeof(InDispose_JsonNetConverter))]
    public class InDispose
    {
        /// <summary>
        /// As in InGrant, Items starts empty so WriteJson can loop over it without a null check.
        /// </summary>
        public InDispose()
        {
            Items = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
        }

        public InDispose (Net.Sylerex.Services.Bookkeeper.BucketID bucket, List<Net.Sylerex.Services.Bookkeeper.ItemUnit> items)
        {
            this.Bucket = bucket;
            this.Items = items;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateInventoryService";
        public static readonly string RTTI_CLASSNAME = "InDispose";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateInventoryService.InDispose";

        public Net.Sylerex.Services.Bookkeeper.BucketID Bucket { get; set; }
        public List<Net.Sylerex.Services.Bookkeeper.ItemUnit> Items { get; set; }
    }

    public class InDispose_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.InDispose>
    {
        public InDispose_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.InDispose v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Field bucket (BucketID)
            writer.WritePropertyName("bucket");
            writer.WriteValue(v.Bucket.ToString());

            // Field items (list)
            writer.WritePropertyName("items");
            writer.WriteStartArray();
            foreach (var itemsElem in v.Items)
            {
                serializer.Serialize(writer, itemsElem);
            }
            writer.WriteEndArray();

            writer.WriteEndObject();
        }

        public override PrivateInventoryService.InDispose ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.InDispose existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            var readItems = new List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
            // The same rule applies as in InGrant: items must be a JSON array. Because the loop
            // runs before BucketID.From in the return statement, a bad items value fails the read
            // before the bucket is parsed.
            foreach (var itemsElem in (JArray)jsonObject["items"])
            {
                var readItemsElem = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemUnit>(itemsElem.CreateReader());
                readItems.Add(readItemsElem);
            }

            return new InDispose(
                Net.Sylerex.Services.Bookkeeper.BucketID.From(jsonObject["bucket"].Value<string>()),
                readItems
            );
        }
    }

    /// <summary>
    /// The reply of the dispose operation has the same three cases as OutGrant, but as separate
    /// nested types, so values of the two unions cannot be mixed.
    /// </summary>
    [JsonConverter(typeof(OutDispose_JsonNetConverter))]
    public abstract class OutDispose
    {
        private OutDispose() {}
        public abstract void Visit(IOutDisposeVisitor visitor);
        
        public sealed class CommonSuccess : OutDispose
        {
            public CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonSuccess);

            public override void Visit(IOutDisposeVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess (CommonSuccess m) { return m.Value; }
            public static explicit operator CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
        }

        public sealed class CommonFailure : OutDispose
        {
            public CommonFailure (Net.Sylerex.Services.Shared.CommonFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonFailure);

            public override void Visit(IOutDisposeVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
        }

        public sealed class UnknownItemsFailure : OutDispose
        {
            public UnknownItemsFailure (Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; } = default(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure);

            public override void Visit(IOutDisposeVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure (UnknownItemsFailure m) { return m.Value; }
            public static explicit operator UnknownItemsFailure (Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) { return new UnknownItemsFailure(m); }
        }

        public interface IOutDisposeVisitor
        {
            void Visit(PrivateInventoryService.OutDispose.CommonSuccess visitor);
            void Visit(PrivateInventoryService.OutDispose.CommonFailure visitor);
            void Visit(PrivateInventoryService.OutDispose.UnknownItemsFailure visitor);
        }
    }
    /// <summary>
    /// Writes the same three keys as OutGrant_JsonNetConverter, and the reader's switch lists the
    /// same three names.
    /// </summary>
    public class OutDispose_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.OutDispose>
    {
        public OutDispose_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.OutDispose al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is PrivateInventoryService.OutDispose.CommonSuccess)
            {
                writer.WritePropertyName("CommonSuccess");
                Net.Sylerex.Services.Shared.CommonSuccess CommonSuccessVal = (al as PrivateInventoryService.OutDispose.CommonSuccess).Value;
                serializer.Serialize(writer, CommonSuccessVal);
            }
            else if (al is PrivateInventoryService.OutDispose.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                Net.Sylerex.Services.Shared.CommonFailure CommonFailureVal = (al as PrivateInventoryService.OutDispose.CommonFailure).Value;
                serializer.Serialize(writer, CommonFailureVal);
            }
            else if (al is PrivateInventoryService.OutDispose.UnknownItemsFailure)
            {
                writer.WritePropertyName("UnknownItemsFailure");
                Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure UnknownItemsFailureVal = (al as PrivateInventoryService.OutDispose.UnknownItemsFailure).Value;
                serializer.Serialize(writer, UnknownItemsFailureVal);
            }
            else
            {
                throw new Exception("Unknown OutDispose type: " + al);
            }
            writer.WriteEndObject();
        }

        public override PrivateInventoryService.OutDispose ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.OutDispose existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            var firstProperty = jsonObject.Properties().First();
            switch (firstProperty.Name)
            {
                case "CommonSuccess":
                    var readCommonSuccessVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutDispose.CommonSuccess(readCommonSuccessVal);
                case "CommonFailure":
                    var readCommonFailureVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutDispose.CommonFailure(readCommonFailureVal);
                case "UnknownItemsFailure":
                    var readUnknownItemsFailureVal = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutDispose.UnknownItemsFailure(readUnknownItemsFailureVal);
                default:
                    throw new Exception("Unknown OutDispose type: " + firstProperty.Name);
            }
        }
    }

    /// <summary>
    /// The request to drop a whole bucket carries only its BucketID, written as a string.
    /// </summary>
    [JsonConverter(typeof(InDrop_JsonNetConverter))]
    public class InDrop
    {
        public InDrop() {}
        public InDrop (Net.Sylerex.Services.Bookkeeper.BucketID bucket)
        {
            this.Bucket = bucket;
        }
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PrivateInventoryService";
        public static readonly string RTTI_CLASSNAME = "InDrop";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PrivateInventoryService.InDrop";

        public Net.Sylerex.Services.Bookkeeper.BucketID Bucket { get; set; }
    }

    public class InDrop_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.InDrop>
    {
        public InDrop_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.InDrop v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Field bucket (BucketID)
            writer.WritePropertyName("bucket");
            writer.WriteValue(v.Bucket.ToString());

            writer.WriteEndObject();
        }

        public override PrivateInventoryService.InDrop ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.InDrop existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // The bucket key is required and parsed through BucketID.From; no default is supplied
            // when it is absent.
            return new InDrop(
                Net.Sylerex.Services.Bookkeeper.BucketID.From(jsonObject["bucket"].Value<string>())
            );
        }
    }

    /// <summary>
    /// The reply of the drop operation is CommonSuccess, UnknownBucketFailure or CommonFailure. The
    /// unknown-bucket failure is declared before CommonFailure, and the writer and visitor follow
    /// that order.
    /// </summary>
    [JsonConverter(typeof(OutDrop_JsonNetConverter))]
    public abstract class OutDrop
    {
        private OutDrop() {}
        public abstract void Visit(IOutDropVisitor visitor);
        
        public sealed class CommonSuccess : OutDrop
        {
            public CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonSuccess);

            public override void Visit(IOutDropVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess (CommonSuccess m) { return m.Value; }
            public static explicit operator CommonSuccess (Net.Sylerex.Services.Shared.CommonSuccess m) { return new CommonSuccess(m); }
        }

        /// <summary>
        /// This case wraps UnknownBucketFailure, the drop-specific failure, which no other reply in
        /// this class has.
        /// </summary>
        public sealed class UnknownBucketFailure : OutDrop
        {
            public UnknownBucketFailure (Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure Value { get; private set; } = default(Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure);

            public override void Visit(IOutDropVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure (UnknownBucketFailure m) { return m.Value; }
            public static explicit operator UnknownBucketFailure (Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure m) { return new UnknownBucketFailure(m); }
        }

        public sealed class CommonFailure : OutDrop
        {
            public CommonFailure (Net.Sylerex.Services.Shared.CommonFailure value)
            {
                this.Value = value;
            }

            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; } = default(Net.Sylerex.Services.Shared.CommonFailure);

            public override void Visit(IOutDropVisitor visitor)
            {
                visitor.Visit(this);
            }

            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure (CommonFailure m) { return m.Value; }
            public static explicit operator CommonFailure (Net.Sylerex.Services.Shared.CommonFailure m) { return new CommonFailure(m); }
        }

        /// <summary>
        /// Declares three overloads, in the same case order as this union.
        /// </summary>
        public interface IOutDropVisitor
        {
            void Visit(PrivateInventoryService.OutDrop.CommonSuccess visitor);
            void Visit(PrivateInventoryService.OutDrop.UnknownBucketFailure visitor);
            void Visit(PrivateInventoryService.OutDrop.CommonFailure visitor);
        }
    }
    /// <summary>
    /// Writes {"CommonSuccess": ...}, {"UnknownBucketFailure": ...} or {"CommonFailure": ...}.
    /// Because the cases are disjoint sealed types, testing UnknownBucketFailure before
    /// CommonFailure never changes the output.
    /// </summary>
    public class OutDrop_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PrivateInventoryService.OutDrop>
    {
        public OutDrop_JsonNetConverter() {}

        public override void WriteJson(JsonWriter writer, PrivateInventoryService.OutDrop al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (al is PrivateInventoryService.OutDrop.CommonSuccess)
            {
                writer.WritePropertyName("CommonSuccess");
                Net.Sylerex.Services.Shared.CommonSuccess CommonSuccessVal = (al as PrivateInventoryService.OutDrop.CommonSuccess).Value;
                serializer.Serialize(writer, CommonSuccessVal);
            }
            else if (al is PrivateInventoryService.OutDrop.UnknownBucketFailure)
            {
                writer.WritePropertyName("UnknownBucketFailure");
                Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure UnknownBucketFailureVal = (al as PrivateInventoryService.OutDrop.UnknownBucketFailure).Value;
                serializer.Serialize(writer, UnknownBucketFailureVal);
            }
            else if (al is PrivateInventoryService.OutDrop.CommonFailure)
            {
                writer.WritePropertyName("CommonFailure");
                Net.Sylerex.Services.Shared.CommonFailure CommonFailureVal = (al as PrivateInventoryService.OutDrop.CommonFailure).Value;
                serializer.Serialize(writer, CommonFailureVal);
            }
            else
            {
                throw new Exception("Unknown OutDrop type: " + al);
            }
            writer.WriteEndObject();
        }

        public override PrivateInventoryService.OutDrop ReadJson(JsonReader reader, Type objectType, PrivateInventoryService.OutDrop existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // Dispatch again uses only the first property. For example, {"UnknownBucketFailure":
            // {...}} selects the drop-specific failure and any later keys are skipped.
            var firstProperty = jsonObject.Properties().First();
            switch (firstProperty.Name)
            {
                case "CommonSuccess":
                    var readCommonSuccessVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutDrop.CommonSuccess(readCommonSuccessVal);
                case "UnknownBucketFailure":
                    var readUnknownBucketFailureVal = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutDrop.UnknownBucketFailure(readUnknownBucketFailureVal);
                case "CommonFailure":
                    var readCommonFailureVal = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(firstProperty.Value.CreateReader());
                    return new PrivateInventoryService.OutDrop.CommonFailure(readCommonFailureVal);
                default:
                    // An unrecognized key raises an exception naming it, the same outcome as in
                    // every other Out converter in this class.
                    throw new Exception("Unknown OutDrop type: " + firstProperty.Name);
            }
        }
    }

}
} // package net.sylerex.services.bookkeeper
