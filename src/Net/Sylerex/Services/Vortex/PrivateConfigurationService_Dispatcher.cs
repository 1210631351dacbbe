/*
 * Routes incoming calls for "PrivateConfigurationService" to a server implementation. Dispatch
 * picks the case by method name, unmarshals that method's input envelope, calls the server with
 * the envelope's fields, and marshals the returned output. The abstract server class makes itself
 * the dispatch target, so a subclass only has to override the handlers.
 */
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Vortex {
	public class PrivateConfigurationServiceDispatcher<C, D>: IServiceDispatcher<C, D> {
		public PrivateConfigurationServiceDispatcher(IMarshaller<D> marshaller, IPrivateConfigurationServiceServer<C> server) {
		    this.marshaller = marshaller;
		    this.server = server;
		}
			/// <summary>
			/// This array is returned to callers as is and lists the same names that Dispatch
			/// handles.
			/// </summary>
			private static readonly string[] methods = {"configure", "getConfiguration"};

		protected IMarshaller<D> marshaller;
        protected IPrivateConfigurationServiceServer<C> server;

		public string GetSupportedService() {
		    return "PrivateConfigurationService";
		}
        
		public string[] GetSupportedMethods() {
		    return methods;
		}

        public D Dispatch(C ctx, string method, D data) {
			switch (method) {
                case "configure": {
                    var envelope = marshaller.Unmarshal<PrivateConfigurationService.InConfigure>(data);
                    return marshaller.Marshal<PrivateConfigurationService.OutConfigure>(server.Configure(ctx, envelope.AppId, envelope.Config));
                }
                case "getConfiguration": {
                    var envelope = marshaller.Unmarshal<PrivateConfigurationService.InGetConfiguration>(data);
                    return marshaller.Marshal<PrivateConfigurationService.OutGetConfiguration>(server.GetConfiguration(ctx, envelope.AppId));
                }
                // Any other name, including a name that differs only in letter case, fails with
                // DispatcherException.
                default: throw new DispatcherException(string.Format("Method {0} is not supported by PrivateConfigurationServiceDispatcher.", method));
            }
        }		
	}

    public abstract class PrivateConfigurationServiceServer<C, D>: PrivateConfigurationServiceDispatcher<C, D>, IPrivateConfigurationServiceServer<C> {

        /// <summary>
        /// The base is given null because this is not available in the initializer, so server is
        /// pointed back at this right after. Dispatch therefore reaches the subclass's overrides.
        /// </summary>
        public PrivateConfigurationServiceServer(IMarshaller<D> marshaller): base(marshaller, null) {
			server = this;
		}
		/// <summary>
		/// The default returns null, which is then passed to Marshal, so subclasses are expected to
		/// override this.
		/// </summary>
		public virtual PrivateConfigurationService.OutConfigure Configure (C ctx, Net.Sylerex.Services.Shared.AppId appId, Net.Sylerex.Services.Vortex.VortexConfiguration config) {
            return null;
        }
		public virtual PrivateConfigurationService.OutGetConfiguration GetConfiguration (C ctx, Net.Sylerex.Services.Shared.AppId appId) {
            return null;
        }
    }
}
