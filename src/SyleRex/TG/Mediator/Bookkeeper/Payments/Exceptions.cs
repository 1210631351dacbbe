/*
 * Payment-related exception types. Each is a PaymentException with a fixed message, so callers
 * tell failures apart by type rather than by text.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	/// <summary>
	/// It carries only a message, with no inner exception or extra data.
	/// </summary>
	public class PaymentException : BookkeeperException 
	{ 
		public PaymentException(string message) : base(message) {}
	}

	public class InvalidPaymentException : PaymentException
	{ 
		public InvalidPaymentException() : base("Can't purchase. Reason: \"Invalid Payment\".") {}
	}

	public class UnknownPaymentException : PaymentException
	{ 
		public UnknownPaymentException() : base("Can't purchase. Reason: \"Unknown Payment\".") {}
	}

	public class UnknownPackageException : PaymentException
	{ 
		public UnknownPackageException() : base("Can't purchase. Reason: \"Unknown Package\".") {}
	}

	/// <summary>
	/// This shares the "Unknown Package" reason with UnknownPackageException, but its message says
	/// collect instead of purchase.
	/// </summary>
	public class PackageNotFoundException : PaymentException
	{ 
		public PackageNotFoundException() : base("Can't collect package. Reason: \"Unknown Package\".") {}
	}

	public class NotEnoughItemsException : PaymentException
	{ 
		public NotEnoughItemsException() : base("Not enough items.") {}
	}

	public class UnknownItemsException : PaymentException
	{ 
		public UnknownItemsException() : base("Unknown items failure.") {}
	}

	public class CollectNotAvailableException : PaymentException
	{
		public CollectNotAvailableException() : base("Collect not available") {}
	}
}
