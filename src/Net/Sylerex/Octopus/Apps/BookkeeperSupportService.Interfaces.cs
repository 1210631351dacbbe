/*
 * Client and server contracts for support operations on bookkeeping within an environment. They
 * cover retrieving by user, app and environment, granting or disposing item units in a bucket,
 * dropping a bucket, and listing purchases and coupons. Users are named by a raw Guid here rather
 * than a UserID.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Net.Sylerex.Services.Bookkeeper;
	using Net.Sylerex.Octopus.Apps;
	using Net.Sylerex.Octopus.Common;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System.Collections.Generic;
	using System;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	public interface IBookkeeperSupportServiceClient<C> where C : class, IClientTransportContext
	{
		void Retrieve(Guid user, AppID app, Net.Sylerex.Octopus.Common.Environment env, Action<BookkeeperSupportService.OutRetrieve> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Grant and Dispose share one shape, an environment, a bucket and a list of ItemUnit, and
		/// differ only in name and result type; Drop takes the bucket with no items.
		/// </summary>
		void Grant(Net.Sylerex.Octopus.Common.Environment env, BucketID bucket, List<ItemUnit> items, Action<BookkeeperSupportService.OutGrant> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Dispose is an ordinary interface method; the interface does not extend IDisposable, so a
		/// using block will not call it.
		/// </summary>
		void Dispose(Net.Sylerex.Octopus.Common.Environment env, BucketID bucket, List<ItemUnit> items, Action<BookkeeperSupportService.OutDispose> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Drop(Net.Sylerex.Octopus.Common.Environment env, BucketID bucket, Action<BookkeeperSupportService.OutDrop> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// GetPurchases also takes an Iterator, while GetCoupons takes the same user, app and
		/// environment without one.
		/// </summary>
		void GetPurchases(Guid user, AppID app, Net.Sylerex.Octopus.Common.Environment env, Iterator iterator, Action<BookkeeperSupportService.OutGetPurchases> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetCoupons(Guid user, AppID app, Net.Sylerex.Octopus.Common.Environment env, Action<BookkeeperSupportService.OutGetCoupons> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	public interface IBookkeeperSupportServiceServer<C>
	{
		BookkeeperSupportService.OutRetrieve Retrieve(C ctx, Guid user, AppID app, Net.Sylerex.Octopus.Common.Environment env);
		BookkeeperSupportService.OutGrant Grant(C ctx, Net.Sylerex.Octopus.Common.Environment env, BucketID bucket, List<ItemUnit> items);
		BookkeeperSupportService.OutDispose Dispose(C ctx, Net.Sylerex.Octopus.Common.Environment env, BucketID bucket, List<ItemUnit> items);
		BookkeeperSupportService.OutDrop Drop(C ctx, Net.Sylerex.Octopus.Common.Environment env, BucketID bucket);
		BookkeeperSupportService.OutGetPurchases GetPurchases(C ctx, Guid user, AppID app, Net.Sylerex.Octopus.Common.Environment env, Iterator iterator);
		BookkeeperSupportService.OutGetCoupons GetCoupons(C ctx, Guid user, AppID app, Net.Sylerex.Octopus.Common.Environment env);
	}
}
