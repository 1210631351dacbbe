/*
 * Typed view over one game event's configuration tree, plus the small description read from the
 * remote event list. GameEvent's properties look up settings under the "general" section by path
 * on every access, and dates are converted according to the event's device-time flag.
 * GameEventDescription carries only an id, an update time and an end time. Its converter reads it
 * from JSON but does not support writing.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Mediator.Controller;
using static SyleRex.TG.Mediator.Leaderboard;

namespace SyleRex.TG.Bundles.Events
{
    [JsonConverter(typeof(ConfigRootBasedConverter<GameEvent>))]    
    public class GameEvent : BaseConfigRoot
    {
        /// <summary>
        /// Uses the tolerant lookup, so a missing "general.leaderboard" entry yields null instead
        /// of going through FindByPath like the properties below.
        /// </summary>
        public string LeaderboardId
        {
            get
            {
                var leaderboardIdConfig = TryFindByPath<ConfigText>("general.leaderboard");
                return leaderboardIdConfig?.Value;
            }
        }

        public int AppId => FindByPath<ConfigNumber>("general.appId").ValueInt;
        public bool UseDeviceTime => FindByPath<ConfigBool>("general.useDeviceTime").Value;
        public int CreatorId => FindByPath<ConfigNumber>("general.creatorId").ValueInt;
        public int Duration => FindByPath<ConfigNumber>("general.duration").ValueInt;
        public bool UseDuration => FindByPath<ConfigBool>("general.useFixedDuration").Value;
        /// <summary>
        /// Start and end dates are both read according to UseDeviceTime, so both change meaning
        /// together when that flag changes.
        /// </summary>
        public DateTime StartDate => FindByPath<ConfigText>("general.startDate").AsDateTime(UseDeviceTime);
        public DateTime EndDate => FindByPath<ConfigText>("general.endDate").AsDateTime(UseDeviceTime);
        public bool Exclusive => FindByPath<ConfigBool>("general.exclusive").Value;
        public float Exposure => (float) FindByPath<ConfigNumber>("general.exposure").ValueDouble;
        public int Id => FindByPath<ConfigNumber>("general.id").ValueInt;
        public string MinVersion => FindByPath<ConfigText>("general.minVersion").Value;
        public string Name => FindByPath<ConfigText>("general.name").Value;
        /// <summary>
        /// Passes false whatever UseDeviceTime says, unlike StartDate and EndDate.
        /// </summary>
        public DateTime UpdatedAt => FindByPath<ConfigText>("general.updatedAt").AsDateTime(false);

        public BaseExpression TargetSegment
        {
            get
            {
                var segment = TryFindByPath<ConfigExpression>("general.targetSegment");

                // Returns null when the event has no target segment, and the controller then skips
                // the segment check.
                return segment == null ? null : segment.ConditionFormula;
            }
        }

        /// <summary>
        /// Returns null unless both an override index and a non-empty segment list exist. An index
        /// outside the list falls back to the first segment. With three segments, an override of 5
        /// or -1 returns Segments[0], while 2 returns Segments[2].
        /// </summary>
        public LeaderboardSegmentation LeaderboardSegmentation
        {
            get
            {
                var overrideSegmentationIdConfig = TryFindByPath<ConfigNumber>("general.leaderboardSegmentationOverride");
                if (overrideSegmentationIdConfig == null)
                {
                    return null;
                }

                var segmentsConfig = TryFindByPath<ConfigLeaderboardSegments>("general.leaderboardSegmentation");
                if (segmentsConfig == null)
                {
                    return null;
                }

                if (segmentsConfig.Segments.Count == 0)
                {
                    return null;
                }

                if (overrideSegmentationIdConfig.ValueInt < 0 || overrideSegmentationIdConfig.ValueInt >= segmentsConfig.Segments.Count)
                {
                    return segmentsConfig.Segments[0];
                }

                return segmentsConfig.Segments[overrideSegmentationIdConfig.ValueInt];
            }
        }
        
        /// <summary>
        /// A plain field rather than a config lookup. When it is true, the controller re-evaluates
        /// mutation segments instead of replaying cached results.
        /// </summary>
        public bool AllowDynamicMutations;
    }

    [Serializable]
    [JsonConverter(typeof(ExperimentDescriptionJsonNetConverter))]
    public struct GameEventDescription : IBundleEntityDescription
    {
        private readonly long id;
        public readonly DateTime UpdatedAt;
        public readonly DateTime EndsAt;

        public GameEventDescription(long id, DateTime updatedAt, DateTime endsAt)
        {
            this.id = id;
            UpdatedAt = updatedAt;
            EndsAt = endsAt;
        }

        public long Id => id;
    }

    public class ExperimentDescriptionJsonNetConverter : JsonNetConverter<GameEventDescription>
    {
        public override void WriteJson(JsonWriter writer, GameEventDescription value, JsonSerializer serializer)
        {
            // Writing is not supported: WriteJson throws NotSupportedException.
            throw new NotSupportedException();
        }

        public override GameEventDescription ReadJson(JsonReader reader, Type objectType, GameEventDescription existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            // Expects the keys "ID", "UpdatedAt" and "EndsAt" in each object.
            var jo = JObject.Load(reader);
            var id = jo["ID"].Value<long>();
            var updatedAt = jo["UpdatedAt"].Value<DateTime>();
            var endsAt = jo["EndsAt"].Value<DateTime>();
            return new GameEventDescription(id, updatedAt, endsAt);
        }
    }
}
