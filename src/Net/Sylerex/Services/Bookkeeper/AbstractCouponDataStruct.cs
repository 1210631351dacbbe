/*
 * Holds one coupon's data as a concrete AbstractCouponData. It also keeps a process-wide table
 * that maps a full RTTI class name to a factory for any AbstractCouponData type in the executing
 * assembly. The static constructor fills that table by reflection before the class is first used,
 * and Register, Unregister and CreateInstance then read and change it. The companion Json.NET
 * converter, bound by the attribute, writes and reads the coupon as a flat JSON object and hands
 * each ItemUnit in Goods to the serializer. ToAbstractCouponData and LoadAbstractCouponData copy
 * the eight properties one by one, so Goods ends up as the same list object on both sides.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    /// <summary>
    /// Json.NET uses AbstractCouponDataStruct_JsonNetConverter for this type wherever it appears,
    /// including as a nested value handled by a serializer.
    /// </summary>
    [Newtonsoft.Json.JsonConverterAttribute(typeof(AbstractCouponDataStruct_JsonNetConverter))]
    public class AbstractCouponDataStruct : AbstractCouponData, IRT.IRTTI {
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.AbstractCouponData";
        
        public static readonly string RTTI_CLASSNAME = "Struct";
        
        /// <summary>
        /// This value is what GetFullClassName returns and also the key under which the static
        /// constructor registers this type, so changing it changes the name CreateInstance must be
        /// given.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.AbstractCouponData.Struct";
        
        /// <summary>
        /// Factory table keyed by full class name: seeded once by the static constructor, changed
        /// by Register and Unregister, and read by CreateInstance.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, System.Func<object>> __ctors = new System.Collections.Generic.Dictionary<string, System.Func<object>>();
        
        public AbstractCouponDataStruct() {
            // Starting with an empty list lets WriteJson enumerate Goods without a null check on
            // objects built this way.
            this.Goods = new System.Collections.Generic.List<ItemUnit>();
        }
        
        /// <summary>
        /// Stores every argument as given with no checks; goods is kept by reference and should not
        /// be null, because WriteJson enumerates it.
        /// </summary>
        public AbstractCouponDataStruct(string name, System.Nullable<System.DateTime> validTill, System.Nullable<System.DateTime> validFrom, string code, System.Collections.Generic.List<ItemUnit> goods, long claims, string message, bool disabled) {
            this.Name = name;
            this.ValidTill = validTill;
            this.ValidFrom = validFrom;
            this.Code = code;
            this.Goods = goods;
            this.Claims = claims;
            this.Message = message;
            this.Disabled = disabled;
        }
        
        /// <summary>
        /// Runs once, before the first static member access or instance creation. It looks only at
        /// the executing assembly and keeps non-interface types assignable to AbstractCouponData
        /// that expose a public field named RTTI_FULLCLASSNAME. For each of these it registers a
        /// factory that calls the type's parameterless constructor. This class qualifies, so the
        /// table starts with an entry for
        /// net.sylerex.services.bookkeeper.AbstractCouponData.Struct.
        /// </summary>
        static AbstractCouponDataStruct() {
            System.Type targetType = typeof(AbstractCouponData);
            System.Reflection.Assembly[] loadedAssemblies = new System.Reflection.Assembly[] {
                    System.Reflection.Assembly.GetExecutingAssembly()};
            foreach (System.Reflection.Assembly assembly in loadedAssemblies) {
                System.Type[] assemblyTypes;
                try {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (System.Exception ) {
                    // If GetTypes throws, the whole assembly is skipped and nothing from it is
                    // registered.
                    continue;
                }
                foreach (System.Type tp in assemblyTypes) {
                    if ((targetType.IsAssignableFrom(tp) && !tp.IsInterface)) {
                        System.Reflection.FieldInfo rttiClassNameField = tp.GetField("RTTI_FULLCLASSNAME");
                        if ((rttiClassNameField != null)) {
                            // GetValue(null) reads the field as static. Each foreach pass captures
                            // its own tp, so every lambda creates its own type. If two types share
                            // a name, only the later one stays registered.
                            Register(((string)(rttiClassNameField.GetValue(null))), () => Activator.CreateInstance(tp));
                        }
                    }
                }
            }
        }
        
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        
        public string Name {
            get;
            set;
        }
        
        public System.Nullable<System.DateTime> ValidTill {
            get;
            set;
        }
        
        public System.Nullable<System.DateTime> ValidFrom {
            get;
            set;
        }
        
        public string Code {
            get;
            set;
        }
        
        public System.Collections.Generic.List<ItemUnit> Goods {
            get;
            set;
        }
        
        public long Claims {
            get;
            set;
        }
        
        public string Message {
            get;
            set;
        }
        
        public bool Disabled {
            get;
            set;
        }
        
        /// <summary>
        /// Builds a new AbstractCouponDataStruct with the same values; Goods is the same list
        /// reference, so adding to the returned Goods also changes this object's list.
        /// </summary>
        public AbstractCouponData ToAbstractCouponData() {
            AbstractCouponDataStruct _v = new AbstractCouponDataStruct();
            _v.Name = this.Name;
            _v.ValidTill = this.ValidTill;
            _v.ValidFrom = this.ValidFrom;
            _v.Code = this.Code;
            _v.Goods = this.Goods;
            _v.Claims = this.Claims;
            _v.Message = this.Message;
            _v.Disabled = this.Disabled;
            return _v;
        }
        
        /// <summary>
        /// Overwrites all eight properties from value, which must not be null; Goods becomes
        /// value's list rather than a copy.
        /// </summary>
        public void LoadAbstractCouponData(AbstractCouponData value) {
            this.Name = value.Name;
            this.ValidTill = value.ValidTill;
            this.ValidFrom = value.ValidFrom;
            this.Code = value.Code;
            this.Goods = value.Goods;
            this.Claims = value.Claims;
            this.Message = value.Message;
            this.Disabled = value.Disabled;
        }
        
        /// <summary>Register a constructor for the given fully qualified class name, 
        ///            if a constructor was already registered its overridden.</summary>
        public static void Register(string id, System.Func<object> ctor) {
            // The indexer adds or replaces, so a second Register with the same id wins; a null id
            // makes the Dictionary throw ArgumentNullException.
            __ctors[id] = ctor;
        }
        
        /// <summary>Removes a constructor for the given RTTI identifier if it exists. 
        ///            Safe to call even if no constructor has been registered 
        ///            for the given identifier.</summary>
        public static void Unregister(string id) {
            __ctors.Remove(id);
        }
        
        /// <summary>Creates a new instance of some class of the 'AbstractCouponData' interface</summary>
        /// <param name="id">the fully qualified class name</param>
        /// <returns>a new instance of the specific class</returns>
        public static object CreateInstance(string id) {
            System.Func<object> ctor;
            // An unknown id throws a plain System.Exception naming the id. A known id runs its
            // factory, and factories added by the static constructor return a new object on each
            // call.
            if ((__ctors.TryGetValue(id, out ctor) == false)) {
                throw new System.Exception(("Unknown class name: " 
                                + (id + " for interface AbstractCouponData.")));
            }
            return ctor();
        }
    }
    
    public class AbstractCouponDataStruct_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AbstractCouponDataStruct> {
        
        public AbstractCouponDataStruct_JsonNetConverter() {
        }
        
        /// <summary>
        /// Writes name, code, goods, claims and disabled every time, with a null string becoming
        /// JSON null. validTill, validFrom and message are left out entirely when null, and
        /// ReadJson treats a missing key the same as an explicit null.
        /// </summary>
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AbstractCouponDataStruct v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            if ((v.ValidTill.HasValue == true)) {
                writer.WritePropertyName("validTill");
                // The format follows the DateTime's Kind: Utc values use TsuDefault, while Local
                // and Unspecified values use TszDefault.
                writer.WriteValue(v.ValidTill.Value.ToString((v.ValidTill.Value.Kind == System.DateTimeKind.Utc) 
                                    ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            }
            if ((v.ValidFrom.HasValue == true)) {
                writer.WritePropertyName("validFrom");
                writer.WriteValue(v.ValidFrom.Value.ToString((v.ValidFrom.Value.Kind == System.DateTimeKind.Utc) 
                                    ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            }
            writer.WritePropertyName("code");
            writer.WriteValue(v.Code);
            writer.WritePropertyName("goods");
            writer.WriteStartArray();
            foreach (ItemUnit _elem in v.Goods) {
                // Each element goes through the serializer, so the converter registered for
                // ItemUnit decides its shape.
                serializer.Serialize(writer, _elem);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("claims");
            writer.WriteValue(v.Claims);
            if ((v.Message != null)) {
                writer.WritePropertyName("message");
                writer.WriteValue(v.Message);
            }
            writer.WritePropertyName("disabled");
            writer.WriteValue(v.Disabled);
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Loads the whole object first and then pulls fields by name, so key order in the input
        /// does not matter. The three optional fields default to null when absent or null, while
        /// goods, name, code, claims and disabled are read without such checks. For example
        /// {"name":"A","code":"X","goods":[],"claims":3,"disabled":false} yields Claims 3, an empty
        /// Goods list, and null dates and message.
        /// </summary>
        public override AbstractCouponDataStruct ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AbstractCouponDataStruct existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            Newtonsoft.Json.Linq.JObject jsonObject;
            jsonObject = JObject.Load(reader);
            System.Nullable<System.DateTime> validTill;
            validTill = default(System.Nullable<System.DateTime>);
            if (((jsonObject["validTill"] != null) 
                        && (jsonObject["validTill"].Type != Newtonsoft.Json.Linq.JTokenType.Null))) {
                // Both date fields are parsed with the single Tsz format and the invariant
                // culture; ParseExact throws FormatException on text that does not match.
                validTill = System.DateTime.ParseExact(jsonObject["validTill"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture);
            }
            System.Nullable<System.DateTime> validFrom;
            validFrom = default(System.Nullable<System.DateTime>);
            if (((jsonObject["validFrom"] != null) 
                        && (jsonObject["validFrom"].Type != Newtonsoft.Json.Linq.JTokenType.Null))) {
                validFrom = System.DateTime.ParseExact(jsonObject["validFrom"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture);
            }
            System.Collections.Generic.List<ItemUnit> goods;
            goods = new System.Collections.Generic.List<ItemUnit>();
            // goods must be present and must be an array: if it is absent the foreach over null
            // throws NullReferenceException, and any other token type makes the cast throw
            // InvalidCastException.
            foreach (Newtonsoft.Json.Linq.JToken _elemJson in ((Newtonsoft.Json.Linq.JArray)(jsonObject["goods"]))) {
                ItemUnit _elem;
                _elem = serializer.Deserialize<ItemUnit>(_elemJson.CreateReader());
                goods.Add(_elem);
            }
            string message;
            message = null;
            if (((jsonObject["message"] != null) 
                        && (jsonObject["message"].Type != Newtonsoft.Json.Linq.JTokenType.Null))) {
                message = jsonObject["message"].Value<string>();
            }
            return new AbstractCouponDataStruct(jsonObject["name"].Value<string>(), validTill, validFrom, jsonObject["code"].Value<string>(), goods, jsonObject["claims"].Value<long>(), message, jsonObject["disabled"].Value<bool>());
        }
    }
}
