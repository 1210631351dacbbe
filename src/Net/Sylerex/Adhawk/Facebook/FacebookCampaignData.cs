/*
 * Defines the campaign record exchanged with the ad service and its fixed JSON form. The converter
 * writes each of the twenty properties under a lower-camel name and turns the three status enums
 * into their member names with ToString. The reader passes those names to the matching helpers'
 * From methods, then calls the full constructor. Times, ids and the spend cap travel as strings
 * and are never parsed here.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Adhawk.Facebook
{
    #region Wire structures

    /// <summary>
    /// Plain mutable data holder. The attribute routes every Json.NET serialization of it through
    /// the converter below, so renaming a property does not change the JSON field names.
    /// </summary>
    [JsonConverter(typeof(FacebookCampaignData_JsonNetConverter))]
    public class FacebookCampaignData
    {
        public FacebookCampaignData() { }
        /// <summary>
        /// Argument order must match the order in which ReadJson passes values. Many neighbouring
        /// parameters share the type string, so swapping two of them still compiles.
        /// </summary>
        public FacebookCampaignData(bool canCreateBrandLiftStudy, string name, string sourceCampaignId, string startTime, bool canUseSpendCap, string accountId, ConfiguredStatus configuredStatus, string kpiType, string objective, string createdTime, string id, Status status, string boostedObjectId, string updatedTime, string kpiCustomConversionId, string buyingType, bool budgetRebalanceFlag, string spendCap, string stopTime, EffectiveStatus effectiveStatus)
        {
            this.CanCreateBrandLiftStudy = canCreateBrandLiftStudy;
            this.Name = name;
            this.SourceCampaignId = sourceCampaignId;
            this.StartTime = startTime;
            this.CanUseSpendCap = canUseSpendCap;
            this.AccountId = accountId;
            this.ConfiguredStatus = configuredStatus;
            this.KpiType = kpiType;
            this.Objective = objective;
            this.CreatedTime = createdTime;
            this.Id = id;
            this.Status = status;
            this.BoostedObjectId = boostedObjectId;
            this.UpdatedTime = updatedTime;
            this.KpiCustomConversionId = kpiCustomConversionId;
            this.BuyingType = buyingType;
            this.BudgetRebalanceFlag = budgetRebalanceFlag;
            this.SpendCap = spendCap;
            this.StopTime = stopTime;
            this.EffectiveStatus = effectiveStatus;
        }

        /// <summary>
        /// Unlike the nested service messages, this class sits directly in the package, so the full
        /// name is package + "." + class name.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook";
        public static readonly string RTTI_CLASSNAME = "FacebookCampaignData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookCampaignData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
        public bool CanCreateBrandLiftStudy { get; set; }
        public string Name { get; set; }
        public string SourceCampaignId { get; set; }
        public string StartTime { get; set; }
        public bool CanUseSpendCap { get; set; }
        public string AccountId { get; set; }
        public ConfiguredStatus ConfiguredStatus { get; set; }
        public string KpiType { get; set; }
        public string Objective { get; set; }
        public string CreatedTime { get; set; }
        public string Id { get; set; }
        public Status Status { get; set; }
        public string BoostedObjectId { get; set; }
        public string UpdatedTime { get; set; }
        public string KpiCustomConversionId { get; set; }
        public string BuyingType { get; set; }
        public bool BudgetRebalanceFlag { get; set; }
        public string SpendCap { get; set; }
        public string StopTime { get; set; }
        public EffectiveStatus EffectiveStatus { get; set; }
    }

    /// <summary>
    /// Hand-written mapping: adding a property means updating the constructor, WriteJson and
    /// ReadJson together.
    /// </summary>
    public class FacebookCampaignData_JsonNetConverter : JsonNetConverter<FacebookCampaignData> {
        public override void WriteJson(JsonWriter writer, FacebookCampaignData v, JsonSerializer serializer) {
            writer.WriteStartObject();
            // Every property is written, even when null, so null strings appear as JSON null
            // rather than being left out.
            writer.WritePropertyName("canCreateBrandLiftStudy"); writer.WriteValue(v.CanCreateBrandLiftStudy);
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WritePropertyName("sourceCampaignId"); writer.WriteValue(v.SourceCampaignId);
            writer.WritePropertyName("startTime"); writer.WriteValue(v.StartTime);
            writer.WritePropertyName("canUseSpendCap"); writer.WriteValue(v.CanUseSpendCap);
            writer.WritePropertyName("accountId"); writer.WriteValue(v.AccountId);
            // Enums are written as member names, not numbers. ReadJson passes these names to
            // ConfiguredStatusHelpers.From, so renaming a member changes the value sent.
            writer.WritePropertyName("configuredStatus"); writer.WriteValue(v.ConfiguredStatus.ToString());
            writer.WritePropertyName("kpiType"); writer.WriteValue(v.KpiType);
            writer.WritePropertyName("objective"); writer.WriteValue(v.Objective);
            writer.WritePropertyName("createdTime"); writer.WriteValue(v.CreatedTime);
            writer.WritePropertyName("id"); writer.WriteValue(v.Id);
            writer.WritePropertyName("status"); writer.WriteValue(v.Status.ToString());
            writer.WritePropertyName("boostedObjectId"); writer.WriteValue(v.BoostedObjectId);
            writer.WritePropertyName("updatedTime"); writer.WriteValue(v.UpdatedTime);
            writer.WritePropertyName("kpiCustomConversionId"); writer.WriteValue(v.KpiCustomConversionId);
            writer.WritePropertyName("buyingType"); writer.WriteValue(v.BuyingType);
            writer.WritePropertyName("budgetRebalanceFlag"); writer.WriteValue(v.BudgetRebalanceFlag);
            writer.WritePropertyName("spendCap"); writer.WriteValue(v.SpendCap);
            writer.WritePropertyName("stopTime"); writer.WriteValue(v.StopTime);
            writer.WritePropertyName("effectiveStatus"); writer.WriteValue(v.EffectiveStatus.ToString());
            writer.WriteEndObject();
        }
        /// <summary>
        /// Each key is required: a missing one makes obj[...] null, and the Value call on it then
        /// throws.
        /// </summary>
        public override FacebookCampaignData ReadJson(JsonReader reader, Type objectType, FacebookCampaignData existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var obj = JObject.Load(reader);

            // Booleans are read with Value<bool>(), matching the bool tokens WriteJson writes.
            var canCreateBrandLiftStudy = obj["canCreateBrandLiftStudy"].Value<bool>();
            var name = obj["name"].Value<string>();
            var sourceCampaignId = obj["sourceCampaignId"].Value<string>();
            var startTime = obj["startTime"].Value<string>();
            var canUseSpendCap = obj["canUseSpendCap"].Value<bool>();
            var accountId = obj["accountId"].Value<string>();
            // The three status fields go through their helpers' From methods, which receive the
            // names WriteJson produced with ToString.
            var configuredStatus = ConfiguredStatusHelpers.From(obj["configuredStatus"].Value<string>());
            var kpiType = obj["kpiType"].Value<string>();
            var objective = obj["objective"].Value<string>();
            var createdTime = obj["createdTime"].Value<string>();
            var id = obj["id"].Value<string>();
            var status = StatusHelpers.From(obj["status"].Value<string>());
            var boostedObjectId = obj["boostedObjectId"].Value<string>();
            var updatedTime = obj["updatedTime"].Value<string>();
            var kpiCustomConversionId = obj["kpiCustomConversionId"].Value<string>();
            var buyingType = obj["buyingType"].Value<string>();
            var budgetRebalanceFlag = obj["budgetRebalanceFlag"].Value<bool>();
            var spendCap = obj["spendCap"].Value<string>();
            var stopTime = obj["stopTime"].Value<string>();
            var effectiveStatus = EffectiveStatusHelpers.From(obj["effectiveStatus"].Value<string>());
            // Values are collected into locals first and the object is built in one constructor
            // call, with positions matching the constructor's parameter list.
            return new FacebookCampaignData(canCreateBrandLiftStudy, name, sourceCampaignId, startTime, canUseSpendCap, accountId, configuredStatus, kpiType, objective, createdTime, id, status, boostedObjectId, updatedTime, kpiCustomConversionId, buyingType, budgetRebalanceFlag, spendCap, stopTime, effectiveStatus);
        }
    }
    #endregion
}
