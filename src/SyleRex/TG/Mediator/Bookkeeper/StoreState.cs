/*
 * Saved store state: the packages keyed by package Guid, the store's currency code, and the time
 * of the last update.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator.Bookkeeper
{
	public class StoreState : BaseControllerState
	{
		public DateTime UpdatedAt;
		public Dictionary<Guid, PackageContainer> Packages = new Dictionary<Guid, PackageContainer>();
		public string IsoCurrencyCode = string.Empty;
	}
}
