/*
 * Client and server contracts for experiments within an app. They cover creating from
 * ExperimentData, updating a whole Experiment, deleting, reading one or many, listing promotions,
 * and moving an experiment between spaces for an environment. Client methods pass results to
 * onSuccess and errors to onFailure. Server methods take the context first and return the matching
 * ExperimentsService.Out type.
 */
namespace Net.Sylerex.Octopus.Analytics
{
	using Net.Sylerex.Octopus.Analytics;
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	/// <summary>
	/// Common.Iterator and Common.Environment resolve to Net.Sylerex.Octopus.Common through the
	/// enclosing namespace; the prefix also keeps Environment apart from System.Environment.
	/// </summary>
	public interface IExperimentsServiceClient<C> where C : class, IClientTransportContext
	{
		void Create(AppID app, ExperimentData data, Action<ExperimentsService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Update takes the complete Experiment rather than an id plus data, unlike Create, which
		/// pairs an AppID with ExperimentData.
		/// </summary>
		void Update(Experiment experiment, Action<ExperimentsService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Delete(ExperimentID id, Action<ExperimentsService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Get(ExperimentID id, Action<ExperimentsService.OutGet> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// The includePromotions flag and the Common.Iterator value are sent together with the app
		/// id; GetPromotions takes the app alone.
		/// </summary>
		void GetAll(AppID app, bool includePromotions, Common.Iterator iterator, Action<ExperimentsService.OutGetAll> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetPromotions(AppID app, Action<ExperimentsService.OutGetPromotions> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Promote names both a source and a destination space for the given environment, while
		/// Demote takes a single space.
		/// </summary>
		void Promote(ExperimentID id, Common.Environment env, SpaceID fromSpace, SpaceID toSpace, Action<ExperimentsService.OutPromote> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Demote(ExperimentID id, Common.Environment env, SpaceID space, Action<ExperimentsService.OutDemote> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Close(ExperimentID id, Action<ExperimentsService.OutClose> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	/// <summary>
	/// Server methods return their Out value synchronously, with ctx placed ahead of the same
	/// arguments the client call takes.
	/// </summary>
	public interface IExperimentsServiceServer<C>
	{
		ExperimentsService.OutCreate Create(C ctx, AppID app, ExperimentData data);
		ExperimentsService.OutUpdate Update(C ctx, Experiment experiment);
		ExperimentsService.OutDelete Delete(C ctx, ExperimentID id);
		ExperimentsService.OutGet Get(C ctx, ExperimentID id);
		ExperimentsService.OutGetAll GetAll(C ctx, AppID app, bool includePromotions, Common.Iterator iterator);
		ExperimentsService.OutGetPromotions GetPromotions(C ctx, AppID app);
		ExperimentsService.OutPromote Promote(C ctx, ExperimentID id, Common.Environment env, SpaceID fromSpace, SpaceID toSpace);
		ExperimentsService.OutDemote Demote(C ctx, ExperimentID id, Common.Environment env, SpaceID space);
		ExperimentsService.OutClose Close(C ctx, ExperimentID id);
	}
}
