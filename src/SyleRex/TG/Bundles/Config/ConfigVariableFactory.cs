/*
 * Turns a JSON config entry into a typed ConfigVariable. The entry-level Create reads the entry's
 * Type string, maps it through GetConfigDataType, and hands the enum to the five-argument Create,
 * which picks a variable class per type. Text entries go through CreateText, which picks a more
 * specific class from the entry's name and fields. GetConfigDataTypeString is the inverse mapping
 * of GetConfigDataType.
 */
using System;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    public static class ConfigVariableFactory
    {
        private const string VALUE = "Value";
        private const string TYPE = "Type";
        private const string STRUCTURE = "structure";
        private const string SEGMENTATIONS = "segmentations";
        private const string TARGET_SEGMENT = "targetSegment";
        /// <summary>
        /// The $st key holds a subtype that turns a text value into a package, item or flow id.
        /// </summary>
        private const string SUB_TYPE = "$st";
        private const string PACKAGE = "Package";
        private const string ITEM = "Item";
        private const string FLOW = "Flow";

        /// <summary>
        /// Passes null mutation and segment ids. A missing Type key casts to a null string, which
        /// GetConfigDataType rejects with ArgumentOutOfRangeException.
        /// </summary>
        public static ConfigVariable Create(JToken jObject, string name)
        {
            ConfigDataType type = GetConfigDataType((string)jObject[TYPE]);
            return Create(type, jObject, name, null, null);
        }

        public static ConfigDataType GetConfigDataType(string value)
        {
            // Matching is exact and case-sensitive, so "Number" and null both land in the default
            // branch and throw.
            switch (value)
            {
                case "number":
                    return ConfigDataType.Number;
                case "text":
                    return ConfigDataType.Text;
                case "boolean":
                    return ConfigDataType.Boolean;
                case "binary":
                    return ConfigDataType.Binary;
                case "node":
                    return ConfigDataType.Node;
                default:
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        /// <summary>
        /// The name GetConfigDataType reads back.
        /// </summary>
        public static string GetConfigDataTypeString(ConfigDataType type)
        {
            switch (type)
            {
                case ConfigDataType.Number:
                    return "number";
                case ConfigDataType.Text:
                    return "text";
                case ConfigDataType.Boolean:
                    return "boolean";
                case ConfigDataType.Binary:
                    return "binary";
                case ConfigDataType.Node:
                    return "node";
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Number, Boolean and Binary wrap the Value token directly. Node has no case here, so it
        /// falls through to the throw below like any other value. mutationId and segmentId reach
        /// every variable unchanged.
        /// </summary>
        public static ConfigVariable Create(ConfigDataType type, JToken jObject, string name, string mutationId, string segmentId)
        {
            switch (type)
            {
                case ConfigDataType.Number:
                    return new ConfigNumber(jObject[VALUE], mutationId, segmentId);
                case ConfigDataType.Text:
                    return CreateText(jObject, name, mutationId, segmentId);
                case ConfigDataType.Boolean:
                    return new ConfigBool(jObject[VALUE], mutationId, segmentId);
                case ConfigDataType.Binary:
                    return new ConfigBinary(jObject[VALUE], mutationId, segmentId);
            }
            throw new ArgumentOutOfRangeException("type", type, null);
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins: the targetSegment name, then a
        /// segmentations field, then the $st subtype, then plain text. So an entry that has both
        /// segmentations and $st becomes leaderboard segments.
        /// </summary>
        private static ConfigVariable CreateText(JToken jObject, string name, string mutationId, string segmentId)
        {
            // special case
            if (name == TARGET_SEGMENT)
            {
                // Only this case reads the structure field alongside Value.
                return new ConfigExpression(jObject[VALUE], jObject[STRUCTURE], mutationId, segmentId);
            }

            JToken segmentations = jObject[SEGMENTATIONS];
            if (segmentations != null)
            {
                // Only the segmentations token is passed here; the Value field is not read in this
                // case.
                return new ConfigLeaderboardSegments(segmentations, mutationId, segmentId);
            }

            JToken subTypeValue = jObject[SUB_TYPE];
            if (subTypeValue != null)
            {
                // An $st value other than Package, Item or Flow (matched case-sensitively) leaves
                // the switch and falls back to ConfigText below.
                switch ((string)subTypeValue)
                {
                    case PACKAGE:
                        return new ConfigPackageId(jObject[VALUE], mutationId, segmentId);
                    case ITEM:
                        return new ConfigItemId(jObject[VALUE], mutationId, segmentId);
                    case FLOW:
                        return new ConfigFlowId(jObject[VALUE], mutationId, segmentId);
                }
            }

            return new ConfigText(jObject[VALUE], mutationId, segmentId);
        }
    }
}
