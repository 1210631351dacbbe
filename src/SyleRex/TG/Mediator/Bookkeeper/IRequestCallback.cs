/*
 * Pair of success and failure callbacks carried by a request.
 */
using System;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public interface IRequestCallback<T>
    {
        Action<T> OnSuccess { get; }

        Action<Exception> OnFail { get; }
    }
}
