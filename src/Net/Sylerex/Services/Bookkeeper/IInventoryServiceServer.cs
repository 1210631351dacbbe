/*
 * Synchronous server contract that mirrors the inventory client. Each handler gets the context
 * first, then the client's arguments in the same order, and returns the typed output instead of
 * using callbacks.
 */
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
namespace Net.Sylerex.Services.Bookkeeper {
// InventoryService

   public interface IInventoryServiceServer<C> {
      InventoryService.OutRetrieve Retrieve(C ctx);
      InventoryService.OutGrant Grant(C ctx, List<ItemUnit> items, BucketID bucket);
      InventoryService.OutDispose Dispose(C ctx, List<ItemUnit> items, BucketID bucket);
      InventoryService.OutDrop Drop(C ctx, BucketID bucket);
      InventoryService.OutTrade Trade(C ctx, List<ItemUnit> grantItems, List<ItemUnit> consumeItems, BucketID grantToBucket, BucketID consumeFromBucket);
   }
}
