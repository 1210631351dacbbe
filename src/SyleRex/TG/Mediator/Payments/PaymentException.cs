/*
 * Defines the exceptions of the payments flow: a PaymentException base, a save-flow branch with
 * fixed-message cases for a save still running or not yet started, and a separate store exception.
 */
using System;

namespace SyleRex.TG.Mediator.Payments
{
    /// <summary>
    /// Base exception for Payments
    /// </summary>
    public class PaymentException : Exception
    {
        public PaymentException(string message) : base(message) { }
    }

    /// <summary>
    /// Payment save is in flow at this moment
    /// </summary>
    public class PaymentSaveFlowException : PaymentException
    {
        public PaymentSaveFlowException(string message) : base(message) { }
    }

    /// <summary>
    /// Previous payment save operation does not complete
    /// </summary>
    public class PreviousPaymentSaveDoesNotCompleteException : PaymentSaveFlowException
    {
        public PreviousPaymentSaveDoesNotCompleteException() : base("Previous Save Does Not Complete") { }
    }

    /// <summary>
    /// Payment save is not started at this moment
    /// </summary>
    public class PaymentSaveDoesNotStartedException : PaymentSaveFlowException
    {
        public PaymentSaveDoesNotStartedException() : base("Payment Save Does Not Started") { }
    }

    /// <summary>
    /// Derives from Exception, not PaymentException, so a handler that catches PaymentException
    /// does not catch this one.
    /// </summary>
    public class StoreNotInstalledException : Exception
    {
        public StoreNotInstalledException() : base("Store services doesn't enabled! Go to \"TGSettings\" -> \"Settings\"")
        {
        }
    }
}
