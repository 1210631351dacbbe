/*
 * Reads an experiment target object, choosing between a config target and a game-event target from
 * its "target" string and then reading only the id that kind needs; writing is switched off
 * through CanWrite.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Experiments
{
    public class ExperimentTargetConverter : JsonNetConverter<ExperimentTargetSettings>
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson( JsonWriter writer, ExperimentTargetSettings value, JsonSerializer serializer )
        {
            throw new NotImplementedException();
        }

        public override ExperimentTargetSettings ReadJson( JsonReader reader, Type objectType, ExperimentTargetSettings existingValue, bool hasExistingValue, JsonSerializer serializer )
        {
            JToken jToken = JToken.ReadFrom( reader );
            var targetSettings = new ExperimentTargetSettings();
            // Only the exact string "config" selects Config; any other value, including a missing
            // key, selects Event, e.g. {"target":"event","eventId":7} gives EventId 7.
            targetSettings.Target = (string)jToken["target"] == "config" ? ExperimentTarget.Config : ExperimentTarget.Event;
            if ( targetSettings.Target == ExperimentTarget.Config )
            {
                // For {"target":"config","version":3} ConfigVersion becomes 3 and EventId is not
                // set.
                targetSettings.ConfigVersion = (int)jToken["version"];
            }
            else
            {
                targetSettings.EventId = (int)jToken["eventId"];
            }
            return targetSettings;
        }
    }
}
