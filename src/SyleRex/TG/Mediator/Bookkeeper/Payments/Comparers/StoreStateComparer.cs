/*
 * Treats two store states as equal when both are non-null and they match on currency code,
 * UpdatedAt, Version and the number of packages. The package contents are never compared, and a
 * null on either side, including both, means unequal.
 */
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments.Comparers
{
	public class StoreStateComparer : IEqualityComparer<StoreState>
	{
		public bool Equals(StoreState source, StoreState target)
		{
			if (target == null || source == null)
			{
				return false;
			}

			if (target.IsoCurrencyCode != source.IsoCurrencyCode)
			{
				return false;
			}

			if (target.UpdatedAt != source.UpdatedAt)
			{
				return false;
			}

			if (target.Version != source.Version)
			{
				return false;
			}

			if (target.Packages.Count != source.Packages.Count)
			{
				return false;
			}

			return true;
		}

		public int GetHashCode(StoreState obj)
		{
			return obj.GetHashCode();
		}
	}
}
