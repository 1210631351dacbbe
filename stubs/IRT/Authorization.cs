// Stands in for the IRT runtime: the token source of the authenticated transports.
using System;
using IRT.Transport.Authorization;

namespace IRT
{
    /// <summary>
    /// Hands out the current credentials, forgets them after a 401, and takes the refreshed token
    /// that a response brings.
    /// </summary>
    public interface IAuthenticator
    {
        void GetAuthMethod(bool failFast, Action<AuthMethod> onSuccess, Action<Exception> onFail);
        void InvalidateToken();
        void Update(string token);
    }
}

namespace IRT.Transport.Authorization
{
    public abstract class AuthMethod
    {
        /// <summary>
        /// The value of the Authorization header.
        /// </summary>
        public abstract string ToValue();
    }

    public class AuthToken : AuthMethod
    {
        public AuthToken(string token)
        {
            Token = token;
        }

        public string Token { get; set; }

        public override string ToValue()
        {
            return "Bearer " + Token;
        }
    }
}
