/*
 * Declares the server side of the ad service: each call gets the context first, then the
 * credentials, and returns its result directly instead of through callbacks.
 */
using System;
using System.Collections.Generic;

namespace Net.Sylerex.Adhawk.Facebook
{
    public interface IFacebookAdServiceServer<C>
    {
        System.Boolean Create(C ctx, FacebookCresdData creds, FacebookAdData data);
        FacebookAdData FetchById(C ctx, FacebookCresdData creds, System.String id);
        FacebookAdData Update(C ctx, FacebookCresdData creds, System.String id, FacebookAdData data);
        List<FacebookAdData> GetAll(C ctx, FacebookCresdData creds, FacebookAdData data);
        System.Boolean DeleteById(C ctx, FacebookCresdData creds, System.String id);
    }
}
