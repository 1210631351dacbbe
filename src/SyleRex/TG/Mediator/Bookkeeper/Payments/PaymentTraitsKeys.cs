/*
 * Trait path constants for payment statistics, all under the "$Payments." prefix. The prefix
 * constant is private, and the public keys repeat it literally instead of concatenating it, so
 * changing the prefix means editing every key. The keys cover the first and last payment, counts
 * and amounts for today and the last 7 and 30 days, the largest purchase, the total paid and the
 * overall count.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public static class PaymentTraitsKeys
    {
        const string PAYMENTS = "$Payments";
        public const string FIRST_PAYMENT_DATE = "$Payments.FirstPaymentDate";
        public const string FIRST_PAYMENT_AMOUNT = "$Payments.FirstPaymentAmount";
        public const string LAST_PAYMENT_DATE = "$Payments.LastPaymentDate";
        public const string LAST_PAYMENT_AMOUNT = "$Payments.LastPaymentAmount";
        public const string LAST_PAYMENT_CURRENCY = "$Payments.LastPaymentCurrency";
        public const string PAYMENT_COUNT_LAST30_DAYS = "$Payments.PaymentCountLast30Days";
        public const string PAYMENT_COUNT_LAST7_DAYS = "$Payments.PaymentCountLast7Days";
        public const string PAYMENT_COUNT_TODAY = "$Payments.PaymentCountToday";
        public const string LARGEST_PURCHASE_AMOUNT = "$Payments.LargestPurchaseAmount";
        public const string TOTAL_AMOUNT_PAID = "$Payments.TotalAmountPaid";
        public const string PAYMENT_AMOUNT_TODAY = "$Payments.PaymentAmountToday";
        public const string PAYMENT_AMOUNT_LAST7_DAYS = "$Payments.PaymentAmountLast7Days";
        public const string PAYMENT_AMOUNT_LAST30_DAYS = "$Payments.PaymentAmountLast30Days";
        public const string PAYMENTS_PAYMENT_COUNT = "$Payments.PaymentCount";
    }
}
