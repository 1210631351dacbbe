/*
 * Builds URL query strings from name/value collections using form-style encoding.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Extensions
{
    public static class QueryExtensions
    {
        public static string UrlEncode(string s)
        {
            // Spaces become "+" after percent-encoding, so "a b&c" becomes "a+b%26c".
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public static string ToQueryString(this NameValueCollection nvc)
        {
            var queryParams = new List<string>();

            foreach (var name in nvc.AllKeys)
            {
                // Get joins several values under one key with commas, which are then encoded as
                // %2C.
                var value = nvc.Get(name);

                queryParams.Add(string.Format("{0}={1}", UrlEncode(name), UrlEncode(value)));
            }

            return string.Join("&", queryParams.ToArray());
        }
    }
}
