/*
 * Callback-based administrative client contract for two coupon kinds, mass coupons and coupon
 * templates, plus queries for issued and per-user coupons and targeted issuing. Register calls
 * take an AppId, the coupon data and a caller-supplied ID. Update calls take the whole coupon
 * object, and unregister calls take only the ID. List calls page through an OffsetLimit iterator,
 * while GetUserCoupons looks up a single user by Guid. As elsewhere, every result comes back only
 * through onSuccess or onFailure.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivateCouponsService

   public interface IPrivateCouponsServiceClient<C> where C : class, IClientTransportContext {
        void RegisterMassCoupon(AppId app, MassCouponData coupon, CouponID id, Action<PrivateCouponsService.OutRegisterMassCoupon> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void UpdateMassCoupon(MassCoupon coupon, Action<PrivateCouponsService.OutUpdateMassCoupon> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void UnregisterMassCoupon(CouponID id, Action<PrivateCouponsService.OutUnregisterMassCoupon> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void RegisterCouponTemplate(AppId app, CouponTemplateData coupon, CouponTemplateID id, Action<PrivateCouponsService.OutRegisterCouponTemplate> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void UpdateCouponTemplate(CouponTemplate coupon, Action<PrivateCouponsService.OutUpdateCouponTemplate> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void UnregisterCouponTemplate(CouponTemplateID id, Action<PrivateCouponsService.OutUnregisterCouponTemplate> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetMassCoupons(AppId app, OffsetLimit iterator, Action<PrivateCouponsService.OutGetMassCoupons> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetCouponTemplates(AppId app, OffsetLimit iterator, Action<PrivateCouponsService.OutGetCouponTemplates> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// Filters issued coupons by both application and template, and pages them like the other
        /// list calls.
        /// </summary>
        void GetIssuedCoupons(AppId app, CouponTemplateID templateId, OffsetLimit iterator, Action<PrivateCouponsService.OutGetIssuedCoupons> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetUserCoupons(AppId app, Guid userId, Action<PrivateCouponsService.OutGetUserCoupons> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// IssueTargeted takes a template ID, recipient GUIDs, a message and the CouponID for the
        /// issued coupon; it has no AppId parameter.
        /// </summary>
        void IssueTargeted(CouponTemplateID templateId, List<Guid> recipients, string message, CouponID id, Action<PrivateCouponsService.OutIssueTargeted> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
