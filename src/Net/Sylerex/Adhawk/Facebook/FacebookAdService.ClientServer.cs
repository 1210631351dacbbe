/*
 * Carries the five FacebookAdService operations between a caller and a server implementation. On
 * the client side, each call packs its arguments into the matching FacebookAdService.In* input
 * object. It then hands that object to the current transport, along with the service name, a
 * method name and a callback built from the caller's success, failure and optional any handlers.
 * On the server side, the dispatcher takes a method name and marshalled data, unmarshals the same
 * In* type, invokes the server and marshals the return value back. The method-name strings in the
 * client methods and in the dispatcher's switch must stay identical for a call to reach its
 * handler.
 */
using System;
using System.IO;
using System.Collections.Generic;
namespace Net.Sylerex.Adhawk.Facebook {
    public class FacebookAdServiceClientGeneric<C>: IFacebookAdServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext {
        /// <summary>
        /// Every client method reads this property when it is called, so replacing it through
        /// SetHTTPTransport affects only calls made afterwards.
        /// </summary>
        public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }
        public FacebookAdServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
            Transport = t;
        }
        /// <summary>
        /// Drops the transport given to the constructor and builds a new HTTP transport for the
        /// endpoint and marshaller. With blocking false (the default) it builds
        /// AsyncHttpTransportGeneric, and with true it builds SyncHttpTransportGeneric; timeout is
        /// passed unchanged to either one.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
            else {
                Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }
        /// <summary>
        /// Each client method wraps its arguments in the In* type that the dispatcher unmarshals,
        /// then calls Send with the result type that the dispatcher marshals, here Boolean. onAny
        /// and ctx default to null and are forwarded as given.
        /// </summary>
        public void Create(FacebookCresdData creds, FacebookAdData data, Action<System.Boolean> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            FacebookAdService.InCreate input = new FacebookAdService.InCreate(creds, data);
            Transport.Send<FacebookAdService.InCreate, System.Boolean>("FacebookAdService", "create", input, new IRT.Transport.Client.ClientTransportCallback<System.Boolean>(onSuccess, onFailure, onAny), ctx);
        }
        public void FetchById(FacebookCresdData creds, System.String id, Action<FacebookAdData> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            FacebookAdService.InFetchById input = new FacebookAdService.InFetchById(creds, id);
            Transport.Send<FacebookAdService.InFetchById, FacebookAdData>("FacebookAdService", "fetchById", input, new IRT.Transport.Client.ClientTransportCallback<FacebookAdData>(onSuccess, onFailure, onAny), ctx);
        }
        public void Update(FacebookCresdData creds, System.String id, FacebookAdData data, Action<FacebookAdData> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            FacebookAdService.InUpdate input = new FacebookAdService.InUpdate(creds, id, data);
            Transport.Send<FacebookAdService.InUpdate, FacebookAdData>("FacebookAdService", "update", input, new IRT.Transport.Client.ClientTransportCallback<FacebookAdData>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// GetAll sends a FacebookAdData along with the credentials and expects a list back,
        /// matching the server-side GetAll signature.
        /// </summary>
        public void GetAll(FacebookCresdData creds, FacebookAdData data, Action<List<FacebookAdData>> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            FacebookAdService.InGetAll input = new FacebookAdService.InGetAll(creds, data);
            Transport.Send<FacebookAdService.InGetAll, List<FacebookAdData>>("FacebookAdService", "getAll", input, new IRT.Transport.Client.ClientTransportCallback<List<FacebookAdData>>(onSuccess, onFailure, onAny), ctx);
        }
        public void DeleteById(FacebookCresdData creds, System.String id, Action<System.Boolean> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null) {
            FacebookAdService.InDeleteById input = new FacebookAdService.InDeleteById(creds, id);
            Transport.Send<FacebookAdService.InDeleteById, System.Boolean>("FacebookAdService", "deleteById", input, new IRT.Transport.Client.ClientTransportCallback<System.Boolean>(onSuccess, onFailure, onAny), ctx);
        }
    }
    /// <summary>
    /// Fixes the context type to the plain IClientTransportContext for callers that need no context
    /// of their own.
    /// </summary>
    public class FacebookAdServiceClient: FacebookAdServiceClientGeneric< IRT.Transport.Client.IClientTransportContext > {
        public FacebookAdServiceClient(IRT.Transport.Client.IClientTransport< IRT.Transport.Client.IClientTransportContext > t): base(t) {}
    }
    public class FacebookAdServiceDispatcher<C, D>: IRT.IServiceDispatcher<C, D> {
        protected IRT.Marshaller.IMarshaller<D> marshaller;
        protected IFacebookAdServiceServer<C> server;
        public FacebookAdServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IFacebookAdServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }
        public string GetSupportedService() {
            return "FacebookAdService";
        }
        /// <summary>
        /// GetSupportedMethods returns this static array itself rather than a copy, so a caller
        /// that changes it changes the list every later caller sees. It must list exactly the case
        /// labels in Dispatch.
        /// </summary>
        readonly static string[] methods = new string[]{ "create", "fetchById", "update", "getAll", "deleteById" };
        public string[] GetSupportedMethods() {
            return methods;
        }
        /// <summary>
        /// For a known method, unmarshals data as that method's In* type, calls the server with ctx
        /// plus the input's fields, and marshals the return value. For example, "deleteById" reads
        /// Creds and Id, calls server.DeleteById and returns the marshalled Boolean. Any other
        /// name, including null or a name that differs only in letter case, throws
        /// DispatcherException.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch (method) {
            case "create":
                FacebookAdService.InCreate createInput = marshaller.Unmarshal<FacebookAdService.InCreate>(data);
                return marshaller.Marshal<System.Boolean>(server.Create(ctx, createInput.Creds, createInput.Data));
            case "fetchById":
                FacebookAdService.InFetchById fetchByIdInput = marshaller.Unmarshal<FacebookAdService.InFetchById>(data);
                return marshaller.Marshal<FacebookAdData>(server.FetchById(ctx, fetchByIdInput.Creds, fetchByIdInput.Id));
            case "update":
                FacebookAdService.InUpdate updateInput = marshaller.Unmarshal<FacebookAdService.InUpdate>(data);
                return marshaller.Marshal<FacebookAdData>(server.Update(ctx, updateInput.Creds, updateInput.Id, updateInput.Data));
            case "getAll":
                FacebookAdService.InGetAll getAllInput = marshaller.Unmarshal<FacebookAdService.InGetAll>(data);
                return marshaller.Marshal<List<FacebookAdData>>(server.GetAll(ctx, getAllInput.Creds, getAllInput.Data));
            case "deleteById":
                FacebookAdService.InDeleteById deleteByIdInput = marshaller.Unmarshal<FacebookAdService.InDeleteById>(data);
                return marshaller.Marshal<System.Boolean>(server.DeleteById(ctx, deleteByIdInput.Creds, deleteByIdInput.Id));
            default:
                throw new IRT.DispatcherException(String.Format("Method {0} is not supported by FacebookAdServiceDispatcher.", method));
            }
        }
    }
    public abstract class FacebookAdServiceServer<C, D>: FacebookAdServiceDispatcher<C, D>, IFacebookAdServiceServer<C> {
        /// <summary>
        /// The base constructor runs with a null server; assigning this right after makes Dispatch
        /// call this object's own virtual methods, so a subclass overrides only the operations it
        /// serves.
        /// </summary>
        public FacebookAdServiceServer(IRT.Marshaller.IMarshaller<D> marshaller): base(marshaller, null) {
            this.server = this;
        }
        /// <summary>
        /// An operation that is not overridden returns its type's default: false for Create and
        /// DeleteById, and null for FetchById, Update and GetAll.
        /// </summary>
        public virtual System.Boolean Create(C ctx, FacebookCresdData creds, FacebookAdData data) {
            return default(System.Boolean);
        }
        public virtual FacebookAdData FetchById(C ctx, FacebookCresdData creds, System.String id) {
            return default(FacebookAdData);
        }
        public virtual FacebookAdData Update(C ctx, FacebookCresdData creds, System.String id, FacebookAdData data) {
            return default(FacebookAdData);
        }
        public virtual List<FacebookAdData> GetAll(C ctx, FacebookCresdData creds, FacebookAdData data) {
            return default(List<FacebookAdData>);
        }
        public virtual System.Boolean DeleteById(C ctx, FacebookCresdData creds, System.String id) {
            return default(System.Boolean);
        }
    }
}
