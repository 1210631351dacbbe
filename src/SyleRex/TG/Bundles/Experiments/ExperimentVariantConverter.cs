/*
 * Reads an experiment variant: id, active flag, distribution and name by direct cast, then builds
 * each treatment through ExperimentElementsFactory.CreateTreatment; writing is switched off
 * through CanWrite.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG.Bundles.Experiments
{
    public class ExperimentVariantConverter : JsonNetConverter<ExperimentVariant>
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override ExperimentVariant ReadJson( JsonReader reader, Type objectType, ExperimentVariant existingValue, bool hasExistingValue, JsonSerializer serializer )
        {
            JObject jObject = JObject.Load( reader );
            
            var variant = new ExperimentVariant()
            {
                Id = (int)jObject["id"],
                Active = (bool)jObject["active"],
                Distribution = (float)jObject["distribution"],
                Name = (string)jObject["name"]
            };
            
            // "treatments" is expected to be an array here: the direct cast has no fallback for a
            // missing key, unlike the optional arrays read for the experiment itself.
            var treatmentsArray = (JArray)jObject["treatments"];
            foreach ( JToken token in treatmentsArray )
            {
                // Treatments keep the array order, one entry per element, with the concrete type
                // chosen by the factory from the token.
                variant.Treatments.Add( ExperimentElementsFactory.CreateTreatment( token ) );
            }
            
            return variant;
        }

        public override void WriteJson( JsonWriter writer, ExperimentVariant value, JsonSerializer serializer )
        {
            throw new NotImplementedException();
        }
    }
}
