/*
 * Server side of the status check: takes the context and returns the response.
 */
using System;

namespace Net.Sylerex.Appstatus
{
    public interface IAppStatusServiceServer<C>
    {
        StatusResponse Status(C ctx);
    }
}
