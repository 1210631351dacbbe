using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Json;

namespace SyleRex.TG.Bundles.Experiments
{
    /// <summary>
    /// An experiment as its bundle's config.json describes it: whom it targets, its variants and
    /// their treatments of the config, and who is whitelisted to which variant.
    /// </summary>
    [JsonConverter(typeof(ExperimentConverter))]
    public class Experiment
    {
        public int Id;
        public int AppId;
        public int CreatorId;
        public string FingerprintId;
        public string Name;
        public string FormatVersion;
        public DateTime Updated;
        public ExperimentTargetSettings Target;
        public ExperimentGeneralSettings General;
        public List<ExperimentVariant> Variants = new List<ExperimentVariant>();
        public List<ExperimentWhitelist> Whitelist = new List<ExperimentWhitelist>();
        public List<ExperimentTrackingData> Tracking = new List<ExperimentTrackingData>();
    }

    /// <summary>
    /// What the experiment changes: the config of a version, or a game event.
    /// </summary>
    [JsonConverter(typeof(ExperimentTargetConverter))]
    public class ExperimentTargetSettings
    {
        public ExperimentTarget Target;
        public int ConfigVersion;
        public int EventId;

        /// <summary>
        /// Whether an experiment of this target may be (re)applied by an update of that kind.
        /// </summary>
        public bool CanBeUpdated(UpdateExperimentsType updateType)
        {
            switch (updateType)
            {
                case UpdateExperimentsType.OnlyConfig: return Target == ExperimentTarget.Config;
                case UpdateExperimentsType.OnlyGameEvents: return Target == ExperimentTarget.Event;
                default: return true;
            }
        }
    }

    public class ExperimentGeneralSettings
    {
        [JsonProperty("startDate")] public DateTime StartDate;
        [JsonProperty("endDate")] public DateTime EndDate;
        [JsonProperty("exposure")] public float Exposure;
        [JsonProperty("deterministicVariant")] public bool DeterministicVariant;
        [JsonProperty("exclusion")] public List<int> Exclusion = new List<int>();
        [JsonProperty("minVersion")] public string MinVersion;
        [JsonProperty("metaData")] public List<ExperimentMeta> MetaData = new List<ExperimentMeta>();
        [JsonProperty("segments")] public List<ExperimentSegment> Segments = new List<ExperimentSegment>();
        [JsonProperty("targetSegmentStructure"), JsonConverter(typeof(ConditionStuctureParser))] public BaseExpression TargetSegment;
    }

    [JsonConverter(typeof(ExperimentVariantConverter))]
    public class ExperimentVariant
    {
        public int Id;
        public string Name;
        public bool Active;
        public float Distribution;
        public List<ExperimentTreatment> Treatments = new List<ExperimentTreatment>();
    }

    /// <summary>
    /// One change of the config made by a variant: the values at Path.
    /// </summary>
    [JsonConverter(typeof(ExperimentTreatmentConverter))]
    public class ExperimentTreatment
    {
        public string Path;
        public ConfigDataType Type;
        public ConfigVariable[] Values;

        public ExperimentTreatment() { }

        public ExperimentTreatment(string path, ConfigDataType type, ConfigVariable[] values)
        {
            Path = path;
            Type = type;
            Values = values;
        }
    }

    /// <summary>
    /// A player put into a variant (and segment) by their id.
    /// </summary>
    public class ExperimentWhitelist
    {
        [JsonProperty("users")] public List<string> Users = new List<string>();
        [JsonProperty("variant")] public int Variant;
        [JsonProperty("segment")] public string Segment;
    }

    public class ExperimentTrackingData
    {
        [JsonProperty("event")] public string Event;
        [JsonProperty("data")] public JObject Data;
    }

    public class ExperimentsControllerState : Mediator.Controller.BaseControllerState
    {
        public List<ExperimentData> Participations = new List<ExperimentData>();
        public List<long> DownloadedExperiments = new List<long>();
    }
}

namespace SyleRex.TG
{
    public class ExperimentMeta
    {
        [JsonProperty("key")] public string Key;
        [JsonProperty("value")] public string Value;
    }
}

namespace SyleRex.TG.Bundles
{
    /// <summary>
    /// The player's participation in one experiment, kept in the controller's state.
    /// </summary>
    public class ExperimentData
    {
        [JsonIgnore] public Experiment Experiment;
        [JsonIgnore] public List<ManifestFile> UsedFiles;

        public int ExperimentId;
        public ParticipationEnum Participation;
        public int VariantId;
        public string SegmentId;
        public DateTime ExperimentUpdateTime;
        public DateTime ParticipationStartTime;
        public bool IsDeletedFromServer;

        public ExperimentData() { }

        public ExperimentData(Experiment experiment)
        {
            Experiment = experiment;
            ExperimentId = experiment.Id;
            Participation = ParticipationEnum.NotDefined;
            ExperimentUpdateTime = experiment.Updated;
            ParticipationStartTime = DateTime.MinValue;
        }
    }

    /// <summary>
    /// An experiment of the server's list: its id, when it changed and when it ends.
    /// </summary>
    public struct ExperimentDescription : IBundleEntityDescription
    {
        [JsonProperty("ID")] private readonly long id;
        [JsonProperty("UpdatedAt")] public readonly DateTime UpdatedAt;
        [JsonProperty("EndsAt")] public readonly DateTime EndsAt;

        [JsonConstructor]
        public ExperimentDescription(long id, DateTime updatedAt, DateTime endsAt)
        {
            this.id = id;
            UpdatedAt = updatedAt;
            EndsAt = endsAt;
        }

        public long Id => id;
    }
}
