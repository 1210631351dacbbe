using System;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public interface IFailableRequest
    {
        /// <summary>
        /// Receives the exception that ended the request.
        /// </summary>
        void Failure(Exception exception);
    }
}
