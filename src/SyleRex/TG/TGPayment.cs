using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG
{
    /// <summary>
    /// One of the player's purchases: the package bought, its amount, currency and time.
    /// </summary>
    public class TGPayment
    {
        public readonly string Id;
        public readonly Guid PackageId;
        public readonly int Amount;
        public readonly string Currency;
        public readonly DateTime At;

        public TGPayment(NakedPayment payment)
        {
            Id = payment.Id?.ToString();
            PackageId = payment.Package?.Id ?? Guid.Empty;
            Amount = payment.Amount;
            Currency = payment.Currency;
            At = payment.At;
        }
    }
}
