/*
 * Describes how a leaderboard is configured and the errors raised around leaderboard lookups. The
 * data model is the Leaderboard class, whose JSON goes through LeaderboardParser; its nested enums
 * carry Description strings that act as wire names. Capacity and segmentation are small class
 * hierarchies, and each subclass reports its kind through an abstract SlicingType or Type property
 * so callers can switch on it and then cast. Segmentation objects are built from a JToken by
 * CreateFromJToken. That method picks the subclass from the "type" field and copies that
 * subclass's own fields out of the token.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Extensions;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;
using LeaderboardCapacity = SyleRex.TG.Mediator.Leaderboard.LeaderboardCapacity;
using LeaderboardSegmentation = SyleRex.TG.Mediator.Leaderboard.LeaderboardSegmentation;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.ComponentModel;
using StringUtils = SyleRex.TG.Tools.StringUtils;
using System.Text;

namespace SyleRex.TG.Mediator
{
    public class IncorrectLeaderboardSetupException : Exception
    {
        public IncorrectLeaderboardSetupException()
        {
        }

        public IncorrectLeaderboardSetupException(string message) : base(message)
        {
        }
    }

    public class LeaderboardNotAvailableException : Exception
    {
        public LeaderboardNotAvailableException()
        {
        }

        public LeaderboardNotAvailableException(string message) : base(message)
        {
        }
    }
    
    public class LeaderboardNotExistsException : Exception
    {
        /// <summary>
        /// The argument is placed into a fixed "Cannot find leaderboard with id" text, so callers
        /// pass the bare id rather than a full sentence.
        /// </summary>
        public LeaderboardNotExistsException(string message) : base(
            StringUtils.Format("Cannot find leaderboard with id \"{0}\"!", message)
        )
        {
        }

        public LeaderboardNotExistsException()
        {
        }
    }
    
    public class UserNotExistsException : Exception
    {
        /// <summary>
        /// Both Guids are written with the default Guid.ToString format, the hyphenated 32-digit
        /// form.
        /// </summary>
        public UserNotExistsException(Guid userId, Guid leaderboardId) : base(
            StringUtils.Format("Cannot find user with id \"{0}\" for leaderboard with \"{1}\"!",
                userId.ToString(), leaderboardId.ToString())
        )
        {
        }

        public UserNotExistsException()
        {
        }
    }

    /// <summary>
    /// Because of this attribute, Newtonsoft hands reading and writing of this class to
    /// LeaderboardParser instead of its default field-by-field mapping.
    /// </summary>
    [JsonConverter(typeof(LeaderboardParser))]
    public class Leaderboard
    {
        public Guid Id;
        public string Name;
        public string Description;
        
        /// <summary>
        /// Starts as an empty dictionary, so it is never null unless it is reassigned.
        /// </summary>
        public Dictionary<string, string> MetaData = new Dictionary<string, string>();
        /// <summary>
        /// Each entry declares one custom per-user field by name and value type, and starts empty.
        /// </summary>
        public List<UserData> CustomUserData = new List<UserData>();
        
        public bool IsCustomFetch;

        /// <summary>
        /// Defaults to true, while every other bool flag on this class defaults to false.
        /// </summary>
        public bool AllowScoreDegradation = true;
        public bool IsEventDriven;

        public ResetPeriodEnum Reset;
        public RankEnum Rank;

        /// <summary>
        /// Both dates are nullable, so a missing start or end stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public LeaderboardDuration Duration;

        public LeaderboardCapacity Capacity;
        public LeaderboardSegmentation Segmentation;
    
        public bool ImmediatelyUploadUserData;
        
        /// <summary>
        /// The Description strings are the lowercase wire names that FromDescription maps back to
        /// enum values, as CreateFromJToken does for SegmentationTypeEnum.
        /// </summary>
        public enum ResetPeriodEnum
        {
            [Description("none")] None,
            [Description("daily")] Daily,
            [Description("weekly")] Weekly,
            [Description("monthly")] Monthly,
            [Description("yearly")] Yearly,
        }

        public enum RankEnum
        {
            [Description("asc")] Ascending,
            [Description("desc")] Descending,
        }

        public enum DataTypeEnum
        {
            [Description("int")] Integer,
            [Description("double")] Double,
            [Description("boolean")] Boolean,
            [Description("string")] String,
            [Description("dateTime")] DateTime
        }

        public class UserData
        {
            public string Name;
            public DataTypeEnum Type;
        }

        public class LeaderboardDuration
        {
            [JsonProperty("startDate")] public DateTime? StartDate;
            [JsonProperty("endDate")] public DateTime? EndDate;
        }

        public enum SlicingTypeEnum
        {
            Bucket,
            Rolling,
            Unlimited
        }

        /// <summary>
        /// Subclasses are told apart through SlicingType: Bucket and Rolling carry a Limit, and
        /// Unlimited carries nothing.
        /// </summary>
        public abstract class LeaderboardCapacity
        {
            public abstract SlicingTypeEnum SlicingType { get; }
        }

        public class LeaderboardBucketCapacity : LeaderboardCapacity
        {
            /// <summary>
            /// The limit is stored as given, with no check for zero or negative values.
            /// </summary>
            public readonly int Limit;

            public LeaderboardBucketCapacity(int limit)
            {
                Limit = limit;
            }

            public override SlicingTypeEnum SlicingType => SlicingTypeEnum.Bucket;
        }

        public class LeaderboardUnlimitedCapacity : LeaderboardCapacity
        {
            public LeaderboardUnlimitedCapacity()
            {
            }

            public override SlicingTypeEnum SlicingType => SlicingTypeEnum.Unlimited;
        }

        public class LeaderboardRollingCapacity : LeaderboardCapacity
        {
            public readonly int Limit;
            /// <summary>
            /// Stored alongside Limit and only exposed here; this class does not interpret it.
            /// </summary>
            public readonly bool LocalFirst;

            public LeaderboardRollingCapacity(int limit, bool localFirst)
            {
                Limit = limit;
                LocalFirst = localFirst;
            }

            public override SlicingTypeEnum SlicingType => SlicingTypeEnum.Rolling;
        }

        /// <summary>
        /// StringEnumConverter together with EnumMember makes JSON hold "none", "custom", "formula"
        /// or "context" instead of numbers, and the Description attributes repeat the same strings
        /// for FromDescription.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum SegmentationTypeEnum
        {
            [Description("none"), EnumMember(Value = "none")]
            None,

            [Description("custom"), EnumMember(Value = "custom")]
            Custom,
            
            [Description("formula"), EnumMember(Value = "formula")]
            Formula,
            
            [Description("context"), EnumMember(Value = "context")]
            Context
        }

        public class LeaderboardSegmentUnit
        {
            [JsonProperty("id")] 
            public string Id;
            [JsonProperty("name")] 
            public string Name;
            [JsonProperty("segment")] 
            public string Segment;
            // parsed version of Segment string 
            [JsonProperty("segmentStructure"), JsonConverter(typeof(ConditionStuctureParser))] 
            public BaseExpression SegmentStructure;
        }

        public abstract class LeaderboardSegmentation
        {
            [JsonProperty("lockSegment")] 
            public bool SegmentLocked;
            [JsonProperty("removeAtSwitch")] 
            public bool RemoveAtSwitch;

            [JsonProperty("type")] 
            public abstract SegmentationTypeEnum Type { get; }

            /// <summary>
            /// A missing token or a JSON null yields LeaderboardDisabledSegmentation; any other
            /// token has its "type" string mapped through FromDescription and is passed to the
            /// two-argument overload.
            /// </summary>
            public static LeaderboardSegmentation CreateFromJToken(Newtonsoft.Json.Linq.JToken segmentation)
            {
                if(segmentation == null || segmentation.Type == Newtonsoft.Json.Linq.JTokenType.Null)
                    return new LeaderboardDisabledSegmentation();

                var segmentationType = segmentation["type"].Value<string>().FromDescription<SegmentationTypeEnum>();
                return CreateFromJToken(segmentation, segmentationType);
            }

            /// <summary>
            /// Each case reads removeAtSwitch and lockSegment, Formula also reads defaultSegmentId
            /// and segments, and Context also reads contextGroup and contextEntry.
            /// SegmentationTypeEnum.None has no case, so a token whose type is "none" reaches
            /// default and throws ArgumentOutOfRangeException; only a null token produces the
            /// disabled segmentation.
            /// </summary>
            public static LeaderboardSegmentation CreateFromJToken(Newtonsoft.Json.Linq.JToken segmentation, SegmentationTypeEnum type)
            {
                switch (type)
                {
                    case SegmentationTypeEnum.Custom:
                        return new LeaderboardSegmentationCustom()
                        {
                            RemoveAtSwitch = segmentation["removeAtSwitch"].Value<bool>(),
                            SegmentLocked = segmentation["lockSegment"].Value<bool>()
                        };
                    case SegmentationTypeEnum.Formula:
                        return new LeaderboardSegmentationFormula()
                        {
                            RemoveAtSwitch = segmentation["removeAtSwitch"].Value<bool>(),
                            SegmentLocked = segmentation["lockSegment"].Value<bool>(),
                            DefaultSegmentId = segmentation["defaultSegmentId"].Value<string>(),
                            Segments = segmentation["segments"].ToObject<List<LeaderboardSegmentUnit>>(),
                        };
                    case SegmentationTypeEnum.Context:
                        return new LeaderboardSegmentationContext()
                        {
                            RemoveAtSwitch = segmentation["removeAtSwitch"].Value<bool>(),
                            SegmentLocked = segmentation["lockSegment"].Value<bool>(),
                            ContextGroup = segmentation["contextGroup"].Value<string>(),
                            ContextEntry = segmentation["contextEntry"].Value<string>(),
                        };
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public class LeaderboardDisabledSegmentation : LeaderboardSegmentation
        {
            public override SegmentationTypeEnum Type => SegmentationTypeEnum.None;
        }

        public class LeaderboardSegmentationCustom : LeaderboardSegmentation
        {
            public override SegmentationTypeEnum Type => SegmentationTypeEnum.Custom;
        }

        public class LeaderboardSegmentationFormula : LeaderboardSegmentation
        {
            [JsonProperty("segments")] 
            public List<LeaderboardSegmentUnit> Segments = new List<LeaderboardSegmentUnit>();
            [JsonProperty("defaultSegmentId")] 
            public string DefaultSegmentId = string.Empty;
            public override SegmentationTypeEnum Type => SegmentationTypeEnum.Formula;

            /// <summary>
            /// Writes one tab-indented "id: segment" line per unit, with no newline after the last
            /// one. For units a with "x&gt;1" and b with "y", the result is "\ta: x&gt;1", a
            /// newline, then "\tb: y". An empty list gives an empty string.
            /// </summary>
            public override string ToString()
            {
                var res = new StringBuilder();
                for (var i = 0; i < Segments.Count; i++)
                {
                    res.AppendFormat("\t{0}: {1}", Segments[i].Id, Segments[i].Segment);
                    if (i != Segments.Count - 1)
                        res.AppendLine();
                }
                return res.ToString();
            }
        }

        public class LeaderboardSegmentationContext : LeaderboardSegmentation
        {
            public string ContextGroup;
            public string ContextEntry;
            
            public override SegmentationTypeEnum Type => SegmentationTypeEnum.Context;

            /// <summary>
            /// Hands group and entry to StringUtils.JoinParams with "." as the separator.
            /// </summary>
            public string GetContextFullPath()
            {
                return StringUtils.JoinParams(".", ContextGroup, ContextEntry);
            }
        }
    }
}
