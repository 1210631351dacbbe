/*
 * Reflection helpers that classify types as arrays, lists, dictionaries, collections, simple types
 * or numeric types. They also read and write fields and properties through a single MemberInfo
 * interface. Callers can list members with GetFieldsAndProperies, get each member's type with
 * TryGetFieldType, and move values with TryGetValue and TrySetValue. These return null, or do
 * nothing, for members that are neither fields nor properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SyleRex.TG.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Only the exact List&lt;&gt; and Dictionary&lt;,&gt; generics count, so a subclass or a
        /// HashSet&lt;&gt; gives false; an array of any element type gives true.
        /// </summary>
        public static bool IsArrayListOrDictionary(this Type type)
        {
            return type.IsArray
                   || (type.IsGenericType
                       && (type.GetGenericTypeDefinition() == typeof(List<>)
                           || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)));
        }

        public static bool IsCollection(this Type type)
        {
            // Tests for the non-generic ICollection, so List<int> is true and HashSet<int> is
            // false; typeof(ICollection) itself is false because GetInterfaces does not include
            // the type itself.
            return Array.IndexOf(type.GetInterfaces(), typeof(ICollection)) != -1;
        }

        public static bool IsArrayOrList(this Type type)
        {
            return type.IsArray
                || (type.IsGenericType
                    && type.GetGenericTypeDefinition() == typeof(List<>));
        }

        public static bool IsDictionary(this Type type)
        {
            // Tests for the non-generic IDictionary, which Dictionary<,> implements and the
            // IDictionary<,> interface type does not.
            return Array.IndexOf(type.GetInterfaces(), typeof(IDictionary)) != -1;
        }

        public static List<MemberInfo> GetFieldsAndProperies(this Type type)
        {
            // Uses the default binding flags, so only public instance and static members are
            // returned, with fields first and then properties.
            var allFiledsList = new List<MemberInfo>(type.GetFields());
            allFiledsList.AddRange(type.GetProperties());
            return allFiledsList;
        }

        public static bool IsSimple(this Type type)
        {
            // IsPrimitive also covers bool, char, IntPtr and UIntPtr; int? is not simple because
            // Nullable<int> is not primitive.
            return type.IsPrimitive
                   || type.IsEnum
                   || type == typeof(string)
                   || type == typeof(decimal)
                   || type == typeof(DateTime)
                   || type == typeof(DateTimeOffset)
                   || type == typeof(TimeSpan);
        }

        public static bool IsDigit(this Type type)
        {
            // Exact type matches only, so char, bool, enums and nullable numbers give false.
            return type == typeof(byte) ||
                   type == typeof(sbyte) ||
                   type == typeof(short) ||
                   type == typeof(ushort) ||
                   type == typeof(int) ||
                   type == typeof(uint) ||
                   type == typeof(long) ||
                   type == typeof(ulong) ||
                   type == typeof(float) ||
                   type == typeof(double) ||
                   type == typeof(decimal);
        }

        public static bool IsConst(this FieldInfo field)
        {
            // True only for const fields; static readonly fields are not literal and give false.
            return field.IsLiteral && !field.IsInitOnly;
        }

        public static bool IsConst(this MemberInfo member)
        {
            if (member is FieldInfo field)
            {
                return IsConst(field);
            }

            return false;
        }

        public static Type TryGetFieldType(this MemberInfo field)
        {
            if (field is PropertyInfo info)
            {
                var propertyInfo = info;
                return propertyInfo.PropertyType;
            }

            if (field is FieldInfo fieldInfo)
            {
                return fieldInfo.FieldType;
            }

            return null;
        }

        /// <summary>
        /// Pass null as src for static members; properties are read without index arguments.
        /// </summary>
        public static object TryGetValue(this MemberInfo from, object src)
        {
            if (from is PropertyInfo propertyInfo)
            {
                return propertyInfo.GetValue(src, null);
            }

            if (from is FieldInfo fieldInfo)
            {
                return fieldInfo.GetValue(src);
            }

            return null;
        }

        public static void TrySetValue(this MemberInfo field, object dist, object value)
        {
            if (field is PropertyInfo)
            {
                // GetSetMethod returns only a public setter, so properties with a private setter
                // or none are skipped without an error.
                var method = ((PropertyInfo) field).GetSetMethod();
                if (method != null)
                {
                    ((PropertyInfo) field).SetValue(dist, value, null);
                }
            }

            if (field is FieldInfo)
            {
                ((FieldInfo) field).SetValue(dist, value);
            }
        }
    }
}
