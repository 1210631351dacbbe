/*
 * Configuration for Vortex: an events section and a traits section, plus identity strings. It is
 * serialized through its own converter and is used both as the "configure" input and as the found
 * case of "getConfiguration".
 */
using IRT;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Vortex {
	[Newtonsoft.Json.JsonConverterAttribute(typeof(VortexConfiguration_JsonNetConverter))]
	public class VortexConfiguration {

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
        public static readonly string RTTI_CLASSNAME = "VortexConfiguration";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.VortexConfiguration";

        /// <summary>
        /// The parameterless form leaves Events and Traits null. The InConfigure reader relies on
        /// this constructor to create an empty instance that the serializer then fills.
        /// </summary>
        public VortexConfiguration () { 

        }

                
        //ctor used in pattern_constructor
		public VortexConfiguration (Net.Sylerex.Services.Vortex.EventConfiguration events, Net.Sylerex.Services.Vortex.TraitsConfiguration traits) { 
			
			// Both sections are stored by reference, unchecked.
			this.Events = events;
		
			this.Traits = traits;
		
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

        public Net.Sylerex.Services.Vortex.EventConfiguration Events { get; set; }

        public Net.Sylerex.Services.Vortex.TraitsConfiguration Traits { get; set; }
	}
    
               
}
