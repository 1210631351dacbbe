/*
 * Client and server plumbing for a remote service named "AppsPackagesService" with six package
 * operations. On the client side, each call packs its arguments into an input record and hands it
 * to the current transport. It sends the service name, the method name and a callback built from
 * the success, failure and any actions. On the server side, the dispatcher maps an incoming method
 * name to three steps: unmarshal the input record, call the server object, and marshal the result.
 * The method name strings must match across client calls, dispatcher cases and the
 * supported-methods list.
 */
using System;
using System.Collections.Generic;

using IRT;
using IRT.Transport.Client;
using IRT.Marshaller;

using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps
{
    /// <summary>
    /// Client generic over the transport context type; the transport given at construction can
    /// later be swapped by SetHTTPTransport.
    /// </summary>
    public class AppsPackagesServiceClientGeneric<C> : IAppsPackagesServiceClient<C> where C : class, IClientTransportContext
    {
		public AppsPackagesServiceClientGeneric(IClientTransport<C> t) { Transport = t; }
        public IClientTransport<C> Transport { get; private set; }
        /// <summary>
        /// Replaces Transport, so later calls go through the new transport: blocking picks the
        /// synchronous HTTP transport, otherwise the asynchronous one, and endpoint, marshaller and
        /// timeout are passed to either unchanged.
        /// </summary>
        public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
	        if (blocking)
		        Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
	        else
		        Transport = new AsyncHttpTransportGeneric<C> (endpoint, marshaller, timeout);
        }

		/// <summary>
		/// Returns nothing; the outcome arrives through onSuccess or onFailure, with onAny also
		/// handed to the callback, and ctx travels with the request, defaulting to null.
		/// </summary>
		public void CreatePackage(AppID app, PortalAppPackageContent content, List<Net.Sylerex.Services.Bookkeeper.Store> stores, Action<AppsPackagesService.OutCreatePackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			AppsPackagesService.InCreatePackage input = new AppsPackagesService.InCreatePackage(app, content, stores);
			this.Transport.Send<AppsPackagesService.InCreatePackage, AppsPackagesService.OutCreatePackage>(
				"AppsPackagesService", "createPackage",
				input, new ClientTransportCallback<AppsPackagesService.OutCreatePackage>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Sends the whole package together with its stores under "updatePackage".
		/// </summary>
		public void UpdatePackage(PortalAppPackage package, List<Net.Sylerex.Services.Bookkeeper.Store> stores, Action<AppsPackagesService.OutUpdatePackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			AppsPackagesService.InUpdatePackage input = new AppsPackagesService.InUpdatePackage(package, stores);
			this.Transport.Send<AppsPackagesService.InUpdatePackage, AppsPackagesService.OutUpdatePackage>(
				"AppsPackagesService", "updatePackage",
				input, new ClientTransportCallback<AppsPackagesService.OutUpdatePackage>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Register and unregister take the same package id and environment pair and differ only in
		/// method name and record types.
		/// </summary>
		public void RegisterPackage(PackageID id, Net.Sylerex.Octopus.Common.Environment env, Action<AppsPackagesService.OutRegisterPackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			AppsPackagesService.InRegisterPackage input = new AppsPackagesService.InRegisterPackage(id, env);
			this.Transport.Send<AppsPackagesService.InRegisterPackage, AppsPackagesService.OutRegisterPackage>(
				"AppsPackagesService", "registerPackage",
				input, new ClientTransportCallback<AppsPackagesService.OutRegisterPackage>(onSuccess, onFailure, onAny), ctx);
		}

		public void UnregisterPackage(PackageID id, Net.Sylerex.Octopus.Common.Environment env, Action<AppsPackagesService.OutUnregisterPackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			AppsPackagesService.InUnregisterPackage input = new AppsPackagesService.InUnregisterPackage(id, env);
			this.Transport.Send<AppsPackagesService.InUnregisterPackage, AppsPackagesService.OutUnregisterPackage>(
				"AppsPackagesService", "unregisterPackage",
				input, new ClientTransportCallback<AppsPackagesService.OutUnregisterPackage>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Only the package id is sent; there is no environment argument here.
		/// </summary>
		public void DeletePackage(PackageID id, Action<AppsPackagesService.OutDeletePackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			AppsPackagesService.InDeletePackage input = new AppsPackagesService.InDeletePackage(id);
			this.Transport.Send<AppsPackagesService.InDeletePackage, AppsPackagesService.OutDeletePackage>(
				"AppsPackagesService", "deletePackage",
				input, new ClientTransportCallback<AppsPackagesService.OutDeletePackage>(onSuccess, onFailure, onAny), ctx);
		}

		/// <summary>
		/// Fetches the packages of one app, sent under "getPackages".
		/// </summary>
		public void GetPackages(AppID app, Action<AppsPackagesService.OutGetPackages> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
			AppsPackagesService.InGetPackages input = new AppsPackagesService.InGetPackages(app);
			this.Transport.Send<AppsPackagesService.InGetPackages, AppsPackagesService.OutGetPackages>(
				"AppsPackagesService", "getPackages",
				input, new ClientTransportCallback<AppsPackagesService.OutGetPackages>(onSuccess, onFailure, onAny), ctx);
		}
	    
    }
    /// <summary>
    /// Non-generic client fixed to the base context interface, for callers that need no custom
    /// context type.
    /// </summary>
    public class AppsPackagesServiceClient : AppsPackagesServiceClientGeneric<IClientTransportContext>
    {
        public AppsPackagesServiceClient(IClientTransport<IClientTransportContext> t) : base(t) { }
    }
    /// <summary>
    /// C is the per-call context type and D is the serialized data type the marshaller reads and
    /// writes.
    /// </summary>
    public class  AppsPackagesServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
	    protected IMarshaller<D> marshaller;
		protected IAppsPackagesServiceServer<C> server;
	    public AppsPackagesServiceDispatcher(IMarshaller<D> marshaller, IAppsPackagesServiceServer<C> server) { this.marshaller = marshaller; this.server = server; }
        public string GetSupportedService() { return "AppsPackagesService"; }
        /// <summary>
        /// Hands back the same static array on every call rather than a new one.
        /// </summary>
        public string[] GetSupportedMethods() { return AppsPackagesServiceDispatcher<C,D>.methods; }
        /// <summary>
        /// For example, "deletePackage" unmarshals an InDeletePackage from data, calls
        /// server.DeletePackage(ctx, input.Id), and marshals the returned record back into D.
        /// </summary>
        public D Dispatch(C ctx, string method, D data) {
            switch(method) {
			case "createPackage": {
					var input = marshaller.Unmarshal<AppsPackagesService.InCreatePackage>(data);
					return marshaller.Marshal(server.CreatePackage(ctx, input.App, input.Content, input.Stores));
				}
			case "updatePackage": {
					var input = marshaller.Unmarshal<AppsPackagesService.InUpdatePackage>(data);
					return marshaller.Marshal(server.UpdatePackage(ctx, input.Package, input.Stores));
				}
			case "registerPackage": {
					var input = marshaller.Unmarshal<AppsPackagesService.InRegisterPackage>(data);
					return marshaller.Marshal(server.RegisterPackage(ctx, input.Id, input.Env));
				}
			case "unregisterPackage": {
					var input = marshaller.Unmarshal<AppsPackagesService.InUnregisterPackage>(data);
					return marshaller.Marshal(server.UnregisterPackage(ctx, input.Id, input.Env));
				}
			case "deletePackage": {
					var input = marshaller.Unmarshal<AppsPackagesService.InDeletePackage>(data);
					return marshaller.Marshal(server.DeletePackage(ctx, input.Id));
				}
			case "getPackages": {
					var input = marshaller.Unmarshal<AppsPackagesService.InGetPackages>(data);
					return marshaller.Marshal(server.GetPackages(ctx, input.App));
				}
            // Matching is exact and case-sensitive, so "DeletePackage" with a capital letter ends
            // up here and throws with the name in the message.
            default: throw new DispatcherException(String.Format("Method {0} is not supported by AppsPackagesServiceDispatcher.", method));
            }
        }
	    /// <summary>
	    /// Lists the same six names as the switch; a new operation needs both a case above and an
	    /// entry here.
	    /// </summary>
	    private static readonly string[] methods = new string[] { "createPackage", "updatePackage", "registerPackage", "unregisterPackage", "deletePackage", "getPackages" };
    }
    /// <summary>
    /// Abstract server that is also its own dispatcher, so a subclass overrides only the operations
    /// it serves and inherits Dispatch.
    /// </summary>
    public abstract class AppsPackagesServiceServer<C, D> : AppsPackagesServiceDispatcher<C, D>, IAppsPackagesServiceServer<C> {
	    /// <summary>
	    /// The base constructor cannot receive this, so null is passed and server is set to this
	    /// afterwards, which makes Dispatch call the overrides below.
	    /// </summary>
	    public AppsPackagesServiceServer(IMarshaller<D> marshaller) : base(marshaller, null) {this.server = this;}

		/// <summary>
		/// Every operation that is not overridden returns null, and Dispatch then passes that null
		/// to the marshaller.
		/// </summary>
		public virtual AppsPackagesService.OutCreatePackage CreatePackage(C ctx, AppID app, PortalAppPackageContent content, List<Net.Sylerex.Services.Bookkeeper.Store> stores) { return null; }
		public virtual AppsPackagesService.OutUpdatePackage UpdatePackage(C ctx, PortalAppPackage package, List<Net.Sylerex.Services.Bookkeeper.Store> stores) { return null; }
		public virtual AppsPackagesService.OutRegisterPackage RegisterPackage(C ctx, PackageID id, Net.Sylerex.Octopus.Common.Environment env) { return null; }
		public virtual AppsPackagesService.OutUnregisterPackage UnregisterPackage(C ctx, PackageID id, Net.Sylerex.Octopus.Common.Environment env) { return null; }
		public virtual AppsPackagesService.OutDeletePackage DeletePackage(C ctx, PackageID id) { return null; }
		public virtual AppsPackagesService.OutGetPackages GetPackages(C ctx, AppID app) { return null; }
    }
}
