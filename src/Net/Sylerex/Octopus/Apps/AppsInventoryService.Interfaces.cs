/*
 * Client and server contracts for an app's inventory items. They cover creating an item from
 * PortalInventoryItemContent, replacing a whole PortalInventoryItem, deleting or listing items,
 * and registering or unregistering an item for an environment. Client calls report through
 * onSuccess and onFailure. Server methods take the context first and return the
 * AppsInventoryService.Out type.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Net.Sylerex.Services.Bookkeeper;
	using Net.Sylerex.Octopus.Common;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System;
	using static IRT.Serialize.Primitive;
	public interface IAppsInventoryServiceClient<C> where C : class, IClientTransportContext
	{
		/// <summary>
		/// Creation takes only the app and the content, while UpdateItem takes the full
		/// PortalInventoryItem and DeleteItem takes just the ItemID.
		/// </summary>
		void CreateItem(AppID app, PortalInventoryItemContent content, Action<AppsInventoryService.OutCreateItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UpdateItem(PortalInventoryItem item, Action<AppsInventoryService.OutUpdateItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void DeleteItem(ItemID id, Action<AppsInventoryService.OutDeleteItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetItems(AppID app, Action<AppsInventoryService.OutGetItems> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// RegisterItem and UnregisterItem take the same ItemID and environment pair and differ
		/// only in their result type.
		/// </summary>
		void RegisterItem(ItemID id, Net.Sylerex.Octopus.Common.Environment env, Action<AppsInventoryService.OutRegisterItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UnregisterItem(ItemID id, Common.Environment env, Action<AppsInventoryService.OutUnregisterItem> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	/// <summary>
	/// C is unconstrained on this side, unlike the client, whose class constraint lets ctx default
	/// to null.
	/// </summary>
	public interface IAppsInventoryServiceServer<C>
	{
		AppsInventoryService.OutCreateItem CreateItem(C ctx, AppID app, PortalInventoryItemContent content);
		AppsInventoryService.OutUpdateItem UpdateItem(C ctx, PortalInventoryItem item);
		AppsInventoryService.OutDeleteItem DeleteItem(C ctx, ItemID id);
		AppsInventoryService.OutGetItems GetItems(C ctx, AppID app);
		AppsInventoryService.OutRegisterItem RegisterItem(C ctx, ItemID id, Net.Sylerex.Octopus.Common.Environment env);
		AppsInventoryService.OutUnregisterItem UnregisterItem(C ctx, ItemID id, Net.Sylerex.Octopus.Common.Environment env);
	}
}
