// ReSharper disable InconsistentNaming
// ReSharper disable RedundantCatchClause
// ReSharper disable InconsistentNaming
// ReSharper disable RedundantNameQualifier
// ReSharper disable SuggestVarOrType_SimpleTypes

using System;
using Net.Sylerex.Services.Shared;
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Bookkeeper {
	/// <summary>
	/// Routes the single getPurchases call: it unmarshals D into InGetPurchases, calls the server
	/// with its fields and marshals the OutGetPurchases back to D.
	/// </summary>
	public class PrivatePaymentServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
		
		/// <summary>
		/// The one name served; it is shared by every instance and must match the case label in
		/// Dispatch.
		/// </summary>
		private static readonly string[] methods = new string[] {
			"getPurchases"
		};
		
		protected IMarshaller<D> marshaller;
		protected IPrivatePaymentServiceServer<C> server;
		
		public PrivatePaymentServiceDispatcher(IMarshaller<D> marshaller, IPrivatePaymentServiceServer<C> server) {
			this.marshaller = marshaller;
			this.server = server;
		}
		
		public string GetSupportedService()
		{
			return "PrivatePaymentService";
		}
		
		public string[] GetSupportedMethods()
		{
			return methods;
		}
		
		/// <summary>
		/// Any method other than "getPurchases" throws DispatcherException.
		/// </summary>
		public D Dispatch(C ctx, String method, D data)
		{
			switch (method)
			{
				case "getPurchases":
					PrivatePaymentService.InGetPurchases _getPurchases_perameters = marshaller.Unmarshal<PrivatePaymentService.InGetPurchases>(data);
					return marshaller.Marshal<PrivatePaymentService.OutGetPurchases>(server.GetPurchases(ctx, _getPurchases_perameters.App, _getPurchases_perameters.UserId, _getPurchases_perameters.Iterator));
				default:
					throw new DispatcherException(String.Format("Method {0} is not supported by PrivatePaymentServiceDispatcher.", method));
			}
		}
	}

	/// <summary>
	/// Dispatcher that is its own server: subclasses override GetPurchases, and Dispatch reaches it
	/// through server.
	/// </summary>
	public abstract class PrivatePaymentServiceServer<C, D> : PrivatePaymentServiceDispatcher<C, D>, IPrivatePaymentServiceServer<C> {
		
		/// <summary>
		/// server is assigned in the body because this cannot be passed to the base constructor.
		/// </summary>
		public PrivatePaymentServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
    		this.server = this;
		}

		/// <summary>
		/// If not overridden, it returns null, which Dispatch then marshals as the reply.
		/// </summary>
		public virtual PrivatePaymentService.OutGetPurchases GetPurchases(C ctx, AppId app, Guid userId, OffsetLimit iterator) { return null; }
		
	}
}
