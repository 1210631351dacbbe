/*
 * Wraps a single UpdatedAt time and writes and reads it as a one-field JSON object through the
 * Json.NET converter named by the attribute.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [Newtonsoft.Json.JsonConverterAttribute(typeof(AppPackagesCheck_JsonNetConverter))]
    public class AppPackagesCheck {
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        
        public static readonly string RTTI_CLASSNAME = "AppPackagesCheck";
        
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.AppPackagesCheck";
        
        /// <summary>
        /// Leaves UpdatedAt at default(DateTime), whose Kind is Unspecified, so WriteJson formats
        /// it with TszDefault.
        /// </summary>
        public AppPackagesCheck() {
        }
        
        public AppPackagesCheck(System.DateTime updatedAt) {
            this.UpdatedAt = updatedAt;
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
    }
    
    public class AppPackagesCheck_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AppPackagesCheck> {
        
        public AppPackagesCheck_JsonNetConverter() {
        }
        
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AppPackagesCheck v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("updatedAt");
            // The format depends on Kind: Utc gives TsuDefault, while Local or Unspecified gives
            // TszDefault.
            writer.WriteValue(v.UpdatedAt.ToString((v.UpdatedAt.Kind == System.DateTimeKind.Utc) 
                                ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WriteEndObject();
        }
        
        public override AppPackagesCheck ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AppPackagesCheck existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            Newtonsoft.Json.Linq.JObject jsonObject;
            jsonObject = JObject.Load(reader);
            // A missing updatedAt fails here, and so does text that does not fit Tsz under the
            // invariant culture, which makes ParseExact throw FormatException.
            return new AppPackagesCheck(System.DateTime.ParseExact(jsonObject["updatedAt"].Value<string>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
