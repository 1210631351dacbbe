/*
 * TradeUnknownItemsFailure has no fields and only reports fixed RTTI names through its three
 * getters.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    /// Json.NET serializes and deserializes this class through the converter type named in the
    /// attribute, not by reflecting over its members.
    /// </summary>
    [JsonConverter(typeof(TradeUnknownItemsFailure_JsonNetConverter))]
    public class TradeUnknownItemsFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "TradeUnknownItemsFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.TradeUnknownItemsFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public TradeUnknownItemsFailure() {}

    }
}
