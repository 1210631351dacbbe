/*
 * Copies every entry of a header dictionary onto a UnityWebRequest with SetRequestHeader.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace SyleRex.TG.Extensions
{
    public static class UnityWebRequestExtensions
    {
        public static void SetHeaders(this UnityWebRequest request, IDictionary<string, string> headers)
        {
            foreach (var header in headers)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
        }
    }
}
