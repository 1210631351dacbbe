/*
 * Client and server contracts for flows in an app. They cover creating from FlowData, updating a
 * whole AppFlow, deleting or getting by FlowID, listing flows or promotions, and promoting or
 * demoting a flow for an environment. Client calls report through onSuccess and onFailure. Server
 * methods take the context first and return FlowService.Out values.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Net.Sylerex.Octopus.Apps;
	using Net.Sylerex.Octopus.Common;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	public interface IFlowServiceClient<C> where C : class, IClientTransportContext
	{
		void Create(AppID app, FlowData data, Action<FlowService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Update(AppFlow flow, Action<FlowService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Delete(FlowID id, Action<FlowService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Get(FlowID id, Action<FlowService.OutGet> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// GetAll and GetPromotions share the Iterator, sort, direction and filter arguments, and
		/// only GetAll has includePromotions; sort and sortDirection are nullable, so either may be
		/// passed as null.
		/// </summary>
		void GetAll(AppID app, bool includePromotions, Iterator iterator, FlowSort? sort, SortDirection? sortDirection, string filter, Action<FlowService.OutGetAll> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetPromotions(AppID app, Iterator iterator, FlowSort? sort, SortDirection? sortDirection, string filter, Action<FlowService.OutGetPromotions> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Promote(FlowID id, Common.Environment env, SpaceID fromSpace, SpaceID toSpace, Action<FlowService.OutPromote> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Demote takes one space, named fromSpace as on Promote, while Promote also names the
		/// destination toSpace.
		/// </summary>
		void Demote(FlowID id, Common.Environment env, SpaceID fromSpace, Action<FlowService.OutDemote> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	public interface IFlowServiceServer<C>
	{
		FlowService.OutCreate Create(C ctx, AppID app, FlowData data);
		FlowService.OutUpdate Update(C ctx, AppFlow flow);
		FlowService.OutDelete Delete(C ctx, FlowID id);
		FlowService.OutGet Get(C ctx, FlowID id);
		FlowService.OutGetAll GetAll(C ctx, AppID app, bool includePromotions, Iterator iterator, FlowSort? sort, SortDirection? sortDirection, string filter);
		FlowService.OutGetPromotions GetPromotions(C ctx, AppID app, Iterator iterator, FlowSort? sort, SortDirection? sortDirection, string filter);
		FlowService.OutPromote Promote(C ctx, FlowID id, Net.Sylerex.Octopus.Common.Environment env, SpaceID fromSpace, SpaceID toSpace);
		FlowService.OutDemote Demote(C ctx, FlowID id, Net.Sylerex.Octopus.Common.Environment env, SpaceID fromSpace);
	}
}
