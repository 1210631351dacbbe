/*
 * Immutable outcome of validating one purchase: either a payment, or an exception explaining why
 * none was built.
 */
using SyleRex.TG.Core;
using UnityEngine.Purchasing;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public struct PaymentValidationResult
	{
		public readonly TGPaymentFailException Exception;
		public readonly Payment Payment;

		public PaymentValidationResult(Net.Sylerex.Services.Bookkeeper.Payment payment, TGPaymentFailException exception = null)
		{
			Exception = exception;
			Payment = payment;
		}

		/// <summary>
		/// Validity depends only on Exception, so default(PaymentValidationResult) counts as valid
		/// even though its Payment is null.
		/// </summary>
		public bool IsValid => Exception == null;
	}
}
