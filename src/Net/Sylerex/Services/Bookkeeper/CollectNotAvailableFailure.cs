/*
 * Represents a failure that carries no data, only constant package and class names; its converter
 * writes it as an empty JSON object.
 */
namespace Net.Sylerex.Services.Bookkeeper {
    using Newtonsoft.Json;
    using System;
    using IRT.Marshaller;

	[JsonConverter(typeof(CollectNotAvailableFailure_JsonNetConverter))]
    public class CollectNotAvailableFailure {
        /// <summary>
        /// This is the only constructor, so every instance is alike and nothing but the type itself
        /// tells one case from another.
        /// </summary>
        public CollectNotAvailableFailure() {
        }
		
		public String GetPackageName() {
            return RTTI_PACKAGE;
        }
		
		public String GetClassName() {
            return RTTI_CLASSNAME;
        }
		
		public String GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
		
		public static readonly String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly String RTTI_CLASSNAME = "CollectNotAvailableFailure";
        public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.CollectNotAvailableFailure";
    }
}
