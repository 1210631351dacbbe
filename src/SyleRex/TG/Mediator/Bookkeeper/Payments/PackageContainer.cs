/*
 * Store package data paired with its localized title, description, price text and price in cents.
 */
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public class LocalizedPackage
	{
		public string LocalizedTitle;
		public string LocalizedDescription;
		public string LocalizedPriceString;
		public int LocalizedPriceCents;
	}

	public class PackageContainer
	{
		/// <summary>
		/// JSON ignores this field, so it is not written out with the package and its localized
		/// data.
		/// </summary>
		[JsonIgnore]
		public string StoreSpecificId;

		public MultiStorePackage Package;
		
		public LocalizedPackage LocalizedPackage = new LocalizedPackage();

		public bool IsAvailableToPurchase = true;
	}
}
