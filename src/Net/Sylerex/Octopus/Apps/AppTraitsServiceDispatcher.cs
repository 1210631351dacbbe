/*
 * Server side of AppTraitsService: the dispatcher maps a method name to its request type,
 * unmarshals the payload, calls the server implementation and marshals its response.
 * AppTraitsServiceServer combines both roles, so a subclass only overrides the three call methods.
 */
using IRT;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps {
	public class AppTraitsServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D>
	{
		protected IRT.Marshaller.IMarshaller<D> marshaller;
		protected IAppTraitsServiceServer<C> server;
		
		public AppTraitsServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IAppTraitsServiceServer<C> server)
		{
			this.marshaller = marshaller;
			this.server = server;
		}

		public string GetSupportedService()
		{
			return "AppTraitsService";
		}

		public string[] GetSupportedMethods()
		{
			return methods;
		}

		/// <summary>
		/// Names reported through GetSupportedMethods; each one has a matching case in Dispatch.
		/// </summary>
		private static readonly string[] methods = new string[] {
			"get",
			"put",
			"getContent"
		};

		/// <summary>
		/// D is the marshalled payload type; an unsupported method name throws DispatcherException
		/// with the name in the message.
		/// </summary>
		public D Dispatch(C ctx, string method, D data)
		{ 
			switch (method)
			{
				case "get":
			{
				var req = marshaller.Unmarshal<AppTraitsService.InGet>(data);
				// The request's fields are passed as separate arguments, and ctx is forwarded
				// unchanged.
				var r = server.Get(ctx, req.AppID, req.LastVersionContent);
				return marshaller.Marshal<AppTraitsService.OutGet>(r);
			}
				case "put":
			{
				var req = marshaller.Unmarshal<AppTraitsService.InPut>(data);
				var r = server.Put(ctx, req.AppID, req.Upload);
				return marshaller.Marshal<AppTraitsService.OutPut>(r);
			}
				case "getContent":
			{
				var req = marshaller.Unmarshal<AppTraitsService.InGetContent>(data);
				var r = server.GetContent(ctx, req.AppID, req.Version);
				return marshaller.Marshal<AppTraitsService.OutGetContent>(r);
			}
				default:
					throw new IRT.DispatcherException(string.Format("Method {0} is not supported by AppTraitsServiceDispatcher.", method));
			}
		}
	}


	public abstract class AppTraitsServiceServer<C, D> : AppTraitsServiceDispatcher<C, D>, IAppTraitsServiceServer<C>
	{
		/// <summary>
		/// Passes null for server because this cannot be used in a base constructor call, then
		/// points server at itself so Dispatch calls the overridable methods below.
		/// </summary>
		public AppTraitsServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null)
		{
			server = this;
		}

		/// <summary>
		/// Default returns null, which Dispatch then hands to the marshaller; subclasses override
		/// the calls they serve.
		/// </summary>
		public virtual AppTraitsService.OutGet Get(C ctx, AppID appID, bool lastVersionContent)
		{
		return null;  }

		public virtual AppTraitsService.OutPut Put(C ctx, AppID appID, AppEntityUpload upload)
		{
		return null;  }

		public virtual AppTraitsService.OutGetContent GetContent(C ctx, AppID appID, long version)
		{
		return null;  }

	}
}
