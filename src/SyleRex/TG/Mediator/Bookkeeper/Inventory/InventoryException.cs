/*
 * Inventory-specific exceptions, each created with a fixed message. The base constructor is
 * protected, so only the subclasses can be instantiated. UnknownBucketException puts the bucket
 * name inside quotes in its message.
 */
using System;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
	public class InventoryException : Exception
	{
		protected InventoryException(string message) : base(message)
		{
		}
	}

	public class NotEnoughItemsException : InventoryException
	{
		public NotEnoughItemsException() : base("Not enough items.")
		{
		}
	}

	public class UnknownBucketException : InventoryException
	{
		public UnknownBucketException(string bucket) : base("Can't find bucket \"" + bucket + "\".")
		{
		}
	}

	public class UnknownItemsException : InventoryException
	{
		public UnknownItemsException() : base("Unknown items failure.")
		{
		}
	}
}
