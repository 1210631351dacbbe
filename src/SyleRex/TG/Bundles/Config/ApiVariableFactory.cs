/*
 * Turns a ConfigVariable into its TG wrapper, choosing the wrapper by the variable's data type
 * and, for text, by its runtime class. Binary and node wrappers also receive the
 * FileStorageController.
 */
using System;

namespace SyleRex.TG.Bundles.Config
{
    public static class ApiVariableFactory
    {
        public static TGConfigVariable Convert(ConfigVariable variable, string name, FileStorageController fileStorageController)
        {
            switch (variable.Type)
            {
                case ConfigDataType.Number:
                    // Number, Boolean, Binary and Node use direct casts, which throw if the
                    // object's class does not match its Type.
                    return new TGConfigNumber(name, (ConfigNumber) variable);
                case ConfigDataType.Text:
                    // Checks run in this order and the first match wins; a text variable matching
                    // none of them breaks out and returns null.
                    if (variable is ConfigFlowId flowId) return new TGFlowId(name, flowId);
                    if (variable is ConfigPackageId packageId) return new TGPackageId(name, packageId);
                    if (variable is ConfigItemId itemId) return new TGItemId(name, itemId);
                    if (variable is ConfigText text) return new TGConfigText(name, text);
                    break;
                case ConfigDataType.Boolean:
                    return new TGConfigBool(name, (ConfigBool) variable);
                case ConfigDataType.Binary:
                    return new TGConfigBinary(name, (ConfigBinary) variable, fileStorageController);
                case ConfigDataType.Node:
                    return new TGConfigNode(name, (ConfigNode) variable, fileStorageController);
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return null;
        }
    }
}
