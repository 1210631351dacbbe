/*
 * Declares the callback-based client calls for ad records: each takes the credentials, reports its
 * result through onSuccess or an exception through onFailure, and returns nothing itself.
 */
using System;
using System.Collections.Generic;
using IRT.Transport.Client;

namespace Net.Sylerex.Adhawk.Facebook
{
    /// <summary>
    /// C must be a reference type so that the ctx parameter can default to null; callers may omit
    /// both onAny and ctx.
    /// </summary>
    public interface IFacebookAdServiceClient<C> where C : class, IClientTransportContext
    {
        void Create(FacebookCresdData creds, FacebookAdData data, Action<System.Boolean> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void FetchById(FacebookCresdData creds, System.String id, Action<FacebookAdData> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Update(FacebookCresdData creds, System.String id, FacebookAdData data, Action<FacebookAdData> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetAll(FacebookCresdData creds, FacebookAdData data, Action<List<FacebookAdData>> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void DeleteById(FacebookCresdData creds, System.String id, Action<System.Boolean> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
