/*
 * Saved state mapping string keys to server payment models; the dictionary starts empty, not null.
 */
using System.Collections.Generic;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator.Payments
{
	public class PaymentsState : BaseControllerState
	{
		public Dictionary<string, PaymentServerModel> PaymentsToSave = new Dictionary<string, PaymentServerModel>();
	}
}
