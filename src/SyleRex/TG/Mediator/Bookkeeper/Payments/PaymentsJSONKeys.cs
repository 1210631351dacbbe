/*
 * Constant key names for payment JSON fields. Because they are const, their values are compiled
 * into each caller.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class PaymentsJSONKeys
    {
        /// <summary>
        /// Keys use camelCase, the same casing the converter reads from Amazon payloads, such as
        /// isSandbox, userId and receiptId.
        /// </summary>
        public const string IS_SANDBOX_KEY = "isSandbox";
        public const string AMOUNT_KEY = "amount";
        public const string CURRENCY_KEY = "currency";
        public const string ORIGINAL_PURCHASE_DATE_KEY = "originalPurchaseDate";
        public const string SUBSCRIPTION_EXPIRATION_DATE_KEY = "subscriptionExpirationDate";
        public const string CANCELLATION_DATE_KEY = "cancellationDate";
        public const string PURCHASE_DATE_KEY = "purchaseDate";
        public const string ORIGINAL_TRANSACTION_IDENTIFIER_KEY = "originalTransactionIdentifier";
        public const string TRANSACTION_ID_KEY = "transactionId";
        public const string QUANTITY_KEY = "quantity";
        public const string PAYLOAD_KEY = "payload";
        public const string RECEIPT_ID_KEY = "receiptId";
        public const string USER_ID_KEY = "userId";
        public const string PACKAGE_NAME = "packageName";
        /// <summary>
        /// TOKEN_KEY and PURCHASE_TOKEN_KEY hold the same string, so both name the same field.
        /// </summary>
        public const string TOKEN_KEY = "token";
        public const string PURCHASE_STATE_KEY = "purchaseState";
        public const string PRODUCT_ID_KEY = "productId";
        public const string PURCHASE_TOKEN_KEY = "token";
    }
}
