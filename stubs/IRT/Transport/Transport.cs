// Stands in for the IRT runtime: the transport errors, the outcome of one HTTP request, and the log levels.
using System;
using System.Collections.Generic;

namespace IRT.Transport
{
    public class TransportException : Exception
    {
        public TransportException(string message) : base(message)
        {
        }

        public TransportException(string message, long responseCode) : base(message)
        {
            ResponseCode = responseCode;
        }

        public TransportException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The HTTP status of the answer, 0 when there was none.
        /// </summary>
        public long ResponseCode { get; }
    }

    /// <summary>
    /// The server answered 401.
    /// </summary>
    public class UnauthorizedException : TransportException
    {
        public UnauthorizedException(string message, long responseCode) : base(message, responseCode)
        {
        }
    }

    /// <summary>
    /// No answer: the network or the server could not be reached.
    /// </summary>
    public class BadConnectionException : TransportException
    {
        public BadConnectionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The answer came but could not be read into the expected type.
    /// </summary>
    public class TransportMarshallingException : TransportException
    {
        public TransportMarshallingException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class UnityWebRequestResult
    {
        public long Code { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Set when the request failed; null for a good answer.
        /// </summary>
        public TransportException TransportException { get; set; }

        public bool IsTransportError => TransportException != null;
    }
}
