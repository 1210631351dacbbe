/*
 * Carries calls of the PrivateCouponsService operations between a client and a server. On the
 * client side each method packs its arguments into the matching In request object and hands it to
 * the current transport together with the service name and a lower-camel method name; the outcome
 * comes back through the onSuccess, onFailure and onAny callbacks. On the server side the
 * dispatcher matches that same method name, unmarshals the In object from raw data of type D,
 * calls the server implementation with its fields and marshals the Out result. The abstract server
 * class registers itself as the dispatcher's target, so a subclass only overrides the operations
 * it handles. The method strings in the client methods, the dispatcher's methods array and its
 * case labels are identical and must stay in step.
 */
using System;
using System.Collections.Generic;

namespace Net.Sylerex.Services.Bookkeeper {

    /// <summary>
    /// Client generic over the transport context type; because C is constrained to a class, the
    /// optional ctx argument of every call defaults to null.
    /// </summary>
    public class PrivateCouponsServiceClientGeneric<C> : IPrivateCouponsServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext {

        /// <summary>
        /// The transport is stored without a check, so a null transport only fails when the first
        /// call dereferences it, unless SetHTTPTransport replaces it before then.
        /// </summary>
        public PrivateCouponsServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
            Transport = t;
        }

        /// <summary>
        /// Only the constructor and SetHTTPTransport can change the transport; every call reads
        /// this property at send time, so swapping it affects later calls only, not requests
        /// already handed to the old transport.
        /// </summary>
        public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

        /// <summary>
        /// blocking picks the synchronous HTTP transport and otherwise the asynchronous one;
        /// endpoint, marshaller and timeout go to either constructor unchanged, so the default of
        /// 60 is interpreted by the transport.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }

