/*
 * Builds an ExperimentTreatment from a JSON treatment node: its type and path, plus one
 * ConfigVariable for each element of its values array. CreateVariable and CreateText mirror
 * ConfigVariableFactory's type dispatch. Here, though, every variable gets null mutation and
 * segment ids, and text values only honour the $st subtype.
 */
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Config
{
    public static class ExperimentElementsFactory
    {
        private const string VALUES = "values";
        private const string TYPE = "type";
        private const string PATH = "path";
        private const string SUB_TYPE = "$st";
        private const string PACKAGE = "Package";
        private const string ITEM = "Item";
        private const string FLOW = "Flow";

        public static ExperimentTreatment CreateTreatment(JToken root)
        {
            // The node must carry a values array. Each element becomes one variable in the same
            // order, and all of them share the treatment's single type.
            JArray values = (JArray) root[VALUES];
            ExperimentTreatment newTreatment = new ExperimentTreatment {
                Type = EnumUtils.Parse<ConfigDataType>((string)root[TYPE], true),
                Path = (string)root[PATH],
                Values = new ConfigVariable[values.Count]
            };
            for (int i = 0; i < values.Count; i++)
            {
                // The whole root is passed so CreateText can read one $st subtype for all values.
                // For example, a Text treatment with $st Item and three values yields three
                // ConfigItemId entries.
                newTreatment.Values[i] = CreateVariable(newTreatment.Type, root, values[i]);
            }

            return newTreatment;
        }

        public static ConfigVariable CreateVariable(ConfigDataType type, JToken root, JToken value)
        {
            switch (type)
            {
                case ConfigDataType.Number:
                    return new ConfigNumber(value, null, null);
                case ConfigDataType.Text:
                    return CreateText(root, value);
                case ConfigDataType.Boolean:
                    return new ConfigBool(value, null, null);
                case ConfigDataType.Binary:
                    return new ConfigBinary(value, null, null);
            }

            // Node and any other type throw; the parameter name reported is the string "type".
            throw new System.ArgumentOutOfRangeException(TYPE, type, null);
        }

        private static ConfigVariable CreateText(JToken root, JToken value)
        {
            JToken subTypeValue = root[SUB_TYPE];

            if (subTypeValue != null)
            {
                switch ((string)subTypeValue)
                {
                    case PACKAGE:
                        return new ConfigPackageId(value, null, null);
                    case ITEM:
                        return new ConfigItemId(value, null, null);
                    case FLOW:
                        return new ConfigFlowId(value, null, null);
                }
            }

            return new ConfigText(value, null, null);
        }
    }
}
