/*
 * Converts enum values to and from the text of their Description attribute, falling back to the
 * member name when none is set.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace SyleRex.TG.Extensions
{
    public static class EnumAttributesDescriptionsExtension
    {
        public static string ToDescription(this Enum value)
        {
            var fieldInfo = value.GetType().GetField(value.ToString());

            var attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // Only the first DescriptionAttribute is used; a member without one yields its name.
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        public static E FromDescription<E>(this string value)
        {
            Type t = typeof(E);
            FieldInfo[] fields = t.GetFields();
            foreach (var info in fields)
            {
                var descriptions = info.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (descriptions.Length == 0)
                    continue;
                string descr = ((DescriptionAttribute)descriptions[0]).Description;
                // Descriptions are matched exactly and case-sensitively. With no match, the text
                // is parsed as a member name or number ignoring case, and Enum.Parse throws if
                // that fails too.
                if (descr == value)
                    return (E)Enum.Parse(t, info.Name);
            }
            return (E)Enum.Parse(t, value, true);
        }
    }
}
