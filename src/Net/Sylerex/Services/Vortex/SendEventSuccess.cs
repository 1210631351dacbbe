/*
 * Holds the success result for a sent event: the event id and a list of unknown field names, along
 * with identity strings. The list is serialized as a JSON array by its converter.
 */
using System.Collections.Generic;
using IRT;

namespace Net.Sylerex.Services.Vortex {
	[Newtonsoft.Json.JsonConverterAttribute(typeof(SendEventSuccess_JsonNetConverter))]
	public class SendEventSuccess {

        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
        public static readonly string RTTI_CLASSNAME = "SendEventSuccess";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.SendEventSuccess";

        public SendEventSuccess () { 

            // Starting with an empty list lets the converter's foreach run on a default instance.
            this.UnknownFields = new List<string>(); 

        }

                
        //ctor used in pattern_constructor
		public SendEventSuccess (string eventId, List<string> unknownFields) { 
			
			this.EventId = eventId;
		
			// The list reference is kept, not copied, so later changes by the caller show through.
			// A null list would make the writer's foreach throw.
			this.UnknownFields = unknownFields;
		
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

        public string EventId { get; set; }

        public List<string> UnknownFields { get; set; }
	}
    
           
}
