/*
 * Deep-copies inventories, buckets and item units, and applies drop, grant, dispose and trade
 * changes to a UserInventory in place. FindBucket resolves a bucket id to the primary bucket or to
 * an entry in the Additional or Detached list, and each Apply method builds on it. When a bucket
 * or item is missing, or there are too few items, the Apply methods log an error and return false.
 * Copy creates new Bucket, BucketID, ItemUnit and ItemID objects, so changing a copy leaves the
 * source objects untouched.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Core;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory.Extensions
{
	public static class InventoryExtensions
	{
		/// <summary>
		/// Built once and shared by every IsInventoryEquals call.
		/// </summary>
		private static readonly IEqualityComparer<UserInventory> inventoryComparer = new InventoryComparer(new BucketComparer());

		#region Comparasion

		/// <summary>
		/// A null Primary stays null in the copy. The method relies on a new UserInventory already
		/// having non-null Additional and Detached lists, because it adds to them directly.
		/// </summary>
		public static UserInventory Copy(this UserInventory sourceInventory)
		{
			var inventory = new UserInventory
			{
				Primary = sourceInventory.Primary == null ? null : sourceInventory.Primary.Copy()
			};

			for (var i = 0; i < sourceInventory.Additional.Count; i++)
			{
				inventory.Additional.Add(sourceInventory.Additional[i].Copy());
			}

			for (var i = 0; i < sourceInventory.Detached.Count; i++)
			{
				inventory.Detached.Add(sourceInventory.Detached[i].Copy());
			}

			return inventory;
		}

		/// <summary>
		/// A null BucketID passes a null string on, and that string selects the primary bucket.
		/// </summary>
		public static Net.Sylerex.Services.Bookkeeper.Bucket FindBucket(this UserInventory inventory, BucketID bucket)
		{
			return FindBucket(inventory, bucket?.Bucket);
		}

		/// <summary>
		/// A null name or "@" selects Primary, which may itself be null. Otherwise the Additional
		/// list is searched before Detached, so if a name appears in both lists the Additional
		/// bucket wins. The method returns null when nothing matches.
		/// </summary>
		public static Net.Sylerex.Services.Bookkeeper.Bucket FindBucket(this UserInventory inventory, string bucket)
		{
			if (bucket == null || bucket == "@")
			{
				return inventory.Primary;
			}

			var result = inventory.Additional.Find(b => b.Id.Bucket == bucket);
			if (result != null) return result;

			return inventory.Detached.Find(b => b.Id.Bucket == bucket);
		}

		/// <summary>
		/// Version is copied as it is, while each ItemUnit in Goods is deep-copied.
		/// </summary>
		public static Net.Sylerex.Services.Bookkeeper.Bucket Copy(this Net.Sylerex.Services.Bookkeeper.Bucket sourceBucket)
		{
			var bucket = new Net.Sylerex.Services.Bookkeeper.Bucket
			{
				Id = new BucketID(sourceBucket.Id.App, sourceBucket.Id.User, sourceBucket.Id.Bucket),
				Version = sourceBucket.Version
			};
			for (var j = 0; j < sourceBucket.Goods.Count; j++)
			{
				bucket.Goods.Add(sourceBucket.Goods[j].Copy());
			}

			return bucket;
		}

		public static ItemUnit Copy(this ItemUnit sourceUnit)
		{
			var unit = new ItemUnit(sourceUnit.Amount, new ItemID(sourceUnit.Item.Id, sourceUnit.Item.App));
			return unit;
		}

		public static List<ItemUnit> Copy(this List<ItemUnit> sourceList)
		{
			// The capacity is preset to the source count, so adding the items never resizes the
			// list.
			var units = new List<ItemUnit>(sourceList.Count);
			for (var i = 0; i < sourceList.Count; i++)
			{
				units.Add(sourceList[i].Copy());
			}

			return units;
		}

		#endregion

		#region Apply Methods

		public static bool IsInventoryEquals(UserInventory sourceInventory, UserInventory targetInventory)
		{
			return inventoryComparer.Equals(sourceInventory, targetInventory);
		}

		/// <summary>
		/// Only the list chosen by the flag is searched, and buckets are matched by their Bucket
		/// string alone. The first match is removed. When nothing matches, the method logs an error
		/// and returns false, and the inventory is left as it was.
		/// </summary>
		public static bool ApplyDropBucket(this UserInventory inventory, BucketID bucketId, bool fromDetachedList)
		{
			var index = !fromDetachedList ? inventory.Additional.FindIndex(b => b.Id.Bucket == bucketId.Bucket) : inventory.Detached.FindIndex(b => b.Id.Bucket == bucketId.Bucket);
			if (index == -1)
			{
				BookkeeperDebug.LogError("InventoryController:: Can't drop bucket \"{0}\" from inventory, becase it does not exists.", bucketId.Bucket);
				return false;
			}

			if (!fromDetachedList)
			{
				inventory.Additional.RemoveAt(index);
			}
			else
			{
				inventory.Detached.RemoveAt(index);
			}

			return true;
		}

		/// <summary>
		/// Disposal runs first, and a failed disposal stops the trade before anything is granted.
		/// ApplyGrant always returns true, so the result is false only when the dispose step fails.
		/// The parameter order matches the one TradeRequest uses when it calls ProcessTrade.
		/// </summary>
		public static bool ApplyTrade(this UserInventory inventory, List<ItemUnit> grantItems,
			 List<ItemUnit> disposeItems, BucketID grantToBucket, BucketID consumeFromBucket, Guid? grantBucketVersion = null, Guid? consumeBucketVersion = null)
		{
			var disposeResult = ApplyDispose(inventory, disposeItems, consumeFromBucket, consumeBucketVersion);
			if (!disposeResult) return false;

			var grantResult = ApplyGrant(inventory, grantItems, grantToBucket, grantBucketVersion);
			return grantResult;
		}

		public static bool ApplyGrant(this UserInventory inventory, List<ItemUnit> goods, BucketID bucketId, Guid? grantBucketVersion = null)
		{
			// With a null id the primary bucket is created if needed, so FindBucket below is sure
			// to return it.
			if (bucketId == null)
			{
				ForceCreatePrimaryBucket(inventory);
			}

			var currentBucket = inventory.FindBucket(bucketId);
			// An id that matches no bucket gets a new bucket holding copies of the goods, with a
			// Guid.Empty version, added to the Additional list.
			if (currentBucket == null)
			{
				currentBucket = new Net.Sylerex.Services.Bookkeeper.Bucket(goods.Copy(), Guid.Empty, bucketId);
				inventory.Additional.Add(currentBucket);
			}
			else
			{
				AddItemsToBucket(currentBucket, goods);
			}

			// When no version is supplied, a new bucket keeps Guid.Empty and an existing bucket
			// keeps its current version.
			if (grantBucketVersion.HasValue)
			{
				currentBucket.SetVersion(grantBucketVersion.Value);
			}

			return true;
		}

		public static bool ApplyDispose(this UserInventory inventory, List<ItemUnit> goods, BucketID bucketId, Guid? consumeBucketVersion = null)
		{
			// A null id here also creates an empty primary bucket if none exists, and that bucket
			// stays in place even if disposal then fails.
			if (bucketId == null)
			{
				ForceCreatePrimaryBucket(inventory);
			}

			var currentBucket = inventory.FindBucket(bucketId);
			if (currentBucket != null)
			{
				return RemoveItemsFromBucket(currentBucket, goods, consumeBucketVersion);
			}

			BookkeeperDebug.LogError("InventoryController:: Can't find bucket \"{0}\" for dispose goods.", bucketId != null ? bucketId.Bucket : "primary");
			return false;
		}

		#endregion

		#region Common Functionality

		/// <summary>
		/// Only acts when Primary is null, so an existing primary bucket and its goods are never
		/// replaced. A new one starts empty with a Guid.Empty version.
		/// </summary>
		private static void ForceCreatePrimaryBucket(UserInventory inventory)
		{
			if (inventory.Primary == null)
			{
				inventory.Primary = new Net.Sylerex.Services.Bookkeeper.Bucket(new List<ItemUnit>(), Guid.Empty, InventoryController.ConvertToBucketId(string.Empty));
			}
		}

		/// <summary>
		/// Goods are matched by Item.Id only, not by App. A match has its amount raised; for
		/// example, a bucket holding 3 of X that receives 2 of X ends up with 5. An item without a
		/// match is added as a copy, so the bucket never shares the caller's ItemUnit objects. A
		/// repeated id in goods adds onto the copy made for its first entry.
		/// </summary>
		private static void AddItemsToBucket(Net.Sylerex.Services.Bookkeeper.Bucket bucket, List<ItemUnit> goods)
		{
			foreach (var item in goods)
			{
				var existingItem = bucket.Goods.Find(u => u.Item.Id == item.Item.Id);
				if (existingItem != null)
				{
					existingItem.Amount += item.Amount;
				}
				else
				{
					bucket.Goods.Add(item.Copy());
				}
			}
		}

		/// <summary>
		/// Checks every entry before changing anything, so a failure leaves the bucket untouched.
		/// units[i] stays aligned with goods[i]. For a bucket holding 5 of X, goods [X 3, X 2] pass
		/// because the second entry needs 2+3=5, while [X 3, X 3] fail because they need 6.
		/// </summary>
		private static bool RemoveItemsFromBucket(Net.Sylerex.Services.Bookkeeper.Bucket bucket, List<ItemUnit> goods, Guid? consumeBucketVersion)
		{
			var units = new List<ItemUnit>();
			for (int i = 0; i < goods.Count; i++)
			{
				var item = goods[i];
				var unit = bucket.Goods.Find(u => u.Item.Id == item.Item.Id);
				if (unit == null)
				{
					BookkeeperDebug.LogError("InventoryController:: Can't dispose item \"{0}\" from inventory, becase it does not exists.", item.Item.Id.ToString());
					return false;
				}

				// Earlier entries for the same unit count towards the amount needed.
				var needed = item.Amount;
				for (int j = 0; j < units.Count; j++)
				{
					if (units[j] == unit) needed += goods[j].Amount;
				}

				if (unit.Amount < needed)
				{
					BookkeeperDebug.LogError("InventoryController:: Can't dispose item \"{0}\" from inventory, becase it have less amount ({1}) than needed ({2}).",
						item.Item.Id.ToString(), unit.Amount.ToString(), needed.ToString());
					return false;
				}

				units.Add(unit);
			}

			// Subtracts in goods order. A unit that reaches zero or below is removed; for example,
			// 5-3-2 leaves 0, so X drops out of the bucket.
			for (int i = 0; i < units.Count; i++)
			{
				units[i].Amount -= goods[i].Amount;
				if (units[i].Amount <= 0)
				{
					bucket.Goods.Remove(units[i]);
				}
			}

			// The version changes only after every item has been removed successfully.
			if (consumeBucketVersion.HasValue)
			{
				bucket.SetVersion(consumeBucketVersion.Value);
			}

			return true;
		}

		private static void SetVersion(this Net.Sylerex.Services.Bookkeeper.Bucket buccket, Guid version)
		{
			buccket.Version = version;
		}

		#endregion
	}
}
