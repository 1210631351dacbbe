// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCatchClause
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable SuggestVarOrType_SimpleTypes

using System;
using Net.Sylerex.Services.Shared;
using IRT.Transport.Client;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper
{
	/// <summary>
	/// Typed client for PrivatePaymentService. Its one call packs the arguments into InGetPurchases
	/// and hands it to the current Transport, with callbacks for success, failure and completion.
	/// </summary>
	public class PrivatePaymentServiceClientGeneric<C> : IPrivatePaymentServiceClient<C>
			where C : class, IClientTransportContext
	{

		public PrivatePaymentServiceClientGeneric(IClientTransport<C> t)
		{
			this.Transport = t;
		}

		/// <summary>
		/// Only the constructor and SetHTTPTransport assign this; each call uses whichever
		/// transport is current when it runs.
		/// </summary>
		public IClientTransport<C> Transport
		{
			get;private set;
		}

		/// <summary>
		/// blocking picks the synchronous or asynchronous HTTP transport; endpoint, marshaller and
		/// timeout are passed to it unchanged.
		/// </summary>
		public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
		{
			if (blocking)
				this.Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			else
				this.Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
		}
		
		/// <summary>
		/// iterator may be null, in which case the request JSON carries no iterator property.
		/// </summary>
		public void GetPurchases(AppId app, Guid userId, OffsetLimit iterator, Action<PrivatePaymentService.OutGetPurchases> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null)
		{
			PrivatePaymentService.InGetPurchases args = new PrivatePaymentService.InGetPurchases(app, userId, iterator);
			// The service and method strings must match those that PrivatePaymentServiceDispatcher
			// checks.
			Transport.Send<PrivatePaymentService.InGetPurchases, PrivatePaymentService.OutGetPurchases>("PrivatePaymentService", "getPurchases", args, new ClientTransportCallback<PrivatePaymentService.OutGetPurchases>(onSuccess, onFailure, onAny), ctx);
		}
		
	}

	public class PrivatePaymentServiceClient : PrivatePaymentServiceClientGeneric< IClientTransportContext >
	{
		public PrivatePaymentServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {}
	}

}
