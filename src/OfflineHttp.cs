/*
 * An IHttp that never sends a request: each Invoke marks the connection offline through a new
 * InternetConnectionChecker and fails any non-null callback with an "Offline mode"
 * UnhandledHttpException.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Net;
using UnityEngine;

public class OfflineHttp : IHttp
{
    public OfflineHttp()
    {
    }

    public void Invoke<T>(HTTPMethod method, string url, IDictionary<string, string> headers, string data, AsyncCallback<T> callback, int timeout)
    {
        new InternetConnectionChecker().SetOnline(false);

        var exeption = new UnhandledHttpException("Offline mode");

        if (callback != null)
        {
            callback.Fail(exeption);
        }
    }
}
