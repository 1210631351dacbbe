/*
 * Synchronous server contract for coupon administration that mirrors the private coupons client.
 * Each handler takes the call context first, then the same arguments in the same order, and
 * returns the matching PrivateCouponsService output. Register handlers receive the ID to use along
 * with the data, and update handlers receive a full MassCoupon or CouponTemplate.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivateCouponsService

   public interface IPrivateCouponsServiceServer<C> {
      PrivateCouponsService.OutRegisterMassCoupon RegisterMassCoupon(C ctx, AppId app, MassCouponData coupon, CouponID id);
      PrivateCouponsService.OutUpdateMassCoupon UpdateMassCoupon(C ctx, MassCoupon coupon);
      PrivateCouponsService.OutUnregisterMassCoupon UnregisterMassCoupon(C ctx, CouponID id);
      PrivateCouponsService.OutRegisterCouponTemplate RegisterCouponTemplate(C ctx, AppId app, CouponTemplateData coupon, CouponTemplateID id);
      PrivateCouponsService.OutUpdateCouponTemplate UpdateCouponTemplate(C ctx, CouponTemplate coupon);
      PrivateCouponsService.OutUnregisterCouponTemplate UnregisterCouponTemplate(C ctx, CouponTemplateID id);
      PrivateCouponsService.OutGetMassCoupons GetMassCoupons(C ctx, AppId app, OffsetLimit iterator);
      PrivateCouponsService.OutGetCouponTemplates GetCouponTemplates(C ctx, AppId app, OffsetLimit iterator);
      PrivateCouponsService.OutGetIssuedCoupons GetIssuedCoupons(C ctx, AppId app, CouponTemplateID templateId, OffsetLimit iterator);
      /// <summary>
      /// Unlike the list handlers, this one takes no OffsetLimit, so the caller cannot page its
      /// result.
      /// </summary>
      PrivateCouponsService.OutGetUserCoupons GetUserCoupons(C ctx, AppId app, Guid userId);
      PrivateCouponsService.OutIssueTargeted IssueTargeted(C ctx, CouponTemplateID templateId, List<Guid> recipients, string message, CouponID id);
   }
}
