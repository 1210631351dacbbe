/*
 * Adds a Facebook store to Unity IAP, registered only when the game runs as WebGL. Product
 * retrieval reads the app's products from the Graph API app/products endpoint and maps each JSON
 * entry to a ProductDescription. A purchase opens a Canvas payment for one unit. On success it
 * consumes the purchase token through the Graph API before reporting success, so a successful
 * purchase is consumed right away. Every result goes to the IStoreCallback kept in Initialize, so
 * Initialize must run before the other methods.
 */
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class FacebookPurchasingModule : AbstractPurchasingModule {
	public override void Configure() {
		// On any other platform Configure registers nothing.
		if (Application.platform == RuntimePlatform.WebGLPlayer) {
			RegisterStore("Facebook", new FacebookStore());
		}
	}
}

public class FacebookStore : IStore {
  public FacebookStore() {
  }

  private IStoreCallback callback;

  public void Initialize(IStoreCallback callback) {
    this.callback = callback;
  }

  public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products) {
    FB.API("app/products", HttpMethod.GET, delegate (IGraphResult res) {
      // A null or empty error string counts as success.
      if (res.Error == null || res.Error == "") {
        List<ProductDescription> productList = new List<ProductDescription>();

        // Expects a top-level data array; each entry must have price, title, description,
        // price_currency_code, price_amount_cents and product_id.
        JObject obj = JObject.Parse(res.RawResult);
        JArray arr = obj.SelectToken("data").Value<JArray>();

        foreach (JToken element in arr) {
          // The decimal price is the cents integer cast directly, so 199 cents gives 199.
          var metadata = new ProductMetadata(
            element.SelectToken("price").Value<string>(),
            element.SelectToken("title").Value<string>(),
            element.SelectToken("description").Value<string>(),
            element.SelectToken("price_currency_code").Value<string>(),
            (decimal)element.SelectToken("price_amount_cents").Value<int>()
          );

          var productDesciption = new ProductDescription(
            element.SelectToken("product_id").Value<string>(),
            metadata
          );
          productList.Add(productDesciption);
        }
        this.callback.OnProductsRetrieved(productList);
      }
      else {
        // Any Graph error here is reported as a setup failure with NoProductsAvailable.
        this.callback.OnSetupFailed(InitializationFailureReason.NoProductsAvailable);
      }
    });
  }

  public void Purchase(ProductDefinition product, string developerPayload) {
    // The quantity is fixed at 1, and the other optional payment arguments are null.
    FB.Canvas.Pay(product.id, "purchaseitem", 1, null, null, null, null, null, delegate (IPayResult paymentResult) {
      if (paymentResult.Error == null || paymentResult.Error == "") {

        Debug.Log("FacebookStore::Purchase Succeeded" +
          " - Raw" + paymentResult.RawResult);

        JObject obj = JObject.Parse(paymentResult.RawResult);
        // purchase_token is used for consuming and becomes the receipt; payment_id becomes the
        // transaction identifier passed to OnPurchaseSucceeded.
        JToken responseToken = obj.SelectToken("response").Value<JToken>();
        string purchaseToken = responseToken.SelectToken("purchase_token").Value<string>();
        string paymentId = responseToken.SelectToken("payment_id").Value<string>();

        //Consume the product
        FB.API("/" + purchaseToken + "/consume?access_token=" + AccessToken.CurrentAccessToken.TokenString,
            HttpMethod.POST, delegate (IGraphResult consumeResult) {
          if (consumeResult.Error == null || consumeResult.Error == "") {
            Debug.Log("FacebookStore::Consume Succeeded" +
              " - Raw: " + consumeResult.RawResult);
            // Success is reported only after consuming succeeds; a failed consume reports an
            // Unknown failure carrying the Graph error.
            this.callback.OnPurchaseSucceeded(product.id, purchaseToken, paymentId);
          }
          else {
            Debug.Log("FacebookStore::Consume Failed" +
              " - Error: " + consumeResult.Error +
              " Raw: " + consumeResult.RawResult);
            this.callback.OnPurchaseFailed(new PurchaseFailureDescription(product.id, PurchaseFailureReason.Unknown, consumeResult.Error));
          }
        });
      }
      else {
        Debug.Log("FacebookStore::Purchase Failed" +
          " - ErrorCode: " + paymentResult.Error +
          " Error: " + paymentResult.Error +
          " Raw: " + paymentResult.RawResult);
        this.callback.OnPurchaseFailed(new PurchaseFailureDescription(product.id, PurchaseFailureReason.Unknown, paymentResult.Error));
      }
    });
  }

  /// <summary>
  /// Has no body; the purchase is already consumed inside Purchase before success is reported.
  /// </summary>
  public void FinishTransaction(ProductDefinition product, string transactionId) {
  }
}
