/*
 * Extends the general logger with request and response logging, each carrying method, URL, body
 * text and headers.
 */
using SyleRex.TG.Core.Logging;
using System.Collections.Generic;

namespace IRT
{
    public interface ITransportLogger : ILogger
    {
        void LogRequest(string method, string url, string data, Dictionary<string, string> headers);

        void LogResponse(string method, string url, string response, long resultCode, Dictionary<string, string> headers);
    }
}
