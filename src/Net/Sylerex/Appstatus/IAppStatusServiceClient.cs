/*
 * Declares the callback client call for the status check; C is a reference type so ctx can default
 * to null.
 */
using System;
using IRT.Transport.Client;

namespace Net.Sylerex.Appstatus
{
    public interface IAppStatusServiceClient<C> where C : class, IClientTransportContext
    {
        void Status(System.Action<StatusResponse> onSuccess, System.Action<Exception> onFailure, System.Action onAny = null, C ctx = null);
    }
}
