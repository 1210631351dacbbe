/*
 * Describes an item by name, an integer initial amount and free-form string key-value metadata.
 */
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(ItemContent_JsonNetConverter))]
   public interface ItemContent : IRTTI {
      string Name { get; set; }
      int InitialAmount { get; set; }
      Dictionary<string, string> Meta { get; set; }
   }
}
