using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Net.Sylerex.Appstatus
{
	/// <summary>
	/// HealthCheck status
	/// </summary>
	[JsonConverter(typeof(HealthCheckStatus_JsonNetConverter))]
	public class HealthCheckStatus
	{
		/// <summary>
		/// Leaves Name null and Status at its default value.
		/// </summary>
		public HealthCheckStatus() {}
		public HealthCheckStatus(string name, HealthState status)
		{
			Name = name;
			Status = status;
		}
		/// <summary>
		/// Calling `GetPackageName()` method is a convenient alternative to using
		/// RTTI_PACKAGE constant and allows to statically dispatch calls.
		/// </summary>
		public string GetPackageName() { return RTTI_PACKAGE; }
		/// <summary>
		/// Calling `GetClassName()` method is a convenient alternative to 
		/// RTTI_CLASSNAME constant and allows to statically dispatch calls.
		/// </summary>
		public string GetClassName() { return RTTI_CLASSNAME; }
		/// <summary>
		/// Calling `GetFullClassName()` method is a convenient alternative to 
		/// RTTI_FULLCLASSNAME constant and allows to statically dispatch calls.
		/// </summary>
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

		public string Name { get; set; }
		public HealthState Status { get; set; }

		public static readonly string RTTI_PACKAGE = "net.sylerex.appstatus";
		public static readonly string RTTI_CLASSNAME = "HealthCheckStatus";
		/// <summary>
		/// Equals RTTI_PACKAGE + "." + RTTI_CLASSNAME. Unlike the SpacesService wrappers, the
		/// package has no service segment.
		/// </summary>
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.appstatus.HealthCheckStatus";
	}
	
	/// <summary>
	/// Auto-generated client-friendly wrapper for AppStatusService.
	/// </summary>
	public class AppStatusServiceClientGeneric<C> : IAppStatusServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
	{
		public AppStatusServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t)
		{
			Transport = t;
		}

		public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

		/// <summary>
		/// Auto-generated convenient method for changing transport.
		/// </summary>
		public void SetHTTPTransport(string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60)
		{
			// blocking selects the synchronous transport and otherwise the asynchronous one. The
			// current transport is replaced outright.
			if (blocking)
			{
				Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			}
			else
			{
				Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
			}
		}

		public void Status(System.Action<StatusResponse> onSuccess, System.Action<Exception> onFailure, System.Action onAny = null, C ctx = null)
		{	
			// Sends a null request. "AppStatusService" and "status" must match GetSupportedService
			// and the case label in Dispatch.
			Transport.Send<object, StatusResponse>("AppStatusService", "status", null, new IRT.Transport.Client.ClientTransportCallback<StatusResponse>(onSuccess, onFailure, onAny), ctx);
		}
	}
	
	/// <summary>
	/// Auto-generated default client for AppStatusService.
	/// </summary>
	public class AppStatusServiceClient : AppStatusServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
	{
		public AppStatusServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t): base(t)
		{}
	}
	
	
	/// <summary>
	/// Auto-generated service dispatcher for AppStatusService.
	/// </summary>
	public class AppStatusServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D>
	{
		
		public AppStatusServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IAppStatusServiceServer<C> server)
		{
			this.marshaller = marshaller;
			this.server = server;
		}

		protected IRT.Marshaller.IMarshaller<D> marshaller;
		protected IAppStatusServiceServer<C> server;

		/// <summary>
		/// Returns "AppStatusService".
		/// </summary>
		public string GetSupportedService()
		{
			return "AppStatusService";
		}

		/// <summary>
		/// Returns all methods of AppStatusService.
		/// </summary>
		public string[] GetSupportedMethods()
		{
			return methods;
		}

		/// <summary>
		/// Must match the case labels in Dispatch. The same array instance is returned to every
		/// caller.
		/// </summary>
		private static readonly string[] methods = {
		 "status"
		};
		
		/// <summary>
		/// Auto-generated method for dispatching request to the server.
		/// </summary>
		public D Dispatch(C ctx, string method, D data)
		{
			switch (method)
			{
					case "status":
					{
						// data is not unmarshalled, since status takes no input.
						return marshaller.Marshal<StatusResponse>(server.Status(ctx));
					}
				
				default:
					throw new IRT.DispatcherException(string.Format("Method {0} is not supported by AppStatusServiceDispatcher.", method));
			}
		}
	}
	
	/// <summary>
	/// Auto-generated abstract class for implementing AppStatusService server-side handler.
	/// </summary>
	public abstract class AppStatusServiceServer<C, D> : AppStatusServiceDispatcher<C, D>, IAppStatusServiceServer<C>
	{
		/// <summary>
		/// this cannot be passed in the initializer, so the base gets null and server is set here.
		/// </summary>
		public AppStatusServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null)
		{
			server = this;
		}

		
		/// <summary>
		/// Auto-generated virtual method for status.
		/// </summary>
		public virtual StatusResponse Status(C ctx)
		{
			// Returns null unless overridden, and Dispatch marshals that value as is.
			return null;
		}
	}
}
