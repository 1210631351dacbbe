/*
 * Input envelope for the "configure" call. It carries the target AppId and the VortexConfiguration
 * to store, along with identity strings nested under the service name.
 */
using IRT;


namespace Net.Sylerex.Services.Vortex {
	public static partial class PrivateConfigurationService {

		[Newtonsoft.Json.JsonConverterAttribute(typeof(InConfigure_JsonNetConverter))]
		public class InConfigure {

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex.PrivateConfigurationService";
        public static readonly string RTTI_CLASSNAME = "InConfigure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.PrivateConfigurationService.InConfigure";

        /// <summary>
        /// The parameterless form leaves both AppId and Config null.
        /// </summary>
        public InConfigure () { 

        }

                
        //ctor used in pattern_constructor
		public InConfigure (Net.Sylerex.Services.Shared.AppId appId, Net.Sylerex.Services.Vortex.VortexConfiguration config) { 
			
			// The constructor stores the references as given, with no validation and no copying.
			this.AppId = appId;
		
			this.Config = config;
		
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

        public Net.Sylerex.Services.Shared.AppId AppId { get; set; }

        public Net.Sylerex.Services.Vortex.VortexConfiguration Config { get; set; }
	}
    
           
    }
}
