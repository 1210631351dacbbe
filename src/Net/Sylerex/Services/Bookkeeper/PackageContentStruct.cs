/*
 * Holds the concrete data of a package: its name, per-store ids, anchor cost and currency,
 * visibility and disabled flags, metadata, deliveries, goods and type. It also owns the registry
 * that PackageContent_JsonNetConverter uses to turn a full class name into a new object. The
 * static constructor fills that registry once by reflecting over the executing assembly, and
 * Register, Unregister and CreateInstance then change or read it. ToPackageContent and
 * LoadPackageContent move property values between this class and any PackageContent. The converter
 * maps each property to a fixed JSON key, writing enums as their ToString text and nested items
 * through the serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  PackageContentStruct
    /// </summary>
    [JsonConverter(typeof(PackageContentStruct_JsonNetConverter))]
    public class PackageContentStruct : PackageContent, IRT.IRTTI
    {
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.bookkeeper.PackageContent";
        public static readonly System.String RTTI_CLASSNAME = "Struct";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PackageContent.Struct";

        /// <summary>
        /// Keys are RTTI_FULLCLASSNAME values and values are factories. The table is static, so
        /// every caller in the process sees the same entries, and a later Register with an existing
        /// key replaces the earlier factory.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, Func<object>> __ctors = new System.Collections.Generic.Dictionary<string, Func<object>>();
        
        /// <summary>
        /// Runs once before the type is first used, so the registry is filled before
        /// CreateInstance's first lookup. Only the executing assembly is scanned, so PackageContent
        /// implementations elsewhere have to be added with Register.
        /// </summary>
        static PackageContentStruct()
        {
            var interfaceType = typeof(PackageContent);
            var assemblies = new[] {System.Reflection.Assembly.GetExecutingAssembly()};
            foreach (var assembly in assemblies)
            {
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (Exception e)
                {
                    // If GetTypes throws, for example with a ReflectionTypeLoadException, the
                    // whole assembly is skipped and none of its types are registered.
                    continue;
                }

                foreach (var implType in assemblyTypes)
                {
                    var tp = implType;
                    // Keeps every type assignable to PackageContent, including
                    // PackageContentStruct itself. Interfaces are dropped because Activator cannot
                    // construct them.
                    if (!interfaceType.IsAssignableFrom(tp) || tp.IsInterface) continue;

                    // GetField without binding flags finds only public fields, static or instance.
                    // A type with no public member named RTTI_FULLCLASSNAME is never registered.
                    var fld = tp.GetField("RTTI_FULLCLASSNAME");
                    if(fld == null) continue;
                    
                    // The key is read from the static field, for example
                    // "net.sylerex.services.bookkeeper.PackageContent.Struct" for this class. Each
                    // lambda captures its own tp. Activator.CreateInstance needs a public
                    // parameterless constructor, but that is only checked when the factory runs.
                    Register((string) fld.GetValue(null), () => Activator.CreateInstance(tp));
                }
            }

        }
        
        /// <summary>
        /// Collections start empty so WriteJson's loops can run on a default instance. Name stays
        /// null, and AnchorCost, the flags and the enums keep their default values.
        /// </summary>
        public PackageContentStruct() : base()
        {
            StoreID = new System.Collections.Generic.Dictionary<Net.Sylerex.Services.Bookkeeper.Store, System.String>();
            Meta = new System.Collections.Generic.Dictionary<System.String, System.String>();
            Deliveries = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Delivery>();
            Goods = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
        }

        public System.String GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public System.String GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public System.String GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        /// <summary>
        /// The dictionaries and lists are stored as the references passed in, not copied, so the
        /// caller and this object share them.
        /// </summary>
        public PackageContentStruct(System.String name, System.Collections.Generic.Dictionary<Net.Sylerex.Services.Bookkeeper.Store, System.String> storeID, System.Int32 anchorCost, System.Boolean @public, System.Collections.Generic.Dictionary<System.String, System.String> meta, Net.Sylerex.Services.Bookkeeper.StoreCurrency anchorCurrency, System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Delivery> deliveries, System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit> goods, System.Boolean disabled, Net.Sylerex.Services.Bookkeeper.PackageType type)
        {
            Name = name;
            StoreID = storeID;
            AnchorCost = anchorCost;
            Public = @public;
            Meta = meta;
            AnchorCurrency = anchorCurrency;
            Deliveries = deliveries;
            Goods = goods;
            Disabled = disabled;
            Type = type;
        }

        public System.String Name
        {
            get;
            set;
        }

        public System.Collections.Generic.Dictionary<Net.Sylerex.Services.Bookkeeper.Store, System.String> StoreID
        {
            get;
            set;
        }

        public System.Int32 AnchorCost
        {
            get;
            set;
        }

        public System.Boolean Public
        {
            get;
            set;
        }

        public System.Collections.Generic.Dictionary<System.String, System.String> Meta
        {
            get;
            set;
        }

        public Net.Sylerex.Services.Bookkeeper.StoreCurrency AnchorCurrency
        {
            get;
            set;
        }

        public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Delivery> Deliveries
        {
            get;
            set;
        }

        public System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit> Goods
        {
            get;
            set;
        }

        public System.Boolean Disabled
        {
            get;
            set;
        }

        public Net.Sylerex.Services.Bookkeeper.PackageType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a new PackageContentStruct whose StoreID, Meta, Deliveries and Goods point at
        /// this object's collections. Adding to Goods on either object is therefore seen by both.
        /// </summary>
        public PackageContent ToPackageContent()
        {
            return new PackageContentStruct()
            {Name = Name, StoreID = StoreID, AnchorCost = AnchorCost, Public = Public, Meta = Meta, AnchorCurrency = AnchorCurrency, Deliveries = Deliveries, Goods = Goods, Disabled = Disabled, Type = Type};
        }

        /// <summary>
        /// Copies each property reference from value. A null value throws a NullReferenceException
        /// on the first read, and collections end up shared with value.
        /// </summary>
        public void LoadPackageContent(PackageContent value)
        {
            Name = value.Name;
            StoreID = value.StoreID;
            AnchorCost = value.AnchorCost;
            Public = value.Public;
            Meta = value.Meta;
            AnchorCurrency = value.AnchorCurrency;
            Deliveries = value.Deliveries;
            Goods = value.Goods;
            Disabled = value.Disabled;
            Type = value.Type;
        }
    
        /// <summary>
        /// Adds the factory for id, or replaces it if id is already present.
        /// </summary>
        public static void Register(string id, Func<object> ctor)
        {
            __ctors[id] = ctor;
        }

        /// <summary>
        /// Removing an id that is not registered does nothing.
        /// </summary>
        public static void Unregister(string id)
        {
            __ctors.Remove(id);
        }
    
        /// <summary>
        /// An unregistered id throws a plain Exception naming it, and a null id makes TryGetValue
        /// throw an ArgumentNullException. On success, the result is whatever the stored factory
        /// returns.
        /// </summary>
        public static object CreateInstance(string id)
        {
            if (!__ctors.TryGetValue(id, out var ctor))
            {
                throw new Exception($"Unknown class name: {id} for interface PackageContent.");
            }
            
            return ctor();
        }
    }

    /// <summary>
    ///  PackageContentStruct_JsonNetConverter
    /// </summary>
    public class PackageContentStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PackageContentStruct>
    {

        public PackageContentStruct_JsonNetConverter() : base()
        {

        }

        /// <summary>
        /// Fields are written in a fixed order, with the dictionaries as nested objects and the
        /// lists as arrays. StoreID, Meta, Deliveries and Goods must be non-null, because iterating
        /// a null collection throws.
        /// </summary>
        public override void WriteJson(JsonWriter writer, PackageContentStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WritePropertyName("storeID");
            writer.WriteStartObject();
            foreach (var _item in v.StoreID)
            {
                // Store keys become property names through ToString and are turned back by
                // StoreHelpers.From, so From has to accept each Store's ToString text.
                writer.WritePropertyName(_item.Key.ToString());
                writer.WriteValue(_item.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("anchorCost");
            writer.WriteValue(v.AnchorCost);
            writer.WritePropertyName("public");
            writer.WriteValue(v.Public);
            writer.WritePropertyName("meta");
            writer.WriteStartObject();
            foreach (var _item in v.Meta)
            {
                writer.WritePropertyName(_item.Key.ToString());
                writer.WriteValue(_item.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("anchorCurrency");
            // The enum is written as its ToString text and read back through
            // StoreCurrencyHelpers.From, with the same pairing for Type and PackageTypeHelpers.
            writer.WriteValue(v.AnchorCurrency.ToString());
            writer.WritePropertyName("deliveries");
            writer.WriteStartArray();
            foreach (var _item in v.Deliveries)
            {
                // Each Delivery is handed to the serializer, so its own converter decides its
                // form. Array order follows list order.
                serializer.Serialize(writer, _item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("goods");
            writer.WriteStartArray();
            foreach (var _item in v.Goods)
            {
                serializer.Serialize(writer, _item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("disabled");
            writer.WriteValue(v.Disabled);
            writer.WritePropertyName("type");
            writer.WriteValue(v.Type.ToString());
            writer.WriteEndObject();

        }

        /// <summary>
        /// Every key is required. If "storeID", "meta", "deliveries" or "goods" is missing or has
        /// the wrong JSON type, the as-cast gives null and the loop over it throws a
        /// NullReferenceException.
        /// </summary>
        public override PackageContentStruct ReadJson(JsonReader reader, Type objectType, PackageContentStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            System.Collections.Generic.Dictionary<Net.Sylerex.Services.Bookkeeper.Store, System.String> __var_storeID = new System.Collections.Generic.Dictionary<Net.Sylerex.Services.Bookkeeper.Store, System.String>();
            foreach (var jp in (jo["storeID"] as JObject).Properties())
            {
                var val = jp.Value.Value<System.String>();
                // Dictionary.Add throws an ArgumentException if two property names map to the same
                // Store.
                __var_storeID.Add(Net.Sylerex.Services.Bookkeeper.StoreHelpers.From(jp.Name), val);
            }

            System.Collections.Generic.Dictionary<System.String, System.String> __var_meta = new System.Collections.Generic.Dictionary<System.String, System.String>();
            foreach (var jp in (jo["meta"] as JObject).Properties())
            {
                var val = jp.Value.Value<System.String>();
                __var_meta.Add(jp.Name, val);
            }

            JArray __jo_deliveries = jo["deliveries"] as JArray;
            System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Delivery> __var_deliveries = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.Delivery>();
            foreach(var jsonToken in __jo_deliveries)
            {
                // Each element gets its own reader, so the serializer applies Delivery's converter
                // to that element alone.
                var __var_item = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.Delivery>(jsonToken.CreateReader());
                __var_deliveries.Add( __var_item);
            }
                

            JArray __jo_goods = jo["goods"] as JArray;
            System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit> __var_goods = new System.Collections.Generic.List<Net.Sylerex.Services.Bookkeeper.ItemUnit>();
            foreach(var jsonToken in __jo_goods)
            {
                var __var_item = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemUnit>(jsonToken.CreateReader());
                __var_goods.Add( __var_item);
            }
                

            // Scalar fields are read last, and the constructor receives the freshly built
            // collections.
            return new PackageContentStruct(name: jo["name"].Value<System.String>(), storeID: __var_storeID, anchorCost: jo["anchorCost"].Value<System.Int32>(), @public: jo["public"].Value<System.Boolean>(), meta: __var_meta, anchorCurrency: Net.Sylerex.Services.Bookkeeper.StoreCurrencyHelpers.From(jo["anchorCurrency"].Value<System.String>()), deliveries: __var_deliveries, goods: __var_goods, disabled: jo["disabled"].Value<System.Boolean>(), type: Net.Sylerex.Services.Bookkeeper.PackageTypeHelpers.From(jo["type"].Value<System.String>()));
        }
    }
}
