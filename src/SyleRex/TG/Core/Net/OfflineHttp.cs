/*
 * IHttp implementation that sends nothing: each Invoke marks the internet connection as lost and
 * fails the callback with an "Offline mode" UnhandledHttpException, skipping a null callback.
 * RequestState bundles a UnityWebRequest, its JSON body and the callback.
 */
using System.Collections.Generic;
using SyleRex.TG.Core.Exceptions;
using UnityEngine.Networking;

namespace SyleRex.TG.Core.Net
{
    public class OfflineHttp : IHttp
    {
        public OfflineHttp()
        {
        }

        public void Invoke<T>(HTTPMethod method, string url, IDictionary<string, string> headers, string data, AsyncCallback<T> callback, int timeout)
        {
            InternetConnectionChecker.InternetConnection = false;
            var exception = new UnhandledHttpException("Offline mode");
            callback?.Fail(exception);
        }
    }

    public class RequestState<T>
    {
        public RequestState()
        {
        }

        public UnityWebRequest Request { get; set; }
        public string RequestJsonString { get; set; }

        public AsyncCallback<T> Callback { get; set; }
    }
}
