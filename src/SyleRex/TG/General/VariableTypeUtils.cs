/*
 * Maps between VariableType values and their JSON names. The two switches are inverses, so
 * Parse("dateTime") gives VariableType.DateTime and ToString turns it back into "dateTime".
 */
using SyleRex.TG.Tools;
using System;

namespace SyleRex.TG.General
{
    public static class VariableTypeUtils
    {
        public static VariableType Parse(string value)
        {
            // Matching is exact and case-sensitive, so "Int" or "bool" fall to the default case
            // and throw.
            switch (value)
            {
                case "int":
                    return VariableType.Int;
                case "double":
                    return VariableType.Double;
                case "string":
                    return VariableType.String;
                case "boolean":
                    return VariableType.Boolean;
                case "dateTime":
                    return VariableType.DateTime;
                default:
                    throw new Exception(StringUtils.Format("\"{0}\" value is not VariableType.", value));
            }
        }

        public static string ToString(VariableType value)
        {
            switch (value)
            {
                case VariableType.Int:
                    return "int";
                case VariableType.Double:
                    return "double";
                case VariableType.String:
                    return "string";
                case VariableType.Boolean:
                    return "boolean";
                case VariableType.DateTime:
                    return "dateTime";
                default:
                    // This is reached only for a value outside the five named members.
                    throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }
    }
}
