// Stands in for the IRT runtime: the server-side dispatch contract of the generated *ServiceDispatcher<C, D>.
using System;

namespace IRT
{
    /// <summary>
    /// Routes one call of a service: D is the wire form (a JSON string for the JSON marshaller),
    /// C the caller's context.
    /// </summary>
    public interface IServiceDispatcher<C, D>
    {
        string GetSupportedService();
        string[] GetSupportedMethods();
        D Dispatch(C ctx, string method, D data);
    }

    public class DispatcherException : Exception
    {
        public DispatcherException(string message) : base(message)
        {
        }
    }
}
