/*
 * Defines a field-less failure for a configuration that is absent. It takes part in the TgFailure
 * contract and carries only its type identity strings.
 */
using IRT;

using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Vortex {
	[Newtonsoft.Json.JsonConverterAttribute(typeof(NotExistConfigFailure_JsonNetConverter))]
	public class NotExistConfigFailure: TgFailure, IRTTI {

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
        public static readonly string RTTI_CLASSNAME = "NotExistConfigFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.NotExistConfigFailure";

        public NotExistConfigFailure () { 

        }

        public string GetPackageName() { //RTTI
            return RTTI_PACKAGE;
        }

       	public string GetClassName() { //RTTI
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName() { //RTTI
            return RTTI_FULLCLASSNAME;
        }

        /// <summary>
        /// There are no fields to carry over, so conversion produces an empty TgFailureStruct.
        /// </summary>
        public TgFailure ToTgFailure() {
            return new TgFailureStruct() {
            };
        }

        /// <summary>
        /// This is intentionally a no-op, since the type holds nothing that could be loaded from
        /// the given failure.
        /// </summary>
        public void LoadTgFailure(TgFailure value) {
        }
	}
    
           
}
