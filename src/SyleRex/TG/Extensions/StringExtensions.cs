/*
 * UTF-8 byte conversion and a null-tolerant substring test with a chosen comparison.
 */
using System;
using System.Text;

namespace SyleRex.TG.Extensions
{
    public static class StringExtensions
    {
        public static byte[] GetBytes(this string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }

        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            // Returns false if either string is null; an empty toCheck returns true.
            return source != null && toCheck != null && source.IndexOf(toCheck, comp) >= 0;
        }
    }
}
