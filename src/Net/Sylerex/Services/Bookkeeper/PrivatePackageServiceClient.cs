// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCatchClause
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable SuggestVarOrType_SimpleTypes

using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Shared;
using IRT.Transport.Client;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
	/// <summary>
	/// Typed client for the PrivatePackageService. Each call packs its arguments into the matching
	/// In message and passes it to the current Transport. The reply comes back through a callback
	/// built from onSuccess, onFailure and onAny, not as a return value. C is constrained to a
	/// class, so ctx can default to null.
	/// </summary>
	public class PrivatePackageServiceClientGeneric<C> : IPrivatePackageServiceClient<C>
			where C : class, IClientTransportContext
	{

		/// <summary>
		/// The transport given here is used until SetHTTPTransport replaces it.
		/// </summary>
		public PrivatePackageServiceClientGeneric(IClientTransport<C> t)
		{
			this.Transport = t;
		}

		/// <summary>
		/// The setter is private, so only the constructor and SetHTTPTransport can change it; every
		/// call reads it at send time and uses whichever transport is current.
		/// </summary>
		public IClientTransport<C> Transport
		{
			get;private set;
		}

		/// <summary>
		/// Replaces the current transport with an HTTP one built for endpoint and marshaller;
		/// timeout is passed to it unchanged.
		/// </summary>
		public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
		{
			// blocking true picks the synchronous transport; the default false picks the
			// asynchronous one.
			if (blocking)
				this.Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			else
				this.Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
		}
		
		public void RegisterPackage(AppId app, RegisterPackageRequest package, List<Store> registerIn, PackageID id, Action<PrivatePackageService.OutRegisterPackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
		{
			PrivatePackageService.InRegisterPackage args = new PrivatePackageService.InRegisterPackage(app, package, registerIn, id);
			// "PrivatePackageService" and "registerPackage" must stay equal to the dispatcher's
			// GetSupportedService value and its case label, or the server cannot route the
			// request.
			Transport.Send<PrivatePackageService.InRegisterPackage, PrivatePackageService.OutRegisterPackage>("PrivatePackageService", "registerPackage", args, new ClientTransportCallback<PrivatePackageService.OutRegisterPackage>(onSuccess, onFailure, onAny), ctx);
		}
		/// <summary>
		/// Same pattern as RegisterPackage: package and registerIn go into InUpdatePackage and are
		/// sent as "updatePackage".
		/// </summary>
		public void UpdatePackage(UpdatePackageRequest package, List<Store> registerIn, Action<PrivatePackageService.OutUpdatePackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
		{
			PrivatePackageService.InUpdatePackage args = new PrivatePackageService.InUpdatePackage(package, registerIn);
			Transport.Send<PrivatePackageService.InUpdatePackage, PrivatePackageService.OutUpdatePackage>("PrivatePackageService", "updatePackage", args, new ClientTransportCallback<PrivatePackageService.OutUpdatePackage>(onSuccess, onFailure, onAny), ctx);
		}
		/// <summary>
		/// Only the package id is sent, as "unregisterPackage".
		/// </summary>
		public void UnregisterPackage(PackageID id, Action<PrivatePackageService.OutUnregisterPackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
		{
			PrivatePackageService.InUnregisterPackage args = new PrivatePackageService.InUnregisterPackage(id);
			Transport.Send<PrivatePackageService.InUnregisterPackage, PrivatePackageService.OutUnregisterPackage>("PrivatePackageService", "unregisterPackage", args, new ClientTransportCallback<PrivatePackageService.OutUnregisterPackage>(onSuccess, onFailure, onAny), ctx);
		}
		/// <summary>
		/// Sends the app id as "getRegisteredPackages"; the package list arrives in
		/// OutGetRegisteredPackages through onSuccess.
		/// </summary>
		public void GetRegisteredPackages(AppId app, Action<PrivatePackageService.OutGetRegisteredPackages> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
		{
			PrivatePackageService.InGetRegisteredPackages args = new PrivatePackageService.InGetRegisteredPackages(app);
			Transport.Send<PrivatePackageService.InGetRegisteredPackages, PrivatePackageService.OutGetRegisteredPackages>("PrivatePackageService", "getRegisteredPackages", args, new ClientTransportCallback<PrivatePackageService.OutGetRegisteredPackages>(onSuccess, onFailure, onAny), ctx);
		}
		/// <summary>
		/// Sends the id as "getPackage"; the outcome is delivered only through the callbacks.
		/// </summary>
		public void GetPackage(PackageID id, Action<PrivatePackageService.OutGetPackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
		{
			PrivatePackageService.InGetPackage args = new PrivatePackageService.InGetPackage(id);
			Transport.Send<PrivatePackageService.InGetPackage, PrivatePackageService.OutGetPackage>("PrivatePackageService", "getPackage", args, new ClientTransportCallback<PrivatePackageService.OutGetPackage>(onSuccess, onFailure, onAny), ctx);
		}
		
	}

	/// <summary>
	/// Non-generic form that fixes the context type to IClientTransportContext, for callers that
	/// need no custom context.
	/// </summary>
	public class PrivatePackageServiceClient : PrivatePackageServiceClientGeneric< IClientTransportContext >
	{
		public PrivatePackageServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {}
	}

}
