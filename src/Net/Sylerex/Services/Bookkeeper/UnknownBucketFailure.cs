/*
 * Declares an empty marker type whose only data are three static type-name strings, and binds it
 * to UnknownBucketFailure_JsonNetConverter through the JsonConverter attribute, so Json.NET sends
 * every serialization of it to that converter.
 */
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [ JsonConverter(typeof(UnknownBucketFailure_JsonNetConverter)) ]
    public class UnknownBucketFailure
    {
        /// <summary>
        /// The names are static, so every instance reports the same three values through the
        /// getters below, and none of them depends on instance state.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "UnknownBucketFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UnknownBucketFailure";

        public UnknownBucketFailure ()
        {
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }
        
        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }
    }
}
