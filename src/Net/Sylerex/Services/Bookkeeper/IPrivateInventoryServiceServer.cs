/*
 * Synchronous server contract for inventory administration. Each handler takes the call context,
 * then the client's arguments in the same order, and returns its PrivateInventoryService output.
 * Grant and Dispose take the bucket before the item list, the opposite order to the public
 * inventory server.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivateInventoryService

   public interface IPrivateInventoryServiceServer<C> {
      PrivateInventoryService.OutRegisterItem RegisterItem(C ctx, AppId app, RegisterItemRequest item, ItemID id);
      PrivateInventoryService.OutUpdateItem UpdateItem(C ctx, Item item);
      PrivateInventoryService.OutUnregisterItem UnregisterItem(C ctx, ItemID id);
      PrivateInventoryService.OutGetRegisteredItems GetRegisteredItems(C ctx, AppId app);
      PrivateInventoryService.OutRetrieve Retrieve(C ctx, Guid user, AppId app);
      PrivateInventoryService.OutGrant Grant(C ctx, BucketID bucket, List<ItemUnit> items);
      PrivateInventoryService.OutDispose Dispose(C ctx, BucketID bucket, List<ItemUnit> items);
      PrivateInventoryService.OutDrop Drop(C ctx, BucketID bucket);
   }
}
