/*
 * Exception type derived from TGException that offers the usual four constructors: no arguments, a
 * message, a message with an inner exception, and a protected serialization constructor that hands
 * everything to the base.
 */
using System;
using SyleRex.TG.Core.Exceptions;

namespace SyleRex.TG.Core.Stateful
{
    public class ConcurrentInitException : TGException
    {
        public ConcurrentInitException()
        {
        }

        public ConcurrentInitException(String message) : base(message)
        {
        }

        protected ConcurrentInitException([JetBrains.Annotations.NotNull] System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public ConcurrentInitException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
