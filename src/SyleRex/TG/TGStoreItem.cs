/*
 * Read-only store item pairing an item id with an amount, built from the values directly, from an
 * ItemUnit, or from an inventory item.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG
{
	public struct TGStoreItem
	{
		public readonly int Amount;

		public readonly Guid Id;

		public TGStoreItem(Guid id, int itemAmount)
		{
			Amount = itemAmount;
			Id = id;
		}

		public TGStoreItem(ItemUnit itemUnit)
		{
			Amount = itemUnit.Amount;
			Id = itemUnit.Item.Id;
		}

		public TGStoreItem(TGInventoryItem item, int itemAmount)
		{
			Amount = itemAmount;
			Id = item.Id;
		}
	}
}
