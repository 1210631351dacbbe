/*
 * Adds an Updated timestamp to BaseConfigRoot. ToJObject writes it as "$updated", and
 * ProcessRejections restores it from the rejections dictionary it is handed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles;
using System;
using System.Collections.Generic;

namespace SyleRex.TG.Bundles.Config
{
    [JsonConverter(typeof(ConfigRootBasedConverter<ConfigRoot>))]
    public class ConfigRoot : BaseConfigRoot
    {
        public ConfigRoot()
        {
        }

        public DateTime Updated;

        public override JObject ToJObject()
        {
            JObject jObject = base.ToJObject();
            jObject.Add("$updated", Updated);
            return jObject;
        }

        public override void ProcessRejections(Dictionary<string, JToken> rejections)
        {
            foreach (KeyValuePair<string, JToken> pair in rejections)
            {
                // Either key spelling is accepted and the first match wins. The cast from JToken
                // throws if the value cannot be read as a date.
                if (pair.Key == "Updated" || pair.Key == "$updated")
                {
                    Updated = (DateTime)pair.Value;
                    break;
                }
            }
        }
    }
}
