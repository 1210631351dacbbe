/*
 * Turns one experiment JSON object into an Experiment, reading scalar fields by direct cast and
 * handing the nested target, general settings, tracking list, variants and whitelists to ToObject.
 * CanWrite is false, so the serializer uses this converter only for reading. A JSON null yields a
 * null Experiment; variants and whitelists are optional arrays, while every other key is read
 * without a presence check.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG.Bundles.Experiments
{
    public class ExperimentConverter : JsonNetConverter<Experiment>
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson( JsonWriter writer, Experiment value, JsonSerializer serializer )
        {
            throw new NotImplementedException();
        }

        public override Experiment ReadJson( JsonReader reader, Type objectType, Experiment existingValue, bool hasExistingValue, JsonSerializer serializer )
        {
            if ( reader.TokenType == JsonToken.Null )
            {
                return null;
            }

            // Loading the whole object first lets each field be picked by key, whatever order the
            // keys appear in.
            JObject jObject = JObject.Load( reader );

            var exp = new Experiment()
            {
                Target = jObject["target"].ToObject<ExperimentTargetSettings>(),
                Id = (int)jObject["id"],
                AppId = (int)jObject["appId"],
                CreatorId = (int)jObject["creatorId"],
                FingerprintId = (string)jObject["fingerprintId"],
                Name = (string)jObject["name"],
                General = jObject["general"].ToObject<ExperimentGeneralSettings>(),
                Tracking = jObject["tracking"].ToObject<System.Collections.Generic.List<ExperimentTrackingData>>(),
                FormatVersion = (string)jObject["$formatVersion"],
                Updated = (DateTime)jObject["updatedAt"]
            };

            // The as-cast gives null both when "variants" is absent and when it is not an array,
            // so either case leaves Variants as the new Experiment holds it; otherwise elements
            // are converted and appended in array order.
            var variantsArray = jObject["variants"] as JArray;
            if ( variantsArray != null )
            {
                foreach ( JToken variant in variantsArray )
                {
                    exp.Variants.Add( variant.ToObject<ExperimentVariant>() );
                }
            }

            // Same rule as for variants: without an array, Whitelist keeps whatever value the
            // Experiment initializer left.
            var whitelistsArray = jObject["whitelists"] as JArray;
            if ( whitelistsArray != null )
            {
                exp.Whitelist = whitelistsArray.ToObject<System.Collections.Generic.List<ExperimentWhitelist>>();
            }

            return exp;
        }
    }
}
