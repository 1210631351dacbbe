/*
 * Client for the two remote calls "configure" and "getConfiguration" on
 * "PrivateConfigurationService". Each method packs its arguments into an input envelope and hands
 * it to the current Transport together with a callback built from the success, failure and
 * optional completion actions. Transport is set by the constructor and can be swapped for an HTTP
 * transport through SetHTTPTransport. Results arrive only through those callbacks, not as return
 * values.
 */
using System;
using IRT.Transport.Client;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Vortex {
		public class PrivateConfigurationServiceClientGeneric<C> : IPrivateConfigurationServiceClient<C> where C : class, IClientTransportContext {
		public IClientTransport<C> Transport { get; private set; }

		/// <summary>
		/// A blocking transport is created when blocking is true and an async one otherwise. Both
		/// get the same endpoint, marshaller and timeout, which defaults to 60. The new transport
		/// replaces the old one for every later call.
		/// </summary>
		public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking=false, int timeout=60) {
			if (blocking) {
				Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			} else {
				Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			}
		}

		public PrivateConfigurationServiceClientGeneric(IClientTransport<C> t) {
		    Transport = t;
		}

        public void Configure (AppId appId, VortexConfiguration config, System.Action<PrivateConfigurationService.OutConfigure> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny=null, C ctx=null) {
		// The envelope type and the method string must match the server dispatcher's case for
		// "configure", or the call will not be routed.
		var envelope = new PrivateConfigurationService.InConfigure(appId, config);
			Transport.Send<PrivateConfigurationService.InConfigure, PrivateConfigurationService.OutConfigure>("PrivateConfigurationService", "configure", envelope, new ClientTransportCallback<PrivateConfigurationService.OutConfigure>(onSuccess, onFailure, onAny), ctx);
		}

		public void GetConfiguration (AppId appId, System.Action<PrivateConfigurationService.OutGetConfiguration> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny=null, C ctx=null) {
		var envelope = new PrivateConfigurationService.InGetConfiguration(appId);
			Transport.Send<PrivateConfigurationService.InGetConfiguration, PrivateConfigurationService.OutGetConfiguration>("PrivateConfigurationService", "getConfiguration", envelope, new ClientTransportCallback<PrivateConfigurationService.OutGetConfiguration>(onSuccess, onFailure, onAny), ctx);
		}
        
    }

	/// <summary>
	/// Fixes the context type to the base IClientTransportContext for callers that do not need a
	/// custom context.
	/// </summary>
	public class PrivateConfigurationServiceClient: PrivateConfigurationServiceClientGeneric<IClientTransportContext> {
		public PrivateConfigurationServiceClient(IClientTransport<IClientTransportContext> t): base(t) {}
    }

}
