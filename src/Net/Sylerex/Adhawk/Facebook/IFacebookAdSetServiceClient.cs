/*
 * Declares the callback client calls for ad set records, in the same shape as the ad service:
 * credentials first, result to onSuccess, exception to onFailure, no return value.
 */
using System;
using System.Collections.Generic;
using IRT.Transport.Client;

namespace Net.Sylerex.Adhawk.Facebook
{
    /// <summary>
    /// The class constraint lets ctx default to null, so onAny and ctx are both optional at call
    /// sites.
    /// </summary>
    public interface IFacebookAdSetServiceClient<C> where C : class, IClientTransportContext
    {
        void Create(FacebookCresdData creds, FacebookAdSetData data, Action<bool> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void FetchById(FacebookCresdData creds, string id, Action<FacebookAdSetData> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Update(FacebookCresdData creds, string id, FacebookAdSetData data, Action<FacebookAdSetData> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetAll(FacebookCresdData creds, FacebookAdSetData data, Action<List<FacebookAdSetData>> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void DeleteById(FacebookCresdData creds, string id, Action<bool> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
