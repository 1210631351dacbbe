/*
 * Routes all logging through one replaceable BaseDebug instance, so replacing the public static
 * Debug field redirects every call. The params overloads convert each argument to its string
 * before forwarding. LogRequest and LogResponse write HTTP traffic as info-level lines through the
 * same path.
 */
namespace SyleRex.TG.Core
{
    using System;
    using UnityEngine;
    using UnityEngine.Networking;
    public static class HttpDebug
    {
        /// <summary>
        /// Public and writable, and every method here reads it at call time.
        /// </summary>
        public static BaseDebug Debug = new BaseDebug();
        public static void Log(string s)
        {
            Debug.Log(s);
        }

        public static void Log(string s, string arg0)
        {
            Debug.Log(s, arg0);
        }

        public static void Log(string s, params object[] arg)
        {
            // Array.ConvertAll calls ToString() on each argument, and a null argument is passed on
            // as a null string instead of throwing.
            Debug.Log(s, Array.ConvertAll(arg, a => a?.ToString()));
        }

        public static void LogWarning(string s)
        {
            Debug.LogWarning(s);
        }

        public static void LogWarning(string s, string arg0)
        {
            Debug.LogWarning(s, arg0);
        }

        public static void LogWarning(string s, params object[] arg)
        {
            Debug.LogWarning(s, Array.ConvertAll(arg, a => a?.ToString()));
        }

        public static void LogError(string s)
        {
            Debug.LogError(s);
        }

        public static void LogError(string s, string arg0)
        {
            Debug.LogError(s, arg0);
        }

        public static void LogError(string s, params object[] arg)
        {
            Debug.LogError(s, Array.ConvertAll(arg, a => a?.ToString()));
        }

        public static void LogRequest(UnityWebRequest request, string data) 
        {
            Log("Request: {0} {1}", request.method, request.url);
            // A null body skips the second line, but an empty string is still logged.
            if (data != null) {
                Log("Request Body: {0}", data);
            }
        }
        
        public static void LogResponse(string response) 
        {
            Log("Response: {0}", response);
        }
    }
}
