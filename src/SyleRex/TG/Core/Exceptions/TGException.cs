using System;
using System.Collections.Generic;
using SyleRex.TG.Core.Model;

namespace SyleRex.TG.Core.Exceptions
{
    public class TGException : Exception
    {
        public TGException() { }

        public TGException(string message) : base(message) { }

        public TGException(string message, Exception innerException) : base(message, innerException) { }

        protected TGException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) { }
    }

    public class CredentialsException : TGException
    {
        public CredentialsException(string message) : base(message) { }
    }

    /// <summary>
    /// A request to a TG service that did not succeed.
    /// </summary>
    public abstract class HttpException : TGException
    {
        protected HttpException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    /// <summary>
    /// No usable answer: the request failed on the way, or the server answered without the error
    /// body of the services. InnerException is what stopped it (a WebException carries the
    /// response), StatusCode the HTTP status when there was one.
    /// </summary>
    public class UnhandledHttpException : HttpException
    {
        public readonly long StatusCode;

        public UnhandledHttpException(string message, Exception innerException = null, long statusCode = 0) : base(message, innerException)
        {
            StatusCode = statusCode;
        }
    }

    /// <summary>
    /// The network was not reachable or the request timed out.
    /// </summary>
    public class ConnectionProblem : UnhandledHttpException
    {
        public ConnectionProblem(string message, Exception innerException = null) : base(message, innerException) { }
    }

    /// <summary>
    /// The service answered with its error body: a code and the failures behind it.
    /// </summary>
    public class HandledHttpException : HttpException
    {
        public readonly ExceptionCode Code;
        public readonly List<ServerFail> Failures;

        public HandledHttpException(ExceptionCode code, List<ServerFail> failures)
            : base(Describe(code, failures))
        {
            Code = code;
            Failures = failures;
        }

        private static string Describe(ExceptionCode code, List<ServerFail> failures)
        {
            var message = code.ToString();
            if (failures != null)
            {
                foreach (var failure in failures) message += "; " + failure.Class + ": " + failure.Message;
            }
            return message;
        }
    }

    /// <summary>
    /// The vault on the server moved on from the version this update was made against.
    /// </summary>
    public class InvalidVaultVersionException : HandledHttpException
    {
        public InvalidVaultVersionException(List<ServerFail> failures) : base(ExceptionCode.INVALID_VERSION, failures) { }
    }
}

namespace SyleRex.TG.Core
{
    public class TGPaymentFailException : Exception
    {
        public enum ReasonEnum
        {
            Unknown,
            PurchasingUnavailable,
            ExistingPurchasePending,
            ProductUnavailable,
            SignatureInvalid,
            UserCancelled,
            PaymentDeclined,
            DuplicateTransaction,
            InvalidReceipt,
            UnsupportedPlatform,
            PurchaseIAPNotFound,
            StoreNotInited
        }

        public readonly ReasonEnum Reason;
        public readonly string ProductId;

        public TGPaymentFailException(ReasonEnum reason, string productId) : base("Payment of \"" + productId + "\" failed: " + reason)
        {
            Reason = reason;
            ProductId = productId;
        }

        public TGPaymentFailException(ReasonEnum reason, Guid packageId) : this(reason, packageId.ToString()) { }
    }
}