        /// <summary>
        /// Every client method follows this shape: build the In object from the arguments in
        /// declaration order, wrap the three callbacks in one ClientTransportCallback, and send it
        /// with the service name, the method string and the caller's ctx. No result is returned
        /// directly.
        /// </summary>
        public void RegisterMassCoupon(Net.Sylerex.Services.Shared.AppId app, MassCouponData coupon, CouponID id, Action<PrivateCouponsService.OutRegisterMassCoupon> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InRegisterMassCoupon(app, coupon, id);
            // The string "registerMassCoupon" has to match a case label in the dispatcher's
            // Dispatch; a mismatch reaches its default branch, which throws DispatcherException.
            Transport.Send<PrivateCouponsService.InRegisterMassCoupon, PrivateCouponsService.OutRegisterMassCoupon>("PrivateCouponsService", "registerMassCoupon", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutRegisterMassCoupon>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Takes a whole MassCoupon rather than an id plus data, so the request carries the full
        /// coupon being updated.
        /// </summary>
        public void UpdateMassCoupon(MassCoupon coupon, Action<PrivateCouponsService.OutUpdateMassCoupon> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InUpdateMassCoupon(coupon);
            Transport.Send<PrivateCouponsService.InUpdateMassCoupon, PrivateCouponsService.OutUpdateMassCoupon>("PrivateCouponsService", "updateMassCoupon", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutUpdateMassCoupon>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Only the CouponID is sent; no app is included in this request.
        /// </summary>
        public void UnregisterMassCoupon(CouponID id, Action<PrivateCouponsService.OutUnregisterMassCoupon> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InUnregisterMassCoupon(id);
            Transport.Send<PrivateCouponsService.InUnregisterMassCoupon, PrivateCouponsService.OutUnregisterMassCoupon>("PrivateCouponsService", "unregisterMassCoupon", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutUnregisterMassCoupon>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Same argument pattern as RegisterMassCoupon, but with template data and a
        /// CouponTemplateID.
        /// </summary>
        public void RegisterCouponTemplate(Net.Sylerex.Services.Shared.AppId app, CouponTemplateData coupon, CouponTemplateID id, Action<PrivateCouponsService.OutRegisterCouponTemplate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InRegisterCouponTemplate(app, coupon, id);
            Transport.Send<PrivateCouponsService.InRegisterCouponTemplate, PrivateCouponsService.OutRegisterCouponTemplate>("PrivateCouponsService", "registerCouponTemplate", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutRegisterCouponTemplate>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Sends the complete CouponTemplate, mirroring UpdateMassCoupon.
        /// </summary>
        public void UpdateCouponTemplate(CouponTemplate coupon, Action<PrivateCouponsService.OutUpdateCouponTemplate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InUpdateCouponTemplate(coupon);
            Transport.Send<PrivateCouponsService.InUpdateCouponTemplate, PrivateCouponsService.OutUpdateCouponTemplate>("PrivateCouponsService", "updateCouponTemplate", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutUpdateCouponTemplate>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Only the CouponTemplateID travels in the request.
        /// </summary>
        public void UnregisterCouponTemplate(CouponTemplateID id, Action<PrivateCouponsService.OutUnregisterCouponTemplate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InUnregisterCouponTemplate(id);
            Transport.Send<PrivateCouponsService.InUnregisterCouponTemplate, PrivateCouponsService.OutUnregisterCouponTemplate>("PrivateCouponsService", "unregisterCouponTemplate", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutUnregisterCouponTemplate>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// The OffsetLimit iterator is passed through unchanged; this client does no paging of its
        /// own, so fetching further pages means calling again with a new iterator.
        /// </summary>
        public void GetMassCoupons(Net.Sylerex.Services.Shared.AppId app, Net.Sylerex.Services.Shared.OffsetLimit iterator, Action<PrivateCouponsService.OutGetMassCoupons> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InGetMassCoupons(app, iterator);
            Transport.Send<PrivateCouponsService.InGetMassCoupons, PrivateCouponsService.OutGetMassCoupons>("PrivateCouponsService", "getMassCoupons", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutGetMassCoupons>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Same shape as GetMassCoupons, sent under the method name "getCouponTemplates".
        /// </summary>
        public void GetCouponTemplates(Net.Sylerex.Services.Shared.AppId app, Net.Sylerex.Services.Shared.OffsetLimit iterator, Action<PrivateCouponsService.OutGetCouponTemplates> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InGetCouponTemplates(app, iterator);
            Transport.Send<PrivateCouponsService.InGetCouponTemplates, PrivateCouponsService.OutGetCouponTemplates>("PrivateCouponsService", "getCouponTemplates", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutGetCouponTemplates>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// Adds templateId between app and iterator; the dispatcher reads the fields in that same
        /// order when it calls the server.
        /// </summary>
        public void GetIssuedCoupons(Net.Sylerex.Services.Shared.AppId app, CouponTemplateID templateId, Net.Sylerex.Services.Shared.OffsetLimit iterator, Action<PrivateCouponsService.OutGetIssuedCoupons> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InGetIssuedCoupons(app, templateId, iterator);
            Transport.Send<PrivateCouponsService.InGetIssuedCoupons, PrivateCouponsService.OutGetIssuedCoupons>("PrivateCouponsService", "getIssuedCoupons", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutGetIssuedCoupons>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// No iterator here, unlike the other get calls; the request holds only the app and the
        /// user's Guid.
        /// </summary>
        public void GetUserCoupons(Net.Sylerex.Services.Shared.AppId app, System.Guid userId, Action<PrivateCouponsService.OutGetUserCoupons> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InGetUserCoupons(app, userId);
            Transport.Send<PrivateCouponsService.InGetUserCoupons, PrivateCouponsService.OutGetUserCoupons>("PrivateCouponsService", "getUserCoupons", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutGetUserCoupons>(onSuccess, onFailure, onAny), ctx);
        }

        /// <summary>
        /// The recipients list is handed to the request object as given; null or empty lists are
        /// not checked on this side.
        /// </summary>
        public void IssueTargeted(CouponTemplateID templateId, List<System.Guid> recipients, string message, CouponID id, Action<PrivateCouponsService.OutIssueTargeted> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = default(C)) {
            var data = new PrivateCouponsService.InIssueTargeted(templateId, recipients, message, id);
            Transport.Send<PrivateCouponsService.InIssueTargeted, PrivateCouponsService.OutIssueTargeted>("PrivateCouponsService", "issueTargeted", data, new IRT.Transport.Client.ClientTransportCallback<PrivateCouponsService.OutIssueTargeted>(onSuccess, onFailure, onAny), ctx);
        }
    }

    /// <summary>
    /// Non-generic client for callers that need no custom context type; it fixes C to the context
    /// interface itself.
    /// </summary>
    public class PrivateCouponsServiceClient : PrivateCouponsServiceClientGeneric<IRT.Transport.Client.IClientTransportContext> {

        public PrivateCouponsServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t)
            : base(t) {
        }
    }

    /// <summary>
    /// Server-side router: turns (ctx, method name, raw data) into a call on an
    /// IPrivateCouponsServiceServer and returns the marshalled reply as the same raw type D.
    /// </summary>
    public class PrivateCouponsServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D> {
        /// <summary>
        /// Used in both directions: Unmarshal decodes the request and Marshal encodes the result.
        /// </summary>
        protected IRT.Marshaller.IMarshaller<D> marshaller;
        /// <summary>
        /// Protected so the abstract server subclass can point it at itself after the base
        /// constructor has run.
        /// </summary>
        protected IPrivateCouponsServiceServer<C> server;

        public PrivateCouponsServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IPrivateCouponsServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }

        // Return name of the service.
        public string GetSupportedService() { return "PrivateCouponsService"; }

        // Return list of methods of the service.
        public string[] GetSupportedMethods() { return methods; }
        /// <summary>
        /// Must list the same names as the case labels in Dispatch. GetSupportedMethods returns
        /// this one static array, not a copy, so every caller sees the same instance.
        /// </summary>
        private static readonly string[] methods = new string[] { "registerMassCoupon", "updateMassCoupon", "unregisterMassCoupon", "registerCouponTemplate", "updateCouponTemplate", "unregisterCouponTemplate", "getMassCoupons", "getCouponTemplates", "getIssuedCoupons", "getUserCoupons", "issueTargeted"
        };

        /// <summary>
        /// Example: method "getUserCoupons" unmarshals data into InGetUserCoupons, calls
        /// server.GetUserCoupons(ctx, inp.App, inp.UserId) and marshals the OutGetUserCoupons it
        /// returns. Matching is an exact, case-sensitive string comparison, so "GetUserCoupons"
        /// falls through to the default branch.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch (method) {
                case "registerMassCoupon": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InRegisterMassCoupon>(data);
                        // The In fields are passed in the same order the client used to build the
                        // request, so the server method receives app, coupon data and id in that
                        // order.
                        return marshaller.Marshal<PrivateCouponsService.OutRegisterMassCoupon>(server.RegisterMassCoupon(ctx, inp.App, inp.Coupon, inp.Id));
                    }
                case "updateMassCoupon": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InUpdateMassCoupon>(data);
                        return marshaller.Marshal<PrivateCouponsService.OutUpdateMassCoupon>(server.UpdateMassCoupon(ctx, inp.Coupon));
                    }
                case "unregisterMassCoupon": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InUnregisterMassCoupon>(data);
                        return marshaller.Marshal<PrivateCouponsService.OutUnregisterMassCoupon>(server.UnregisterMassCoupon(ctx, inp.Id));
                    }
                case "registerCouponTemplate": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InRegisterCouponTemplate>(data);
                        return marshaller.Marshal<PrivateCouponsService.OutRegisterCouponTemplate>(server.RegisterCouponTemplate(ctx, inp.App, inp.Coupon, inp.Id));
                    }
                case "updateCouponTemplate": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InUpdateCouponTemplate>(data);
                        return marshaller.Marshal<PrivateCouponsService.OutUpdateCouponTemplate>(server.UpdateCouponTemplate(ctx, inp.Coupon));
                    }
                case "unregisterCouponTemplate": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InUnregisterCouponTemplate>(data);
                        return marshaller.Marshal<PrivateCouponsService.OutUnregisterCouponTemplate>(server.UnregisterCouponTemplate(ctx, inp.Id));
                    }
                case "getMassCoupons": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InGetMassCoupons>(data);
                        return marshaller.Marshal<PrivateCouponsService.OutGetMassCoupons>(server.GetMassCoupons(ctx, inp.App, inp.Iterator));
                    }
                case "getCouponTemplates": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InGetCouponTemplates>(data);
                        return marshaller.Marshal<PrivateCouponsService.OutGetCouponTemplates>(server.GetCouponTemplates(ctx, inp.App, inp.Iterator));
                    }
                case "getIssuedCoupons": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InGetIssuedCoupons>(data);
                        // Passes TemplateId between App and Iterator, matching the order of the
                        // client's GetIssuedCoupons arguments.
                        return marshaller.Marshal<PrivateCouponsService.OutGetIssuedCoupons>(server.GetIssuedCoupons(ctx, inp.App, inp.TemplateId, inp.Iterator));
                    }
                case "getUserCoupons": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InGetUserCoupons>(data);
                        return marshaller.Marshal<PrivateCouponsService.OutGetUserCoupons>(server.GetUserCoupons(ctx, inp.App, inp.UserId));
                    }
                case "issueTargeted": {
                        var inp = marshaller.Unmarshal<PrivateCouponsService.InIssueTargeted>(data);
                        // Recipients and Message are forwarded exactly as unmarshalled.
                        return marshaller.Marshal<PrivateCouponsService.OutIssueTargeted>(server.IssueTargeted(ctx, inp.TemplateId, inp.Recipients, inp.Message, inp.Id));
                    }
                // Any name not in the list ends here, and the exception message includes the name
                // that was received.
                default: {
                        throw new IRT.DispatcherException(String.Format("Method {0} is not supported by PrivateCouponsServiceDispatcher.", method));
                    }
            }
        }
    }

    /// <summary>
    /// Convenience base that is both dispatcher and implementation: a subclass overrides the
    /// operations it supports and can be registered directly as the dispatcher.
    /// </summary>
    public abstract class PrivateCouponsServiceServer<C, D> : PrivateCouponsServiceDispatcher<C, D>, IPrivateCouponsServiceServer<C> {

        /// <summary>
        /// null is passed to the base because this cannot be used in a constructor initializer; the
        /// next line sets server so that Dispatch calls this object's overrides.
        /// </summary>
        public PrivateCouponsServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
            server = this;
        }

        /// <summary>
        /// Each default implementation returns null, so a method that is not overridden makes
        /// Dispatch pass null to Marshal instead of throwing.
        /// </summary>
        public virtual PrivateCouponsService.OutRegisterMassCoupon RegisterMassCoupon(C ctx, Net.Sylerex.Services.Shared.AppId app, MassCouponData coupon, CouponID id) { return null; }

        public virtual PrivateCouponsService.OutUpdateMassCoupon UpdateMassCoupon(C ctx, MassCoupon coupon) { return null; }

        public virtual PrivateCouponsService.OutUnregisterMassCoupon UnregisterMassCoupon(C ctx, CouponID id) { return null; }

        public virtual PrivateCouponsService.OutRegisterCouponTemplate RegisterCouponTemplate(C ctx, Net.Sylerex.Services.Shared.AppId app, CouponTemplateData coupon, CouponTemplateID id) { return null; }

        public virtual PrivateCouponsService.OutUpdateCouponTemplate UpdateCouponTemplate(C ctx, CouponTemplate coupon) { return null; }

        public virtual PrivateCouponsService.OutUnregisterCouponTemplate UnregisterCouponTemplate(C ctx, CouponTemplateID id) { return null; }

        public virtual PrivateCouponsService.OutGetMassCoupons GetMassCoupons(C ctx, Net.Sylerex.Services.Shared.AppId app, Net.Sylerex.Services.Shared.OffsetLimit iterator) { return null; }

        public virtual PrivateCouponsService.OutGetCouponTemplates GetCouponTemplates(C ctx, Net.Sylerex.Services.Shared.AppId app, Net.Sylerex.Services.Shared.OffsetLimit iterator) { return null; }

        public virtual PrivateCouponsService.OutGetIssuedCoupons GetIssuedCoupons(C ctx, Net.Sylerex.Services.Shared.AppId app, CouponTemplateID templateId, Net.Sylerex.Services.Shared.OffsetLimit iterator) { return null; }

        public virtual PrivateCouponsService.OutGetUserCoupons GetUserCoupons(C ctx, Net.Sylerex.Services.Shared.AppId app, System.Guid userId) { return null; }

        /// <summary>
        /// Same default as the others: until overridden, issueTargeted answers with a marshalled
        /// null.
        /// </summary>
        public virtual PrivateCouponsService.OutIssueTargeted IssueTargeted(C ctx, CouponTemplateID templateId, List<System.Guid> recipients, string message, CouponID id) { return null; }
    }
}
