/*
 * Concrete configuration root that adds a numeric version and an update time, read from and
 * written to the "$version" and "$updated" JSON fields, and accepts format versions up to 1.1.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Experiments;

namespace SyleRex.TG.Bundles.Config
{
    [JsonConverter(typeof(BaseConfigRootConverter<Configuration>))]
    public class Configuration : BaseConfiguration
    {
        private const string VERSION = "$version";
        private const string UPDATED = "$updated";

        private static readonly Version maxFormatVersion = new Version(1, 1);

        public long Version;
        public DateTime Updated;

        public Configuration()
        {
        }

        public override Version MaxFormatVersion
        {
            get { return maxFormatVersion; }
        }

        /// <summary>
        /// Missing fields leave the current values unchanged; a token that cannot convert to
        /// DateTime or long makes the explicit cast throw.
        /// </summary>
        public override void ProcessSpecificFields(JObject config)
        {
            JToken updated = config[UPDATED];
            if (updated != null)
            {
                Updated = (DateTime) updated;
            }

            JToken version = config[VERSION];
            if (version != null)
            {
                Version = (long) version;
            }
        }

        public override void SerializeAdditionalFields(JsonWriter writer, JsonSerializer serializer)
        {
            // Both fields are always written, even when they were never read, so defaults are
            // written as they stand.
            writer.WritePropertyName(UPDATED);
            writer.WriteValue(Updated);

            writer.WritePropertyName(VERSION);
            writer.WriteValue(Version);
        }
    }
}
