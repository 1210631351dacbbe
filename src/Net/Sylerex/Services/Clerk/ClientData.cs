/*
 * Two string-to-string dictionaries, Meta and Data, kept separate in one serializable value.
 */
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Clerk {
   [JsonConverter(typeof(ClientData_JsonNetConverter))]
   public interface ClientData : IRTTI {
      Dictionary<string, string> Meta { get; set; }
      Dictionary<string, string> Data { get; set; }
   }
}
