/*
 * Exception types for bookkeeper operations: a message-carrying base, a subtype holding a server
 * CommonFailure message, and a fixed-message one for an unfinished login.
 */
using System;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public class BookkeeperException : Exception
    {
        public BookkeeperException(string message) : base(message)
        {}
    }

    public class CommonFailureBookkeeperException : BookkeeperException
    {
        public CommonFailureBookkeeperException(string message) : base(message)
        {}
    }

    public class UserDataNotSyncedException : BookkeeperException
    {
        public UserDataNotSyncedException() : base("Login is not fully completed.")
        {}
    }
}
