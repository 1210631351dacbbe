/*
 * Holds one ad set's fields as a mutable object and converts it to and from a JSON object through
 * a Json.NET converter attached by attribute. WriteJson emits every property under a camel-case
 * key, writing lists as arrays, the dictionary as a nested object, the nested list as arrays of
 * arrays, and each enum as its ToString text. ReadJson loads the whole object into a JObject,
 * rebuilds the collections as fresh lists and a fresh dictionary, and turns enum strings back
 * through each enum's helper From method. It then passes all values positionally to the full
 * constructor. The key names and the constructor's argument order must stay in step between the
 * two methods.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Net.Sylerex.Adhawk.Facebook {
    /// <summary>
    /// Json.NET uses FacebookAdSetData_JsonNetConverter wherever this type is serialized, so the
    /// JSON keys and layout come from that converter rather than from the C# property names.
    /// </summary>
    [JsonConverterAttribute(typeof(FacebookAdSetData_JsonNetConverter))]
    public class FacebookAdSetData {
        /// <summary>
        /// These type-name constants are shared by every instance, and the three Get methods below
        /// simply return them.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook";
        public static readonly string RTTI_CLASSNAME = "FacebookAdSetData";
        /// <summary>
        /// Must equal RTTI_PACKAGE + "." + RTTI_CLASSNAME, i.e. "net.sylerex.adhawk.facebook" + "."
        /// + "FacebookAdSetData".
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdSetData";
        public string GetPackageName() {
            return RTTI_PACKAGE;
        }
        public string GetClassName() {
            return RTTI_CLASSNAME;
        }
        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
        /// <summary>
        /// Starts every collection empty rather than null, because WriteJson enumerates
        /// CreativeSequence, TimeBasedAdRotationIntervals, BidInfo, PacingType and
        /// TimeBasedAdRotationIdBlocks without checking them. String properties stay null, and
        /// value types take their defaults: false, 0, and each enum's zero value.
        /// </summary>
        public FacebookAdSetData() {
            CreativeSequence = new List<string>();
            TimeBasedAdRotationIntervals = new List<System.Int64>();
            BidInfo = new Dictionary<string, System.Int64>();
            PacingType = new List<string>();
            TimeBasedAdRotationIdBlocks = new List<List<System.Int64>>();
        }
        /// <summary>
        /// Stores each argument as given, keeping the lists and dictionary by reference, so later
        /// changes the caller makes to them show through. Null collections are accepted here,
        /// although WriteJson enumerates them and needs them non-null. ReadJson calls this
        /// constructor with its arguments in exactly this order, so reordering parameters needs a
        /// matching change there.
        /// </summary>
        public FacebookAdSetData(string budgetRemaining, bool isAutobid, string name, string startTime, string destinationType, string dailyBudget, List<string> creativeSequence, List<System.Int64> timeBasedAdRotationIntervals, bool isAveragePricePacing, OptimizationGoal optimizationGoal, string accountId, ConfiguredStatus configuredStatus, Dictionary<string, System.Int64> bidInfo, BillingEvent billingEvent, string endTime, string createdTime, string id, System.Int64 lifetimeImps, bool useNewAppClick, Status status, string lifetimeBudget, string instagramActorId, List<string> pacingType, List<List<System.Int64>> timeBasedAdRotationIdBlocks, string sourceAdsetId, string updatedTime, bool recurringBudgetSemantics, string rfPredictionId, string campaignId, bool rtbFlag, System.Int64 bidAmount, EffectiveStatus effectiveStatus) {
            BudgetRemaining = budgetRemaining;
            IsAutobid = isAutobid;
            Name = name;
            StartTime = startTime;
            DestinationType = destinationType;
            DailyBudget = dailyBudget;
            CreativeSequence = creativeSequence;
            TimeBasedAdRotationIntervals = timeBasedAdRotationIntervals;
            IsAveragePricePacing = isAveragePricePacing;
            OptimizationGoal = optimizationGoal;
            AccountId = accountId;
            ConfiguredStatus = configuredStatus;
            BidInfo = bidInfo;
            BillingEvent = billingEvent;
            EndTime = endTime;
            CreatedTime = createdTime;
            Id = id;
            LifetimeImps = lifetimeImps;
            UseNewAppClick = useNewAppClick;
            Status = status;
            LifetimeBudget = lifetimeBudget;
            InstagramActorId = instagramActorId;
            PacingType = pacingType;
            TimeBasedAdRotationIdBlocks = timeBasedAdRotationIdBlocks;
            SourceAdsetId = sourceAdsetId;
            UpdatedTime = updatedTime;
            RecurringBudgetSemantics = recurringBudgetSemantics;
            RfPredictionId = rfPredictionId;
            CampaignId = campaignId;
            RtbFlag = rtbFlag;
            BidAmount = bidAmount;
            EffectiveStatus = effectiveStatus;
        }
        /// <summary>
        /// Budget and time values are kept as strings and copied to and from JSON without any
        /// parsing or validation.
        /// </summary>
        public string BudgetRemaining {
            get;
            set;
        }
        public bool IsAutobid {
            get;
            set;
        }
        public string Name {
            get;
            set;
        }
        public string StartTime {
            get;
            set;
        }
        public string DestinationType {
            get;
            set;
        }
        public string DailyBudget {
            get;
            set;
        }
        public List<string> CreativeSequence {
            get;
            set;
        }
        public List<System.Int64> TimeBasedAdRotationIntervals {
            get;
            set;
        }
        public bool IsAveragePricePacing {
            get;
            set;
        }
        public OptimizationGoal OptimizationGoal {
            get;
            set;
        }
        public string AccountId {
            get;
            set;
        }
        public ConfiguredStatus ConfiguredStatus {
            get;
            set;
        }
        /// <summary>
        /// Each key becomes a property name inside the bidInfo JSON object and each value its Int64
        /// number; for example, entries a→5 and b→8 write as {"a": 5, "b": 8}.
        /// </summary>
        public Dictionary<string, System.Int64> BidInfo {
            get;
            set;
        }
        public BillingEvent BillingEvent {
            get;
            set;
        }
        public string EndTime {
            get;
            set;
        }
        public string CreatedTime {
            get;
            set;
        }
        public string Id {
            get;
            set;
        }
        /// <summary>
        /// LifetimeImps and BidAmount are written with WriteValue(Int64) and read back with
        /// Value&lt;Int64&gt;, so the full 64-bit range is kept.
        /// </summary>
        public System.Int64 LifetimeImps {
            get;
            set;
        }
        public bool UseNewAppClick {
            get;
            set;
        }
        public Status Status {
            get;
            set;
        }
        public string LifetimeBudget {
            get;
            set;
        }
        public string InstagramActorId {
            get;
            set;
        }
        public List<string> PacingType {
            get;
            set;
        }
        /// <summary>
        /// Each inner list is one block; WriteJson keeps both the order of the blocks and the order
        /// of values within each block.
        /// </summary>
        public List<List<System.Int64>> TimeBasedAdRotationIdBlocks {
            get;
            set;
        }
        public string SourceAdsetId {
            get;
            set;
        }
        public string UpdatedTime {
            get;
            set;
        }
        public bool RecurringBudgetSemantics {
            get;
            set;
        }
        public string RfPredictionId {
            get;
            set;
        }
        public string CampaignId {
            get;
            set;
        }
        public bool RtbFlag {
            get;
            set;
        }
        public System.Int64 BidAmount {
            get;
            set;
        }
        public EffectiveStatus EffectiveStatus {
            get;
            set;
        }
    }
    public class FacebookAdSetData_JsonNetConverter: IRT.Marshaller.JsonNetConverter<FacebookAdSetData> {
        /// <summary>
        /// Writes the properties in a fixed order that follows the class declaration. A null string
        /// is written as JSON null, while a null collection makes its foreach throw
        /// NullReferenceException, leaving the writer partway through the object.
        /// </summary>
        public override void WriteJson(JsonWriter writer, FacebookAdSetData v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("budgetRemaining");
            writer.WriteValue(v.BudgetRemaining);
            writer.WritePropertyName("isAutobid");
            writer.WriteValue(v.IsAutobid);
            writer.WritePropertyName("name");
            writer.WriteValue(v.Name);
            writer.WritePropertyName("startTime");
            writer.WriteValue(v.StartTime);
            writer.WritePropertyName("destinationType");
            writer.WriteValue(v.DestinationType);
            writer.WritePropertyName("dailyBudget");
            writer.WriteValue(v.DailyBudget);
            writer.WritePropertyName("creativeSequence");
            writer.WriteStartArray();
            foreach (var item in v.CreativeSequence) {
                writer.WriteValue(item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("timeBasedAdRotationIntervals");
            writer.WriteStartArray();
            foreach (var item in v.TimeBasedAdRotationIntervals) {
                writer.WriteValue(item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("isAveragePricePacing");
            writer.WriteValue(v.IsAveragePricePacing);
            writer.WritePropertyName("optimizationGoal");
            // Enums are written as their ToString text, which is the member name for a defined
            // value and the decimal number for an undefined one. ReadJson hands that text to
            // OptimizationGoalHelpers.From and to the matching helpers for the other enums.
            writer.WriteValue(v.OptimizationGoal.ToString());
            writer.WritePropertyName("accountId");
            writer.WriteValue(v.AccountId);
            writer.WritePropertyName("configuredStatus");
            writer.WriteValue(v.ConfiguredStatus.ToString());
            writer.WritePropertyName("bidInfo");
            writer.WriteStartObject();
            // Each entry becomes one property of a nested object, in the dictionary's enumeration
            // order; an empty dictionary writes "bidInfo": {}.
            foreach (var item in v.BidInfo) {
                writer.WritePropertyName(item.Key.ToString());
                writer.WriteValue(item.Value);
            }
            writer.WriteEndObject();
            writer.WritePropertyName("billingEvent");
            writer.WriteValue(v.BillingEvent.ToString());
            writer.WritePropertyName("endTime");
            writer.WriteValue(v.EndTime);
            writer.WritePropertyName("createdTime");
            writer.WriteValue(v.CreatedTime);
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id);
            writer.WritePropertyName("lifetimeImps");
            writer.WriteValue(v.LifetimeImps);
            writer.WritePropertyName("useNewAppClick");
            writer.WriteValue(v.UseNewAppClick);
            writer.WritePropertyName("status");
            writer.WriteValue(v.Status.ToString());
            writer.WritePropertyName("lifetimeBudget");
            writer.WriteValue(v.LifetimeBudget);
            writer.WritePropertyName("instagramActorId");
            writer.WriteValue(v.InstagramActorId);
            writer.WritePropertyName("pacingType");
            writer.WriteStartArray();
            foreach (var item in v.PacingType) {
                writer.WriteValue(item);
            }
            writer.WriteEndArray();
            writer.WritePropertyName("timeBasedAdRotationIdBlocks");
            writer.WriteStartArray();
            // Each inner list gets its own array, so [[1,2],[3]] is written as an outer array
            // holding arrays of two and one numbers; an empty inner list writes [].
            foreach (var item in v.TimeBasedAdRotationIdBlocks) {
                writer.WriteStartArray();
                foreach (var subItem in item) {
                    writer.WriteValue(subItem);
                }
                writer.WriteEndArray();
            }
            writer.WriteEndArray();
            writer.WritePropertyName("sourceAdsetId");
            writer.WriteValue(v.SourceAdsetId);
            writer.WritePropertyName("updatedTime");
            writer.WriteValue(v.UpdatedTime);
            writer.WritePropertyName("recurringBudgetSemantics");
            writer.WriteValue(v.RecurringBudgetSemantics);
            writer.WritePropertyName("rfPredictionId");
            writer.WriteValue(v.RfPredictionId);
            writer.WritePropertyName("campaignId");
            writer.WriteValue(v.CampaignId);
            writer.WritePropertyName("rtbFlag");
            writer.WriteValue(v.RtbFlag);
            writer.WritePropertyName("bidAmount");
            writer.WriteValue(v.BidAmount);
            writer.WritePropertyName("effectiveStatus");
            writer.WriteValue(v.EffectiveStatus.ToString());
            writer.WriteEndObject();
        }
        public override FacebookAdSetData ReadJson(JsonReader reader, Type objectType, FacebookAdSetData existingValue, bool hasExistingValue, JsonSerializer serializer) {
            // Buffers the whole object first, so fields can be read by key in any order,
            // independent of the order WriteJson used.
            var j = JObject.Load(reader);
            List<string> creativeSequenceTemp = new List<string>();
            // Indexing the JObject returns null for an absent key, so every key read here must be
            // present. The array and object fields are rebuilt into new collections before the
            // constructor call.
            foreach (var item in j["creativeSequence"]) {
                var value = item.Value<string>();
                creativeSequenceTemp.Add(value);
            }
            List<System.Int64> timeBasedAdRotationIntervalsTemp = new List<System.Int64>();
            foreach (var item in j["timeBasedAdRotationIntervals"]) {
                var value = item.Value<System.Int64>();
                timeBasedAdRotationIntervalsTemp.Add(value);
            }
            Dictionary<string, System.Int64> bidInfoTemp = new Dictionary<string, System.Int64>();
            // Walks the properties of the bidInfo object, using each name as a key and converting
            // its value to Int64; for example, {"x": 7, "y": 9} yields entries x→7 and y→9.
            foreach (var item in j["bidInfo"].Children<JProperty>()) {
                var value = item.Value.Value<System.Int64>();
                bidInfoTemp.Add(item.Name, value);
            }
            List<string> pacingTypeTemp = new List<string>();
            foreach (var item in j["pacingType"]) {
                var value = item.Value<string>();
                pacingTypeTemp.Add(value);
            }
            List<List<System.Int64>> timeBasedAdRotationIdBlocksTemp = new List<List<System.Int64>>();
            // Builds a fresh inner list for each nested array, so [[1,2],[3]] becomes a list of
            // two lists holding 2 and 1 values.
            foreach (var item in j["timeBasedAdRotationIdBlocks"]) {
                List<System.Int64> t2 = new List<System.Int64>();
                foreach (var subItem in item) {
                    var value = subItem.Value<System.Int64>();
                    t2.Add(value);
                }
                timeBasedAdRotationIdBlocksTemp.Add(t2);
            }
            // Arguments are positional and must line up with the full constructor's parameter
            // order; each enum string is converted through its helper's From method before being
            // passed.
            return new FacebookAdSetData(j["budgetRemaining"].Value<string>(), j["isAutobid"].Value<bool>(), j["name"].Value<string>(), j["startTime"].Value<string>(), j["destinationType"].Value<string>(), j["dailyBudget"].Value<string>(), creativeSequenceTemp, timeBasedAdRotationIntervalsTemp, j["isAveragePricePacing"].Value<bool>(), OptimizationGoalHelpers.From(j["optimizationGoal"].Value<string>()), j["accountId"].Value<string>(), ConfiguredStatusHelpers.From(j["configuredStatus"].Value<string>()), bidInfoTemp, BillingEventHelpers.From(j["billingEvent"].Value<string>()), j["endTime"].Value<string>(), j["createdTime"].Value<string>(), j["id"].Value<string>(), j["lifetimeImps"].Value<System.Int64>(), j["useNewAppClick"].Value<bool>(), StatusHelpers.From(j["status"].Value<string>()), j["lifetimeBudget"].Value<string>(), j["instagramActorId"].Value<string>(), pacingTypeTemp, timeBasedAdRotationIdBlocksTemp, j["sourceAdsetId"].Value<string>(), j["updatedTime"].Value<string>(), j["recurringBudgetSemantics"].Value<bool>(), j["rfPredictionId"].Value<string>(), j["campaignId"].Value<string>(), j["rtbFlag"].Value<bool>(), j["bidAmount"].Value<System.Int64>(), EffectiveStatusHelpers.From(j["effectiveStatus"].Value<string>()));
        }
    }
}
