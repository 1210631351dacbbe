/*
 * Defines an event-expiry failure that carries no fields. It exposes only its type identity
 * strings, and its JSON form is the empty object.
 */
using IRT;


namespace Net.Sylerex.Services.Vortex {
	[Newtonsoft.Json.JsonConverterAttribute(typeof(ExpiredEventFailure_JsonNetConverter))]
	public class ExpiredEventFailure {

        /// <summary>
        /// These three strings give the type's package, short name and full name, and the Get
        /// methods return them.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
        public static readonly string RTTI_CLASSNAME = "ExpiredEventFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.ExpiredEventFailure";

        public ExpiredEventFailure () { 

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
	}
    
           
}
