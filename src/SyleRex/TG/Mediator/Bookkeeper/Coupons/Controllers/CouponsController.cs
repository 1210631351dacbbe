/*
 * Keeps the player's claimed and unclaimed coupon lists in a persisted CouponsState and drives the
 * coupon service calls for claiming, purchasing and fetching. Each public request method builds
 * server-side IDs from the BaseController settings and the current user, then calls the service
 * with a response handler. That handler tests the response's concrete type. On success it updates
 * State and calls Save before any callback, and each failure kind becomes a matching exception for
 * onFail. The same onFail also goes straight to the service for call errors. Request classes
 * receive this controller through SetValue and call these methods from their Process.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Core;

namespace SyleRex.TG.Mediator.Bookkeeper.Coupons.Controllers
{
    public class CouponsController : Controller.ControllerWithSaveCoroutine<CouponsState>
    {
        /// <summary>
        /// Service client for every coupon call; each call takes a response handler plus a separate
        /// exception handler.
        /// </summary>
        private readonly CouponsServiceClient service;

        public CouponsController(CouponsServiceClient service) 
            : base(TGFilesPaths.User.Coupons, hasConditional: true)
        {
            this.service = service;
            Load(new CouponsState());
        }

        /// <summary>
        /// Wraps the current State in a new TGCouponsContainer on each call.
        /// </summary>
        public TGCouponsContainer GetApiCoupons()
        {
            return new TGCouponsContainer(State);
        }

        public TGTargetedCoupon ToApiCoupon(TargetedCoupon valueCoupon)
        {
            return new TGTargetedCoupon(valueCoupon);
        }

        /// <summary>
        /// Replaces both local lists with the server's lists and saves, so entries added locally by
        /// claim or purchase are superseded by the server copy.
        /// </summary>
        public void SetServerCoupons(UserCouponsResponse coupons)
        {
            State.Claimed = coupons.Claimed;
            State.Unclaimed = coupons.Unclaimed;
            Save();
        }

        /// <summary>
        /// Claims a coupon code, completes server request.
        /// </summary>
        /// <param name="code">Coupon code</param>
        /// <param name="targetBucket">Applied bonus bucket. If null - default player bucket will be used.</param>
        /// <param name="onSuccess">Success request callback</param>
        /// <param name="onFail">Fail request callback</param>
        public void ProcessClaimRequest(string code, string targetBucket,
            Action<CouponClaimResponse> onSuccess, Action<Exception> onFail)
        {
            // A null targetBucket is passed on as a null BucketID; a non-null name is combined
            // with the app ID and the current user ID.
            BucketID targetId = targetBucket != null ? new BucketID(Controller.BaseController.settings.AppId, Controller.BaseController.UserId, targetBucket) : null;
            // onFail is handed to the service directly for call errors and is also captured by the
            // response handler for server-reported failures, so one callback receives both kinds.
            service.Claim(code, targetId, OnClaimRequestSuccess(code, onSuccess, onFail), onFail);
        }

        /// <summary>
        /// Returns a closure over the code and both callbacks that sorts a claim response by type:
        /// success, BadCouponFailure, UnknownItemsFailure, then CommonFailure as the remaining
        /// case.
        /// </summary>
        private Action<CouponsService.OutClaim> OnClaimRequestSuccess(string code, Action<CouponClaimResponse> onSuccess, Action<Exception> onFail)
        {
            return responce =>
                {
                    CouponsService.OutClaim.CouponClaimResponse success = responce as CouponsService.OutClaim.CouponClaimResponse;
                    if (success != null)
                    {
                        BookkeeperDebug.Log("CouponsController:: Claim coupon code \"{0}\" success.", code);

                        // Unclaimed is a list of TargetedCoupon, so only a targeted coupon can
                        // have a local entry to remove before it moves to Claimed.
                        if (success.Value.Coupon is TargetedCoupon)
                        {
                            // Matches on Id.Id; FindIndex gives -1 when no local entry matches,
                            // and then only the add to Claimed below runs.
                            var coupon = State.Unclaimed.FindIndex(c => c.Id.Id == success.Value.Coupon.Id.Id);
                            if (coupon != -1)
                            {
                                State.Unclaimed.RemoveAt(coupon);
                                Save();
                            }
                        }

                        // Every successful claim, targeted or not, is added to Claimed and saved
                        // before onSuccess runs, so the callback already sees the updated State.
                        State.Claimed.Add(success.Value.Coupon);
                        Save();

                        if(onSuccess != null) 
                        {
                            onSuccess(success.Value);
                        }
                        return;
                    }

                    // The failure's Kind is only logged; callers get a BadCouponException with a
                    // fixed message.
                    CouponsService.OutClaim.BadCouponFailure failure01 = responce as CouponsService.OutClaim.BadCouponFailure;
                    if (failure01 != null)
                    {
                        BookkeeperDebug.LogWarning("CouponsController:: Claim coupon code \"{0}\" failed with BadCouponFailure. Reason - {1}.", code, failure01.Value.Kind.ToString());

                        if (onFail != null)
                        {
                            onFail(new BadCouponException());
                        }
                        return;
                    }


                    CouponsService.OutClaim.UnknownItemsFailure failure02 = responce as CouponsService.OutClaim.UnknownItemsFailure;
                    if (failure02 != null)
                    {
                        BookkeeperDebug.LogWarning("CouponsController:: Claim coupon code \"{0}\" failed with UnknownItemsFailure.", code);

                        if (onFail != null)
                        {
                            onFail(new UnknownItemsException());
                        }
                        return;
                    }


                    // Any response that matched none of the earlier types is cast straight to
                    // CommonFailure, and its message becomes a CommonFailureBookkeeperException.
                    CouponsService.OutClaim.CommonFailure failure03 = (CouponsService.OutClaim.CommonFailure)responce;
                    BookkeeperDebug.LogError("CouponsController:: Claim coupon code \"{0}\" fail. Code: {1}. Error: \"{2}\"", code, failure03.Value.Code.ToString(), failure03.Value.Message);

                    if (onFail != null)
                    {
                        onFail(new CommonFailureBookkeeperException(failure03.Value.Message));
                    }
                };
        }

        /// <summary>
        /// Completes server coupons request.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="onSuccess">Success request action without responce value.</param>
        /// <param name="onFail">Fail request callback</param>
        public void RetrieveCoupons(IRequestCallback<TGCouponsContainer> callback, Action onSuccess, Action<Exception> onFail)
        {
            // Both the queue-supplied callbacks and the IRequestCallback's own callbacks are
            // invoked, the queue's first; callback itself is dereferenced and must not be null.
            service.GetCoupons(responce =>
                {
                    CouponsService.OutGetCoupons.UserCouponsResponse success = responce as CouponsService.OutGetCoupons.UserCouponsResponse;
                    if (success != null)
                    {
                        BookkeeperDebug.Log("RetrieveCouponsRequest:: Getting coupons success.");

                        // Stores and saves the server lists before any callback, so GetApiCoupons
                        // below returns the fresh data.
                        SetServerCoupons(success.Value);

                        if (onSuccess != null)
                        {
                            onSuccess();
                        }

                        if (callback.OnSuccess != null)
                        {
                            callback.OnSuccess(GetApiCoupons());
                        }
                    }
                    else
                    {
                        // A non-success response is taken to be CommonFailure by a direct cast;
                        // the same exception instance goes to both failure callbacks.
                        CouponsService.OutGetCoupons.CommonFailure failure = (CouponsService.OutGetCoupons.CommonFailure)responce;
                        BookkeeperDebug.LogError("CouponsController:: Getting coupons fail. Code: {0}. Error: \"{1}\"", failure.Value.Code.ToString(), failure.Value.Message);

                        var exception = new CommonFailureBookkeeperException(failure.Value.Message);

                        if (onFail != null)
                        {
                            onFail(exception);
                        }

                        if (callback.OnFail != null) 
                        {
                            callback.OnFail(exception);
                        }
                    }
                },
                exception =>
                {
                    // Exceptions raised by the service call arrive here and are forwarded
                    // unchanged to both failure callbacks.
                    BookkeeperDebug.LogWarning("CouponsController:: Getting coupons fail. Error: \"{0}\"", exception.Message);

                    if (onFail != null)
                    {
                        onFail(exception);
                    }

                    if (callback.OnFail != null)
                    {
                        callback.OnFail(exception);
                    }
                });
        }

        public void ProcessPurchaseRequest(Guid id, List<Guid> recipients, string bucket,
            Action<CouponPurchaseResponse> onSuccess, Action<Exception> onFail)
        {
            // A null bucket is passed on as a null BucketID; a non-null name is combined with the
            // app ID and current user ID, as in the claim path.
            BucketID costBucket = bucket != null ? new BucketID(Controller.BaseController.settings.AppId, Controller.BaseController.UserId, bucket) : null;
            // The template Guid is paired with the app ID to form the service's CouponTemplateID.
            CouponTemplateID templateId = new CouponTemplateID(id, Controller.BaseController.settings.AppId);
            service.Purchase(templateId, recipients, costBucket, OnProcessPurchaseSuccess(id, recipients, onSuccess, onFail), onFail);
        }

        /// <summary>
        /// Checks run in the order CommonFailure, success, UnknownItemsFailure,
        /// NotEnoughItemsFailure, each by a type test.
        /// </summary>
        private Action<CouponsService.OutPurchase> OnProcessPurchaseSuccess(Guid id, List<Guid> recipients, Action<CouponPurchaseResponse> onSuccess, Action<Exception> onFail)
        {
            return response =>
                {
                    CouponsService.OutPurchase.CommonFailure failure = response as CouponsService.OutPurchase.CommonFailure;
                    if (failure != null)
                    {
                        BookkeeperDebug.LogError("CouponsController:: Purchasing coupon \"{0}\" fail. Code: {1}. Error: \"{2}\"", id.ToString(), failure.Value.Code.ToString(), failure.Value.Message);

                        if (onFail != null)
                        {
                            onFail(new CommonFailureBookkeeperException(failure.Value.Message));
                        }
                        return;
                    }

                    CouponsService.OutPurchase.CouponPurchaseResponse success = response as CouponsService.OutPurchase.CouponPurchaseResponse;
                    if (success != null)
                    {
                        BookkeeperDebug.Log("CouponsController:: Purchasing coupon \"{0}\" success.", id.ToString());

                        // recipients must be non-null; the new coupon is added to Unclaimed and
                        // saved only when the current user is a recipient, so a purchase for other
                        // users leaves local state unchanged.
                        if (recipients.Contains(Controller.BaseController.UserId))
                        {
                            State.Unclaimed.Add(success.Value.Coupon);
                            Save();
                        }

                        if (onSuccess != null)
                        {
                            onSuccess(success.Value);
                        }
                        return;
                    }

                    // Item failures map to UnknownItemsException or NotEnoughItemsException,
                    // letting callers tell them apart from CommonFailureBookkeeperException by
                    // type.
                    CouponsService.OutPurchase.UnknownItemsFailure failure1 = response as CouponsService.OutPurchase.UnknownItemsFailure;
                    if (failure1 != null)
                    {
                        BookkeeperDebug.LogWarning("CouponsController:: Purchasing coupon \"{0}\" failed with UnknownItemsFailure.", id.ToString());

                        if (onFail != null)
                        {
                            onFail(new UnknownItemsException());
                        }
                        return;
                    }


                    CouponsService.OutPurchase.NotEnoughItemsFailure failure2 = response as CouponsService.OutPurchase.NotEnoughItemsFailure;
                    if (failure2 != null)
                    {
                        BookkeeperDebug.LogWarning("CouponsController:: Purchasing coupon \"{0}\" failed with NotEnoughItemsFailure.", id.ToString());

                        if (onFail != null)
                        {
                            onFail(new NotEnoughItemsException());
                        }
                        return;

                    }
                };
        }
    }
}
