/*
 * Treats two payment states as equal when both are non-null and they have the same Version and the
 * same number of verified payments. The payment contents are not compared, and a null on either
 * side, including both, means unequal.
 */
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments.Comparers
{
	public class PaymentsStateComparer : IEqualityComparer<PaymentsState>
	{
		public bool Equals(PaymentsState source, PaymentsState target)
		{
			if (source == null || target == null)
			{
				return false;
			}

			if (source.Version != target.Version)
			{
				return false;
			}

			if (source.VerifiedPayments.Count != target.VerifiedPayments.Count)
			{
				return false;
			}

			return true;
		}

		public int GetHashCode(PaymentsState obj)
		{
			return obj.GetHashCode();
		}
	}
}
