/*
 * Server side of the ad set service: calls take the context and credentials first and return their
 * results directly, with no callbacks.
 */
using System;
using System.Collections.Generic;

namespace Net.Sylerex.Adhawk.Facebook
{
    public interface IFacebookAdSetServiceServer<C>
    {
        bool Create(C ctx, FacebookCresdData creds, FacebookAdSetData data);
        FacebookAdSetData FetchById(C ctx, FacebookCresdData creds, string id);
        FacebookAdSetData Update(C ctx, FacebookCresdData creds, string id, FacebookAdSetData data);
        List<FacebookAdSetData> GetAll(C ctx, FacebookCresdData creds, FacebookAdSetData data);
        bool DeleteById(C ctx, FacebookCresdData creds, string id);
    }
}
