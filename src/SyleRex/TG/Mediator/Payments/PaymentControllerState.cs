/*
 * Saved state listing legacy payments; the list starts empty rather than null.
 */
using System.Collections.Generic;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator.Payments
{
	public class PaymentControllerState : BaseControllerState
	{
		public List<TGSimplePayment> LegacyPayments = new List<TGSimplePayment>();
	}
}
