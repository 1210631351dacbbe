/*
 * Decides whether two user inventories match by checking cheap fields first and only then handing
 * the Additional and Detached lists to an injected list comparer. The primary bucket is compared
 * by Version alone, and each list's Count is checked before delegating.
 */
using System.Collections.Generic;
using System.Linq;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory.Extensions
{
	public class InventoryComparer : IEqualityComparer<UserInventory>
	{
		private IEqualityComparer<List<Bucket>> bucketComparer;

		public InventoryComparer(IEqualityComparer<List<Bucket>> bucketComparer)
		{
			this.bucketComparer = bucketComparer;
		}
		
		public bool Equals(UserInventory sourceInventory, UserInventory targetInventory)
		{
			// Two inventories that both lack a primary bucket count as unequal, not equal.
			if (sourceInventory.Primary == null || targetInventory.Primary == null)
			{
				return false;
			}

			if (sourceInventory.Primary.Version != targetInventory.Primary.Version)
			{
				return false;
			}

			// These count checks come first, so the injected comparer only ever sees lists of
			// equal length.
			if (sourceInventory.Additional.Count != targetInventory.Additional.Count)
			{
				return false;
			}

			if (sourceInventory.Detached.Count != targetInventory.Detached.Count)
			{
				return false;
			}

			if (!bucketComparer.Equals(sourceInventory.Additional, targetInventory.Additional))
			{
				return false;
			}

			if (!bucketComparer.Equals(sourceInventory.Detached, targetInventory.Detached))
			{
				return false;
			}
			
			return true;
		}

		public int GetHashCode(UserInventory obj)
		{
			return obj.GetHashCode();
		}
	}
}
