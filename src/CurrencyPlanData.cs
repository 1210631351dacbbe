/**
* Simple data structure which defines a currency iap.
*/
public class CurrencyPlanData
{
    /// <summary>
    /// Describes one currency in-app purchase: shop item id, amount and price in US dollars.
    /// </summary>
    private string id; // shop item id
    private int amount;
    private float usdPrice;
}
