/*
 * Declares marketing contracts for coupons, game events and user exploration, each as a callback
 * client interface and a synchronous server interface with the same parameters after a leading
 * context. Coupons come as mass coupons and coupon templates, both created under an AppID and then
 * registered or unregistered per Environment. Templates are also the source for targeted issuing.
 * Game events move between spaces through Promote and Demote, and data interfaces and enums
 * describe event fields, event sort keys and device id kinds.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using System.Collections.Generic;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Octopus.Apps;
using Net.Sylerex.Octopus.Auth;
using Net.Sylerex.Services.Bookkeeper;

namespace Net.Sylerex.Octopus.Marketing {
	
	/*
	 * 	namespace Marketing
	 */
	public interface ICouponsServiceClient<C> where C : class, IClientTransportContext {
		/// <summary>
		/// Create takes the AppID plus the data-only shape, while Update takes the full MassCoupon
		/// instead of an id plus data.
		/// </summary>
		void CreateMassCoupon(AppID app, MassCouponData content, Action<CouponsService.OutCreateMassCoupon> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UpdateMassCoupon(MassCoupon coupon, Action<CouponsService.OutUpdateMassCoupon> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void DeleteMassCoupon(CouponID id, Action<CouponsService.OutDeleteMassCoupon> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetMassCoupons(AppID app, Iterator iterator, Action<CouponsService.OutGetMassCoupons> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Register and Unregister take the coupon id and one Environment, so Sandbox and Live are
		/// handled by separate calls.
		/// </summary>
		void RegisterMassCoupon(CouponID id, Common.Environment env, Action<CouponsService.OutRegisterMassCoupon> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UnregisterMassCoupon(CouponID id, Common.Environment env, Action<CouponsService.OutUnregisterMassCoupon> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Templates follow the same create, update, delete, list, register and unregister pattern
		/// as mass coupons, keyed by CouponTemplateID.
		/// </summary>
		void CreateCouponTemplate(AppID app, CouponTemplateData content, Action<CouponsService.OutCreateCouponTemplate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UpdateCouponTemplate(CouponTemplate coupon, Action<CouponsService.OutUpdateCouponTemplate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void DeleteCouponTemplate(CouponTemplateID id, Action<CouponsService.OutDeleteCouponTemplate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetCouponTemplates(AppID app, Iterator iterator, Action<CouponsService.OutGetCouponTemplates> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void RegisterCouponTemplate(CouponTemplateID id, Common.Environment env, Action<CouponsService.OutRegisterCouponTemplate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UnregisterCouponTemplate(CouponTemplateID id, Common.Environment env, Action<CouponsService.OutUnregisterCouponTemplate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Issued coupons are listed per app and per environment, with an Iterator argument as in
		/// the other list calls.
		/// </summary>
		void GetIssuedCoupons(AppID app, Common.Environment env, Iterator iterator, Action<CouponsService.OutGetIssuedCoupons> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// IssueTargeted takes the template id, a CouponID named id, the recipient Guids and a
		/// message; recipients is a list, so one call can address several users.
		/// </summary>
		void IssueTargeted(CouponTemplateID templateId, Common.Environment env, List<Guid> recipients, string message, CouponID id, Action<CouponsService.OutIssueTargeted> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	/// <summary>
	/// Server twin of the coupon client: ctx first, same arguments, Out value returned.
	/// </summary>
	public interface ICouponsServiceServer<C> {
		CouponsService.OutCreateMassCoupon CreateMassCoupon(C ctx, AppID app, MassCouponData content);
		CouponsService.OutUpdateMassCoupon UpdateMassCoupon(C ctx, MassCoupon coupon);
		CouponsService.OutDeleteMassCoupon DeleteMassCoupon(C ctx, CouponID id);
		CouponsService.OutGetMassCoupons GetMassCoupons(C ctx, AppID app, Iterator iterator);
		CouponsService.OutRegisterMassCoupon RegisterMassCoupon(C ctx, CouponID id, Common.Environment env);
		CouponsService.OutUnregisterMassCoupon UnregisterMassCoupon(C ctx, CouponID id, Common.Environment env);
		CouponsService.OutCreateCouponTemplate CreateCouponTemplate(C ctx, AppID app, CouponTemplateData content);
		CouponsService.OutUpdateCouponTemplate UpdateCouponTemplate(C ctx, CouponTemplate coupon);
		CouponsService.OutDeleteCouponTemplate DeleteCouponTemplate(C ctx, CouponTemplateID id);
		CouponsService.OutGetCouponTemplates GetCouponTemplates(C ctx, AppID app, Iterator iterator);
		CouponsService.OutRegisterCouponTemplate RegisterCouponTemplate(C ctx, CouponTemplateID id, Common.Environment env);
		CouponsService.OutUnregisterCouponTemplate UnregisterCouponTemplate(C ctx, CouponTemplateID id, Common.Environment env);
		CouponsService.OutGetIssuedCoupons GetIssuedCoupons(C ctx, AppID app, Common.Environment env, Iterator iterator);
		CouponsService.OutIssueTargeted IssueTargeted(C ctx, CouponTemplateID templateId, Common.Environment env, List<Guid> recipients, string message, CouponID id);
	}
	
	
	public interface IGameEventsServiceClient<C> where C : class, IClientTransportContext {
		void Create(AppID app, GameEventData data, Action<GameEventsService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Update(GameEvent gameEvent, Action<GameEventsService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Delete(GameEventID id, Action<GameEventsService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Get(GameEventID id, Action<GameEventsService.OutGet> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// includePromotions is passed straight to the server, while GetPromotions fetches an app's
		/// promotions on their own.
		/// </summary>
		void GetAll(AppID app, bool includePromotions, Iterator iterator, Action<GameEventsService.OutGetAll> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetPromotions(AppID app, Action<GameEventsService.OutGetPromotions> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Promote names both a source and a target space, while Demote below names only the
		/// source.
		/// </summary>
		void Promote(GameEventID id, Common.Environment env, SpaceID fromSpace, SpaceID toSpace, Action<GameEventsService.OutPromote> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Demote(GameEventID id, Common.Environment env, SpaceID fromSpace, Action<GameEventsService.OutDemote> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Close takes only the event id, with no environment or space.
		/// </summary>
		void Close(GameEventID id, Action<GameEventsService.OutClose> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	/// <summary>
	/// Server twin of the game events client, keeping each argument order after ctx.
	/// </summary>
	public interface IGameEventsServiceServer<C> {
		GameEventsService.OutCreate Create(C ctx, AppID app, GameEventData data);
		GameEventsService.OutUpdate Update(C ctx, GameEvent gameEvent);
		GameEventsService.OutDelete Delete(C ctx, GameEventID id);
		GameEventsService.OutGet Get(C ctx, GameEventID id);
		GameEventsService.OutGetAll GetAll(C ctx, AppID app, bool includePromotions, Iterator iterator);
		GameEventsService.OutGetPromotions GetPromotions(C ctx, AppID app);
		GameEventsService.OutPromote Promote(C ctx, GameEventID id, Common.Environment env, SpaceID fromSpace, SpaceID toSpace);
		GameEventsService.OutDemote Demote(C ctx, GameEventID id, Common.Environment env, SpaceID fromSpace);
		GameEventsService.OutClose Close(C ctx, GameEventID id);
	}
	
	
	public interface IUserExplorerServiceClient<C> where C : class, IClientTransportContext {
		/// <summary>
		/// Estimate, Explore and Download all take the same AppID and ExploreTarget; only Explore
		/// adds an Iterator.
		/// </summary>
		void Estimate(AppID app, ExploreTarget target, Action<UserExplorerService.OutEstimate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Explore(AppID app, ExploreTarget target, Iterator iterator, Action<UserExplorerService.OutExplore> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Download(AppID app, ExploreTarget target, Action<UserExplorerService.OutDownload> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	/// <summary>
	/// Server twin of the explorer client.
	/// </summary>
	public interface IUserExplorerServiceServer<C> {
		UserExplorerService.OutEstimate Estimate(C ctx, AppID app, ExploreTarget target);
		UserExplorerService.OutExplore Explore(C ctx, AppID app, ExploreTarget target, Iterator iterator);
		UserExplorerService.OutDownload Download(C ctx, AppID app, ExploreTarget target);
	}
	

}

namespace Net.Sylerex.Octopus.Marketing {
	/// <summary>
	/// Holds every event field except Content, which GameEventData adds.
	/// </summary>
	[Newtonsoft.Json.JsonConverterAttribute(typeof(GameEventBriefData_JsonNetConverter))]
	public interface GameEventBriefData : IRTTI {
		string Name { get; set; }
		DateTime StartsAt { get; set; }
		DateTime EndsAt { get; set; }
		UserID CreatedBy { get; set; }
		List<Tag> Tags { get; set; }
		bool DeviceTime { get; set; }
		int Duration { get; set; }
		bool Exclusive { get; set; }
	}
	/// <summary>
	/// Extends the brief shape with Content, so any GameEventData is also usable as a
	/// GameEventBriefData.
	/// </summary>
	[Newtonsoft.Json.JsonConverterAttribute(typeof(GameEventData_JsonNetConverter))]
	public interface GameEventData : GameEventBriefData {
		string Content { get; set; }
	}
	/// <summary>
	/// default(GameEventSort) is ID.
	/// </summary>
	public enum GameEventSort : int {
		ID = 0,
		Name = 1,
		CreatedBy = 2,
		StartEnd = 3,
		Duration = 4,
	}
}


namespace Net.Sylerex.Octopus.Marketing {
	/// <summary>
	/// default(DeviceIDType) is Advertisement.
	/// </summary>
	public enum DeviceIDType : int {
		Advertisement = 0,
		Vendor = 1,
		DeviceID = 2,
		RandomID = 3,
	}
}
