/*
 * Defines the concrete MassCouponData record and the machinery that lets MassCouponData values
 * round-trip through JSON by type name. Writing wraps the record under its RTTI_FULLCLASSNAME.
 * Reading takes that name, asks the static registry in MassCouponDataStruct for a fresh instance,
 * and lets the serializer populate it. The registry is filled once by the static constructor from
 * the executing assembly, and Register and Unregister can change it afterwards. The To… and Load…
 * methods copy fields between this record and its interface views, sharing the Goods list rather
 * than copying it.
 */
#pragma warning disable 219, 162

namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using IRT;
    
    
    /// <summary>
    /// Polymorphic wrapper. A value is written as a one-property object whose name is the concrete
    /// type's full class name and whose value is the record, e.g.
    /// {"net.sylerex.services.bookkeeper.MassCouponData.Struct": {...}}.
    /// </summary>
    public class MassCouponData_JsonNetConverter : IRT.Marshaller.JsonNetConverter<MassCouponData>
    {
        public MassCouponData_JsonNetConverter() { }
        
        /// <summary>
        /// The inner record is handed back to the serializer, which chooses how to write it from
        /// the value's runtime type. This method only adds the one-property shell around it.
        /// </summary>
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, MassCouponData value, Newtonsoft.Json.JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Only the first property is used, and any further properties are ignored. An empty object
        /// makes First throw, and an unregistered name makes CreateInstance throw. Populate fills
        /// the newly created instance from the inner object, and existingValue is never consulted.
        /// </summary>
        public override MassCouponData ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, MassCouponData existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var jo = Newtonsoft.Json.Linq.JObject.Load(reader);
            var prop = jo.Properties().First();
            var obj = MassCouponDataStruct.CreateInstance(prop.Name);
            serializer.Populate(prop.Value.CreateReader(), obj);
            return (MassCouponData)obj;
        }
    }
    
    /// <summary>
    /// Concrete, mutable MassCouponData with public settable properties. Its own attribute
    /// converter writes it as a flat object, without the type-name wrapper.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(MassCouponDataStruct_JsonNetConverter))]
    public class MassCouponDataStruct : AbstractCouponData, MassCouponData, IRTTI
    {
        public readonly static string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.MassCouponData";
        public readonly static string RTTI_CLASSNAME = "Struct";
        public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.MassCouponData.Struct";
        
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        
        public String Name { get; set; }
        public System.Nullable<DateTime> ValidTill { get; set; }
        public System.Nullable<DateTime> ValidFrom { get; set; }
        public String Code { get; set; }
        public System.Collections.Generic.List<ItemUnit> Goods { get; set; }
        public Int64 Claims { get; set; }
        public String Message { get; set; }
        public Boolean Disabled { get; set; }
        public System.Nullable<Int64> Limit { get; set; }

        /// <summary>
        /// Goods starts empty so that serialization, which enumerates Goods without checking it,
        /// works on a default instance. The registry's Activator factory depends on this public
        /// parameterless constructor.
        /// </summary>
        public MassCouponDataStruct()
        {
            Goods = new System.Collections.Generic.List<ItemUnit>();
        }
        
        public MassCouponDataStruct
        (
            String name,
            System.Nullable<DateTime> validTill,
            System.Nullable<DateTime> validFrom,
            String code,
            System.Collections.Generic.List<ItemUnit> goods,
            Int64 claims,
            String message,
            Boolean disabled,
            System.Nullable<Int64> limit
        )
        {
            this.Name = name;
        	this.ValidTill = validTill;
        	this.ValidFrom = validFrom;
        	this.Code = code;
        	this.Goods = goods;
        	this.Claims = claims;
        	this.Message = message;
        	this.Disabled = disabled;
        	this.Limit = limit;
        }
        
        /// <summary>
        /// Builds a new AbstractCouponDataStruct with the eight shared fields. Limit is dropped,
        /// and Goods is the same list object rather than a copy.
        /// </summary>
        public AbstractCouponData ToAbstractCouponData()
        {
            return new AbstractCouponDataStruct() { Name = Name, ValidTill = ValidTill, ValidFrom = ValidFrom, Code = Code, Goods = Goods, Claims = Claims, Message = Message, Disabled = Disabled };
        }
        
        /// <summary>
        /// Overwrites the eight shared fields from value and leaves Limit as it was.
        /// </summary>
        public void LoadAbstractCouponData(AbstractCouponData value)
        {
            this.Name = value.Name;
            this.ValidTill = value.ValidTill;
            this.ValidFrom = value.ValidFrom;
            this.Code = value.Code;
            this.Goods = value.Goods;
            this.Claims = value.Claims;
            this.Message = value.Message;
            this.Disabled = value.Disabled;
        }
        
        /// <summary>
        /// Makes a shallow copy into a new MassCouponDataStruct with all nine fields. The Goods
        /// list is shared between the two instances.
        /// </summary>
        public MassCouponData ToMassCouponData()
        {
            return new MassCouponDataStruct() { Name = Name, ValidTill = ValidTill, ValidFrom = ValidFrom, Code = Code, Goods = Goods, Claims = Claims, Message = Message, Disabled = Disabled, Limit = Limit };
        }
        
        /// <summary>
        /// Overwrites all nine fields from value, including Limit. Afterwards Goods references
        /// value's list.
        /// </summary>
        public void LoadMassCouponData(MassCouponData value)
        {
            this.Name = value.Name;
            this.ValidTill = value.ValidTill;
            this.ValidFrom = value.ValidFrom;
            this.Code = value.Code;
            this.Goods = value.Goods;
            this.Claims = value.Claims;
            this.Message = value.Message;
            this.Disabled = value.Disabled;
            this.Limit = value.Limit;
        }
        
        /// <summary>
        /// Maps a full class name to a factory that returns a new instance, matching keys exactly
        /// and case-sensitively. As a static field initializer it runs before the static
        /// constructor body, so the dictionary already exists when that body calls Register.
        /// </summary>
        private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();
        
        /// <summary>
        /// Runs once, before the type is first used, so CreateInstance always sees the scanned
        /// types. Only the executing assembly is searched, and if GetTypes throws, nothing is
        /// registered from it. A type qualifies when it implements MassCouponData, is not an
        /// interface, and exposes a public RTTI_FULLCLASSNAME field; that field's static value
        /// becomes the key.
        /// </summary>
        static MassCouponDataStruct()
        {
            var type = typeof(MassCouponData);
            var asms = new System.Reflection.Assembly[]
            {
                System.Reflection.Assembly.GetExecutingAssembly(),
            };
            
            foreach (var asm in asms)
            {
                System.Type[] types = null;
                try
                {
                    types = asm.GetTypes();
                }
                catch (System.Exception)
                {
                    continue;
                }
                
                foreach (var tp in types)
                {
                    if (!type.IsAssignableFrom(tp) || tp.IsInterface)
                    {
                        continue;
                    }
                    var f = tp.GetField("RTTI_FULLCLASSNAME");
                    if (f == null)
                    {
                        continue;
                    }
                    // Each loop iteration has its own tp, so every lambda creates its own type.
                    // Activator needs a public parameterless constructor when the factory is
                    // called, not when it is registered.
                    Register((string)f.GetValue(null), () => { return System.Activator.CreateInstance(tp); });
                }
            }
        }
        
        /// <summary>
        /// Assigns by key, so registering an existing id replaces its factory instead of throwing.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }
        /// <summary>
        /// Removing an id that is not registered does nothing.
        /// </summary>
        public static void Unregister(string id) { __ctors.Remove(id); }
        
        /// <summary>
        /// Calls the factory on every request, so each call yields a new object. An unknown id
        /// raises a plain System.Exception that names the id.
        /// </summary>
        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor))
            {
                throw new System.Exception("Unknown class name: " + id + " for interface MassCouponData.");
            }
            return ctor();
        }
    }
}
