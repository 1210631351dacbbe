/*
 * Holds one nullable Slicing value, which may be left null.
 */
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Clerk {
   [JsonConverter(typeof(Capacity_JsonNetConverter))]
   public interface Capacity : IRTTI {
      Slicing? Slicing { get; set; }
   }
}
