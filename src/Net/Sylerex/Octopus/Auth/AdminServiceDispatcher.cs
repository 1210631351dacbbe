/*
 * Routes an incoming AdminService call by method name. It unmarshals the input from the transport
 * data type D, calls the matching method on an IAdminServiceServer with the caller's context, and
 * marshals the result back to D. Unknown method names raise DispatcherException.
 */
using System;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Octopus.Auth;
namespace Net.Sylerex.Octopus.Auth {
    public class AdminServiceDispatcher<C, D> : IServiceDispatcher<C, D>
    {
        protected IMarshaller<D> marshaller;
        protected IAdminServiceServer<C> server;

        public AdminServiceDispatcher(IMarshaller<D> marshaller, IAdminServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }

        public string GetSupportedService()
        {
            return "AdminService";
        }

        public string[] GetSupportedMethods()
        {
            return methods;
        }
        /// <summary>
        /// Must list the same names as the cases in Dispatch.
        /// </summary>
        private static readonly string[] methods = {"loginAs","loginAsSelf",};

        public D Dispatch(C ctx, String method, D data)
        {
            switch(method)
            {
                    case "loginAs": {
                        var x = marshaller.Unmarshal<AdminService.InLoginAs>(data);
                                        // Only Id is taken from the decoded input and passed to
                                        // the server.
                                        return marshaller.Marshal(server.LoginAs(ctx, x.Id));
                     }
                case "loginAsSelf": {
                                        return marshaller.Marshal(server.LoginAsSelf(ctx));
                     }
                        default: throw new DispatcherException(String.Format("Method {0} is not supported by AdminServiceDispatcher.", method));
            }
        }
            }
}
