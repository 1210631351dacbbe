/*
 * Minimal payment record holding a transaction id, an integer amount, an optional date and a
 * currency. PaymentsConverter copies these fields into a NakedPayment.
 */
using System;
using Newtonsoft.Json;

namespace SyleRex.TG.Mediator.Payments
{
	[Serializable]
	public class TGSimplePayment
	{
		public string TransactionId;
		public int Amount;
		public DateTime? DateTime;
		/// <summary>
		/// The empty-string default is overwritten by the constructor, so a null currency argument
		/// stays null.
		/// </summary>
		public string Currency = string.Empty;
		
		public TGSimplePayment(string transactionId, int amount, DateTime? dateTime, string currency)
		{
			TransactionId = transactionId;
			Amount = amount;
			DateTime = dateTime;
			Currency = currency;
		}
	}
}
