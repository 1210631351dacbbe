/*
 * Single entry point for HTTP requests, taking the method, URL, headers, body string, a typed
 * callback and a timeout.
 */
using System.Collections.Generic;

namespace SyleRex.TG.Core.Net
{
    public interface IHttp
    {
        void Invoke<T>(HTTPMethod method, string url, IDictionary<string, string> headers, string data,
            AsyncCallback<T> callback, int timeout);
    }
}
