/*
 * Base for a server-side AdminService: a subclass overrides the two methods, and the inherited
 * dispatcher routes calls to them.
 */
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Octopus.Auth;
namespace Net.Sylerex.Octopus.Auth {
    public abstract class AdminServiceServer<C, D> : AdminServiceDispatcher<C, D>, IAdminServiceServer<C>
    {
        public AdminServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
            // A constructor initializer cannot pass this, so the base gets null and the field is
            // set here; without it, Dispatch would call through a null server.
            this.server = this;
        }        
        
        /// <summary>
        /// The default bodies return null; a subclass overrides them to supply results.
        /// </summary>
        public virtual AdminService.OutLoginAs LoginAs(C ctx, UserID id) { return null; }
                    
        public virtual AdminService.OutLoginAsSelf LoginAsSelf(C ctx) { return null; }
                }
}
