// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCatchClause
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable SuggestVarOrType_SimpleTypes

using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Shared;
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper {
	/// <summary>
	/// Routes a named PrivatePackageService call to a server implementation. It unmarshals D into
	/// the matching In message, calls the server method with that message's fields, and marshals
	/// the returned Out value back to D.
	/// </summary>
	public class PrivatePackageServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
		
		/// <summary>
		/// Each entry must match a case label in Dispatch and the method name the client sends. The
		/// same static array is returned to every caller of GetSupportedMethods, so it is shared
		/// state that callers must not modify.
		/// </summary>
		private static readonly string[] methods = new string[] {
			"registerPackage",
			"updatePackage",
			"unregisterPackage",
			"getRegisteredPackages",
			"getPackage"
		};
		
		/// <summary>
		/// Converts between the wire form D and the typed In and Out messages, in both directions.
		/// </summary>
		protected IMarshaller<D> marshaller;
		/// <summary>
		/// Receives the unpacked calls. The subclass PrivatePackageServiceServer sets this to
		/// itself after construction.
		/// </summary>
		protected IPrivatePackageServiceServer<C> server;
		
		public PrivatePackageServiceDispatcher(IMarshaller<D> marshaller, IPrivatePackageServiceServer<C> server) {
			this.marshaller = marshaller;
			this.server = server;
		}
		
		public string GetSupportedService()
		{
			return "PrivatePackageService";
		}
		
		public string[] GetSupportedMethods()
		{
			return methods;
		}
		
		/// <summary>
		/// The method name picks the In type to unmarshal. For example, "getPackage" unmarshals
		/// InGetPackage, calls server.GetPackage(ctx, Id) and marshals its OutGetPackage.
		/// </summary>
		public D Dispatch(C ctx, String method, D data)
		{
			switch (method)
			{
				case "registerPackage":
					PrivatePackageService.InRegisterPackage _registerPackage_perameters = marshaller.Unmarshal<PrivatePackageService.InRegisterPackage>(data);
					return marshaller.Marshal<PrivatePackageService.OutRegisterPackage>(server.RegisterPackage(ctx, _registerPackage_perameters.App, _registerPackage_perameters.Package, _registerPackage_perameters.RegisterIn, _registerPackage_perameters.Id));
				case "updatePackage":
					PrivatePackageService.InUpdatePackage _updatePackage_perameters = marshaller.Unmarshal<PrivatePackageService.InUpdatePackage>(data);
					return marshaller.Marshal<PrivatePackageService.OutUpdatePackage>(server.UpdatePackage(ctx, _updatePackage_perameters.Package, _updatePackage_perameters.RegisterIn));
				case "unregisterPackage":
					PrivatePackageService.InUnregisterPackage _unregisterPackage_perameters = marshaller.Unmarshal<PrivatePackageService.InUnregisterPackage>(data);
					return marshaller.Marshal<PrivatePackageService.OutUnregisterPackage>(server.UnregisterPackage(ctx, _unregisterPackage_perameters.Id));
				case "getRegisteredPackages":
					PrivatePackageService.InGetRegisteredPackages _getRegisteredPackages_perameters = marshaller.Unmarshal<PrivatePackageService.InGetRegisteredPackages>(data);
					return marshaller.Marshal<PrivatePackageService.OutGetRegisteredPackages>(server.GetRegisteredPackages(ctx, _getRegisteredPackages_perameters.App));
				case "getPackage":
					PrivatePackageService.InGetPackage _getPackage_perameters = marshaller.Unmarshal<PrivatePackageService.InGetPackage>(data);
					return marshaller.Marshal<PrivatePackageService.OutGetPackage>(server.GetPackage(ctx, _getPackage_perameters.Id));
				// Any name outside the five cases ends in a DispatcherException rather than a
				// reply.
				default:
					throw new DispatcherException(String.Format("Method {0} is not supported by PrivatePackageServiceDispatcher.", method));
			}
		}
	}

	/// <summary>
	/// Lets one object be both dispatcher and implementation: a subclass overrides the virtual
	/// methods, and Dispatch calls them through server.
	/// </summary>
	public abstract class PrivatePackageServiceServer<C, D> : PrivatePackageServiceDispatcher<C, D>, IPrivatePackageServiceServer<C> {
		
		/// <summary>
		/// A constructor initializer cannot pass this, so null goes to the base constructor and
		/// server is assigned in the body.
		/// </summary>
		public PrivatePackageServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
    		this.server = this;
		}

		/// <summary>
		/// Any method that is not overridden returns null, and Dispatch then passes that null to
		/// the marshaller as the reply.
		/// </summary>
		public virtual PrivatePackageService.OutRegisterPackage RegisterPackage(C ctx, AppId app, RegisterPackageRequest package, List<Store> registerIn, PackageID id) { return null; }
		public virtual PrivatePackageService.OutUpdatePackage UpdatePackage(C ctx, UpdatePackageRequest package, List<Store> registerIn) { return null; }
		public virtual PrivatePackageService.OutUnregisterPackage UnregisterPackage(C ctx, PackageID id) { return null; }
		public virtual PrivatePackageService.OutGetRegisteredPackages GetRegisteredPackages(C ctx, AppId app) { return null; }
		public virtual PrivatePackageService.OutGetPackage GetPackage(C ctx, PackageID id) { return null; }
		
	}
}
