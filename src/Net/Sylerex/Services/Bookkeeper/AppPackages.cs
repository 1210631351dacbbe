/*
 * Carries a list of MultiStorePackage entries together with the time the list was last updated,
 * and converts it to and from JSON with a Json.NET converter. The type has the same three RTTI
 * name methods as the other types here, but it is not declared as IRT.IRTTI and has no base
 * interface. The converter writes updatedAt as a formatted string and hands each list element to
 * the serializer. Reading reverses that and builds a new list.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [Newtonsoft.Json.JsonConverterAttribute(typeof(AppPackages_JsonNetConverter))]
    public class AppPackages {
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        
        public static readonly string RTTI_CLASSNAME = "AppPackages";
        
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.AppPackages";
        
        public AppPackages() {
            // An empty list lets WriteJson enumerate All on a default-built object.
            this.All = new System.Collections.Generic.List<MultiStorePackage>();
        }
        
        /// <summary>
        /// all is stored by reference and should not be null, since WriteJson enumerates it.
        /// </summary>
        public AppPackages(System.DateTime updatedAt, System.Collections.Generic.List<MultiStorePackage> all) {
            this.UpdatedAt = updatedAt;
            this.All = all;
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
        
        public System.DateTime UpdatedAt {
            get;
            set;
        }
        
        public System.Collections.Generic.List<MultiStorePackage> All {
            get;
            set;
        }
    }
    
    public class AppPackages_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AppPackages> {
        
        public AppPackages_JsonNetConverter() {
        }
        
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AppPackages v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("updatedAt");
            // Utc times use TsuDefault and all others TszDefault; ReadJson parses either one with
            // Tsz.
            writer.WriteValue(v.UpdatedAt.ToString((v.UpdatedAt.Kind == System.DateTimeKind.Utc) 
                                ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("all");
            writer.WriteStartArray();
            foreach (MultiStorePackage _elem in v.All) {
                // Each MultiStorePackage is serialized by the converter registered for that type.
                serializer.Serialize(writer, _elem);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }
        
        public override AppPackages ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AppPackages existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            Newtonsoft.Json.Linq.JObject jsonObject;
            jsonObject = JObject.Load(reader);
            System.Collections.Generic.List<MultiStorePackage> all;
            all = new System.Collections.Generic.List<MultiStorePackage>();
            // all must be present and must be a JSON array: if it is absent the foreach over null
            // throws NullReferenceException, and any other token type makes the cast throw
            // InvalidCastException. An empty array gives an empty list.
            foreach (Newtonsoft.Json.Linq.JToken _elemJson in ((Newtonsoft.Json.Linq.JArray)(jsonObject["all"]))) {
                MultiStorePackage _elem;
                _elem = serializer.Deserialize<MultiStorePackage>(_elemJson.CreateReader());
                all.Add(_elem);
            }
            // updatedAt is parsed only after the list is built, using ParseExact with Tsz and the
            // invariant culture.
            return new AppPackages(System.DateTime.ParseExact(jsonObject["updatedAt"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture), all);
        }
    }
}
