/*
 * Holds the SDK's configuration, whose one setting is an optional OneSignal section, and converts
 * it to and from JSON. The converter writes {"oneSignal": {...}} when the section is set and {}
 * when it is null. Reading treats a missing key and a JSON null the same way, so a null section
 * round-trips through the empty object.
 */
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;
namespace Net.Sylerex.Services.Sonar
{
    // Represents the configuration for Sonar SDK to operate.
    [JsonConverter(typeof(SonarConfiguration_JsonNetConverter))]
    public class SonarConfiguration
    {

        // Constructors

        public SonarConfiguration() { }

        /// <summary>
        /// Stores the section as given. A null argument leaves the configuration with no OneSignal
        /// section, which WriteJson then omits.
        /// </summary>
        public SonarConfiguration(OneSignalConfiguration oneSignal) { this.OneSignal = oneSignal; }


        /// <summary>
        /// RTTI_FULLCLASSNAME is RTTI_PACKAGE, a dot and RTTI_CLASSNAME:
        /// "net.sylerex.services.sonar" + "." + "SonarConfiguration".
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar";
        public static readonly string RTTI_CLASSNAME = "SonarConfiguration";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.SonarConfiguration";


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
        // Optional configuration for OneSignal to operate.
        public OneSignalConfiguration OneSignal { get; set; }

    }
    // JsonConverter
    public class SonarConfiguration_JsonNetConverter : IRT.Marshaller.JsonNetConverter<SonarConfiguration>
    {

        public override void WriteJson(JsonWriter writer, SonarConfiguration v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // Omitting the key instead of writing null makes an unset section serialize as {}.
            if (v.OneSignal != null)
            {
                writer.WritePropertyName("oneSignal");
                // The serializer produces the section's own JSON form, including any converter
                // attached to OneSignalConfiguration.
                serializer.Serialize(writer, v.OneSignal);
            }
            writer.WriteEndObject();
        }
        public override SonarConfiguration ReadJson(JsonReader reader, Type objectType, SonarConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);

            var oneSignal = (OneSignalConfiguration)null;
            // Both checks are needed: the indexer returns null for a missing key, while an
            // explicit null arrives as a token of type Null.
            if (jo["oneSignal"] != null && jo["oneSignal"].Type != JTokenType.Null)
            {
                oneSignal = serializer.Deserialize<OneSignalConfiguration>(jo["oneSignal"].CreateReader());
            }

            // Keys other than "oneSignal" are ignored, so unknown settings in the input are
            // dropped.
            return new SonarConfiguration(
              oneSignal: oneSignal
            );
        }
    }
}
