/// <summary>
/// Delivery states, numbered in order: Claimable 0, Claimed 1, Expired 2.
/// </summary>
public enum DeliveryState
{
	Claimable,
	Claimed,
	Expired
}
