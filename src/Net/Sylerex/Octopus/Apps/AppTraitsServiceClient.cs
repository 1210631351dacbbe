/*
 * Client stub for the three AppTraitsService calls: each method packs its arguments into the
 * matching request class and hands it to the current transport with the service name and method
 * name, together with a callback built from the caller's handlers. Results reach the caller
 * through those handlers rather than as return values.
 */
using System;
using IRT;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps {
	/// <summary>
	/// C is the per-call context type passed through to the transport; it must be a reference type
	/// so ctx can default to null.
	/// </summary>
	public class AppTraitsServiceClientGeneric<C> : IAppTraitsServiceClient<C> where C: class, IRT.Transport.Client.IClientTransportContext
	{
		public AppTraitsServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t)
		{
			Transport = t;
		}

		/// <summary>
		/// Replaces the current transport; blocking selects the synchronous HTTP transport,
		/// otherwise the asynchronous one, both built with the same endpoint, marshaller and
		/// timeout.
		/// </summary>
		public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
		{
			if (blocking) {
				Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			} else {
				Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			}
		}

		/// <summary>
		/// Private setter: only the constructor and SetHTTPTransport change it, and each call reads
		/// it when sending, so a swap affects only later calls.
		/// </summary>
		public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }
		public void Get(AppID appID, bool lastVersionContent, Action<AppTraitsService.OutGet> onSuccess, Action<Exception> onFailure, Action onAny = null,
		 C ctx = null)
		{
			var req = new AppTraitsService.InGet (appID, lastVersionContent);
			// The method string must match a case in the dispatcher's switch, or the dispatcher
			// throws DispatcherException.
			Transport.Send<AppTraitsService.InGet, AppTraitsService.OutGet>(
				"AppTraitsService",
				"get",
				req,
				new IRT.Transport.Client.ClientTransportCallback<AppTraitsService.OutGet>(onSuccess, onFailure, onAny),
				ctx
				);
		}

		public void Put(AppID appID, AppEntityUpload upload, Action<AppTraitsService.OutPut> onSuccess, Action<Exception> onFailure, Action onAny = null,
		 C ctx = null)
		{
			var req = new AppTraitsService.InPut (appID, upload);
			Transport.Send<AppTraitsService.InPut, AppTraitsService.OutPut>(
				"AppTraitsService",
				"put",
				req,
				new IRT.Transport.Client.ClientTransportCallback<AppTraitsService.OutPut>(onSuccess, onFailure, onAny),
				ctx
				);
		}

		public void GetContent(AppID appID, long version, Action<AppTraitsService.OutGetContent> onSuccess, Action<Exception> onFailure, Action onAny = null,
		 C ctx = null)
		{
			var req = new AppTraitsService.InGetContent (appID, version);
			Transport.Send<AppTraitsService.InGetContent, AppTraitsService.OutGetContent>(
				"AppTraitsService",
				"getContent",
				req,
				new IRT.Transport.Client.ClientTransportCallback<AppTraitsService.OutGetContent>(onSuccess, onFailure, onAny),
				ctx
				);
		}

	}

	/// <summary>
	/// Fixes C to the base context interface for callers that need no custom context type.
	/// </summary>
	public class AppTraitsServiceClient : AppTraitsServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>{
		public AppTraitsServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {
		}
	}

}
