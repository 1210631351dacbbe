/*
 * Describes a package: its type, deliveries, an anchor price given as a currency and an integer
 * cost, granted goods, public and disabled flags, per-store IDs keyed by Store, and string
 * metadata.
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;
namespace Net.Sylerex.Services.Bookkeeper {
   [JsonConverter(typeof(PackageContent_JsonNetConverter))]
   public interface PackageContent : IRTTI {
      string Name { get; set; }
      PackageType Type { get; set; }
      List<Delivery> Deliveries { get; set; }
      StoreCurrency AnchorCurrency { get; set; }
      int AnchorCost { get; set; }
      List<ItemUnit> Goods { get; set; }
      bool Public { get; set; }
      bool Disabled { get; set; }
      Dictionary<Store, string> StoreID { get; set; }
      Dictionary<string, string> Meta { get; set; }
   }
}
