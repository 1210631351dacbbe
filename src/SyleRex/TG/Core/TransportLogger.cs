/*
 * Formats HTTP requests and responses into multi-line log entries when logging is enabled, masking
 * the values of authorization headers. LogRequest and LogResponse build the text and share
 * AppendHeaders, which lists each header on its own line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SyleRex.TG.Core.Logging;
using SyleRex.TG.General.GlobalLogSettings;

namespace SyleRex.TG.Core
{
    public class TransportLogger : Logger
    {
        /// <summary>
        /// Compared case-insensitively, so "authorization" or "x-jwt" are masked as well.
        /// </summary>
        private static readonly string[] SensitiveHeaders = { "Authorization", "X-Jwt" };

        public TransportLogger(ILogger logger, LogSettings settings, global::Net.Sylerex.Octopus.Common.Environment env)
            : base(logger, settings, env)
        {
        }

        public void LogResponse(string method, string url, string response, long resultCode,
            Dictionary<string, string> headers)
        {
            if (!LogEnable)
            {
                return;
            }

            var sb = new StringBuilder();
            sb.AppendFormat("Response: {0} {1} - {2}", method, url, resultCode.ToString());
            sb.AppendLine();
            // A null body is printed as the word null, so the Body line is always present in
            // responses.
            sb.AppendFormat("Body: {0}", response ?? "null");
            sb.AppendLine();
            AppendHeaders(headers, sb);

            Log(sb.ToString());
        }

        public void LogRequest(string method, string url, string data, IDictionary<string, string> headers)
        {
            if (!LogEnable)
            {
                return;
            }

            var sb = new StringBuilder();
            sb.AppendFormat("Request: {0} {1}", method, url);
            sb.AppendLine();
            // The body line is left out entirely for requests without data, such as a GET.
            if (data != null)
            {
                sb.AppendFormat("Body: {0}", data);
                sb.AppendLine();
            }

            AppendHeaders(headers, sb);

            Log(sb.ToString());
        }

        private static void AppendHeaders(IDictionary<string, string> headers, StringBuilder sb)
        {
            // No Headers section is written when the dictionary is null or empty.
            if (headers != null && headers.Count > 0)
            {
                sb.AppendLine("Headers:");

                foreach (var h in headers)
                {
                    // Only the value is hidden; the header name still appears, as in
                    // "Authorization":"***".
                    var value = IsSensitiveHeader(h.Key) ? "***" : h.Value;
                    sb.AppendFormat("\"{0}\":\"{1}\"", h.Key, value);
                    sb.AppendLine();
                }
            }
        }

        private static bool IsSensitiveHeader(string key)
        {
            foreach (var name in SensitiveHeaders)
            {
                if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
