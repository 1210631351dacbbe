/*
 * Holds the settings for verifying Amazon payments, a verification URI plus a developer secret, as
 * a VerificationConfig. A Json.NET converter writes and reads both fields by name. Only
 * VerificationUri belongs to VerificationConfig, so the two conversion methods carry that field
 * alone.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [Newtonsoft.Json.JsonConverterAttribute(typeof(AmazonPaymentServiceConfig_JsonNetConverter))]
    public class AmazonPaymentServiceConfig : VerificationConfig, IRT.IRTTI {
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        
        public static readonly string RTTI_CLASSNAME = "AmazonPaymentServiceConfig";
        
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.AmazonPaymentServiceConfig";
        
        public AmazonPaymentServiceConfig() {
        }
        
        public AmazonPaymentServiceConfig(string verificationUri, string developerSecret) {
            this.VerificationUri = verificationUri;
            this.DeveloperSecret = developerSecret;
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
        
        public string VerificationUri {
            get;
            set;
        }
        
        public string DeveloperSecret {
            get;
            set;
        }
        
        /// <summary>
        /// The returned VerificationConfigStruct holds VerificationUri only; DeveloperSecret is not
        /// carried into it.
        /// </summary>
        public VerificationConfig ToVerificationConfig() {
            VerificationConfigStruct _v = new VerificationConfigStruct();
            _v.VerificationUri = this.VerificationUri;
            return _v;
        }
        
        /// <summary>
        /// Replaces VerificationUri and leaves DeveloperSecret as it was.
        /// </summary>
        public void LoadVerificationConfig(VerificationConfig value) {
            this.VerificationUri = value.VerificationUri;
        }
    }
    
    public class AmazonPaymentServiceConfig_JsonNetConverter : IRT.Marshaller.JsonNetConverter<AmazonPaymentServiceConfig> {
        
        public AmazonPaymentServiceConfig_JsonNetConverter() {
        }
        
        /// <summary>
        /// Both keys are always written, as JSON null when the property is null.
        /// </summary>
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, AmazonPaymentServiceConfig v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("verificationUri");
            writer.WriteValue(v.VerificationUri);
            writer.WritePropertyName("developerSecret");
            writer.WriteValue(v.DeveloperSecret);
            writer.WriteEndObject();
        }
        
        public override AmazonPaymentServiceConfig ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, AmazonPaymentServiceConfig existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            Newtonsoft.Json.Linq.JObject jsonObject;
            jsonObject = JObject.Load(reader);
            // Both values are taken by name with no presence check and passed in the constructor's
            // argument order.
            return new AmazonPaymentServiceConfig(jsonObject["verificationUri"].Value<string>(), jsonObject["developerSecret"].Value<string>());
        }
    }
}
