/*
 * Holds an experiment's settings as read by Newtonsoft.Json, with each field bound to the named
 * JSON key. MetaData and Segments start as empty lists, so a document that omits those keys leaves
 * them empty. Exclusion has no initializer and stays null when omitted.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Json;


namespace SyleRex.TG.Bundles.Experiments
{
    public class ExperimentSettings
    {
        [JsonProperty("metaData")]
        public List<ExperimentKeyValue> MetaData = new List<ExperimentKeyValue>();

        [JsonProperty("endDate")]
        public DateTime EndDate;

        [JsonProperty("exclusion")]
        public List<int> Exclusion;

        [JsonProperty("exposure")]
        public float Exposure;

        [JsonProperty("minVersion")]
        public string MinVersion;

        [JsonProperty("segments")]
        public List<ExperimentSegment> Segments = new List<ExperimentSegment>();

        [JsonProperty("startDate")]
        public DateTime StartDate;

        /// <summary>
        /// This key is read through ConditionStuctureParser instead of default deserialization,
        /// producing a BaseConditionStructure.
        /// </summary>
        [JsonProperty("targetSegmentStructure"), JsonConverter(typeof(ConditionStuctureParser))]
        public BaseConditionStructure TargetSegment;
    }
}
