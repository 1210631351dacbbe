/*
 * Input envelope for the "getConfiguration" call. It carries only the AppId whose configuration is
 * being requested, along with identity strings nested under the service name.
 */
using IRT;


namespace Net.Sylerex.Services.Vortex {
	public static partial class PrivateConfigurationService {

		[Newtonsoft.Json.JsonConverterAttribute(typeof(InGetConfiguration_JsonNetConverter))]
		public class InGetConfiguration {

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex.PrivateConfigurationService";
        public static readonly string RTTI_CLASSNAME = "InGetConfiguration";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.PrivateConfigurationService.InGetConfiguration";

        /// <summary>
        /// The parameterless form leaves AppId null until it is set.
        /// </summary>
        public InGetConfiguration () { 

        }

                
        //ctor used in pattern_constructor
		public InGetConfiguration (Net.Sylerex.Services.Shared.AppId appId) { 
			
			// The given AppId is stored as is.
			this.AppId = appId;
		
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
        /// This is the only payload field, and the converter writes it as its string form.
        /// </summary>
        public Net.Sylerex.Services.Shared.AppId AppId { get; set; }
	}
    
               
    }
}
