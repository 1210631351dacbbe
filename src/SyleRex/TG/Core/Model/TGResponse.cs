using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Tools.JWT;

namespace SyleRex.TG.Core.Model
{
    /// <summary>
    /// Base of the service models; prints as its JSON.
    /// </summary>
    [Serializable]
    public class ModelBase
    {
        public override string ToString() => JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// The body of a service answer. Success: data, meta (with "serverTime") and, when the service
    /// issues a new token, jwt. Failure: code and failures.
    /// </summary>
    public class ResponseContent
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        [JsonProperty("data")] public JToken Data;
        [JsonProperty("meta")] public JObject Meta;
        [JsonProperty("jwt")] public string Jwt;
        [JsonProperty("code")] public ExceptionCode? Code;
        [JsonProperty("failures")] public List<ServerFail> Failures;
    }

    public class HttpResponse
    {
        public readonly long Code;
        public readonly Dictionary<string, string> Headers;
        public readonly string Text;
        public readonly ResponseContent Content;

        public HttpResponse(long code, Dictionary<string, string> headers, string text, ResponseContent content)
        {
            Code = code;
            Headers = headers;
            Text = text;
            Content = content;
        }
    }

    /// <summary>
    /// A successful answer: its data as T, and the token it brought, if any.
    /// </summary>
    public class TGResponse<T>
    {
        public readonly HttpResponse HttpResponse;
        public readonly T Content;

        public TGResponse(HttpResponse httpResponse, T content)
        {
            HttpResponse = httpResponse;
            Content = content;
        }

        public string Jwt => HttpResponse.Content.Jwt;

        public TokenIdentity TokenIdentity => Jwt == null ? null : JsonWebToken.ReadJwt<TokenIdentity>(Jwt);
    }

    public class HealthCheck : ModelBase
    {
        [JsonProperty("name")] public string Name;
        [JsonProperty("healthy")] public bool Healthy;
        [JsonProperty("message")] public string Message;
    }

    public class ServiceVersion : ModelBase
    {
        [JsonProperty("version")] public string Version;
        [JsonProperty("build")] public string Build;
    }
}

namespace SyleRex.TG.Tools.JWT
{
    using System.Text;

    /// <summary>
    /// Reads the claims of a JSON Web Token (its signature is the server's business).
    /// </summary>
    public static class JsonWebToken
    {
        public static T ReadJwt<T>(string jwt)
        {
            var parts = jwt.Split('.');
            if (parts.Length < 2) throw new FormatException("Not a JSON Web Token.");
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
        }

        /// <summary>
        /// True while the token is valid: exp (seconds since 1970, UTC) is still ahead of now.
        /// </summary>
        public static bool CheckExperation(long exp, DateTime utcNow) =>
            DateTimeOffset.FromUnixTimeSeconds(exp).UtcDateTime > utcNow.ToUniversalTime();
    }
}
