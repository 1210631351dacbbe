/*
 * Tells whether a variable type is numeric: only Double and Int count, so Boolean, String and
 * DateTime do not.
 */
using System;
using SyleRex.TG.General;
using SyleRex.TG.Json;

namespace SyleRex.TG.Bundles.Evaluator
{
    public static class ConditionTypeExtension
    {
        public static bool IsNum(this VariableType type)
        {
            return type == VariableType.Double || type == VariableType.Int;
        }
    }
}
