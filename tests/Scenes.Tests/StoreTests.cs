using System;
using System.Collections.Generic;
using SharedCore;
using SyleRex.TG;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.StandIn;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A gold pack bought in the gold shop: the game's CKPurchaserIAP asks BerryStoreAssistant,
    /// which buys through the TG SDK's payments over the Unity IAP stand-in, against the game
    /// server stand-in that sells the pack. The stand-in store takes no payment, so the purchase
    /// is answered unpaid: no payment, and the pack stays in the shop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class StoreTests
    {
        [Fact]
        public void AGoldPackBoughtInTheGoldShopIsAnsweredUnpaidAndStaysForSale()
        {
            var session = SdkSession.Shared;
            StoreStandIn.Reset();
            var packageId = session.GoldPackId;
            StoreStandIn.Products.Add(new ProductDescription(SdkSession.GoldPackProductId, new ProductMetadata("$4.99", "500 gold", "A pack of gold", "USD", 4.99m)));

            var messages = new List<string>();
            Action failed = () => messages.Add(BerryStoreAssistant.OnPurchaseFailMessage);
            Action succeeded = () => messages.Add(BerryStoreAssistant.OnPurchaseSuccessMessage);
            Action<CKPurchaserIAP> removed = item => messages.Add("removed");
            Messenger.AddListener(BerryStoreAssistant.OnPurchaseFailMessage, failed);
            Messenger.AddListener(BerryStoreAssistant.OnPurchaseSuccessMessage, succeeded);
            Messenger.AddListener("MessengerEvents.GoldShopRemoveShopItem", removed);
            try
            {
                new GameObject("UIAssistant").AddComponent<UIAssistant>();
                new GameObject("BerryStoreAssistant").AddComponent<BerryStoreAssistant>();

                Assert.True(SdkSession.RunUntil(() => TGPayments.Store.UpdatedAt > DateTime.MinValue), "The server's packages were not read");

                // Once the game is initialized the store initializes itself with the server's
                // packages and the stand-in store's products.
                ApiManager.IsInit = true;
                Assert.True(SdkSession.RunUntil(() => BerryStoreAssistant.main.IsStoreExists), "The store did not initialize");
                Assert.True(BerryStoreAssistant.main.HasStore);
                Assert.Equal("$4.99", BerryStoreAssistant.main.GetPriceText(packageId));

                // The gold shop's item: the shop list itself stays off (it builds its items from
                // the config); the item only registers its purchase with it.
                var shop = new GameObject("GoldShop");
                shop.SetActive(false);
                shop.AddComponent<StoreIAP>().enabled = false;
                shop.SetActive(true);
                var itemObject = new GameObject("GoldPack");
                itemObject.SetActive(false);
                itemObject.transform.SetParent(shop.transform);
                var item = itemObject.AddComponent<CKPurchaserIAP>();
                item.price = new GameObject("Price").AddComponent<TextMeshProUGUI>();
                item.amount = new GameObject("Amount").AddComponent<TextMeshProUGUI>();
                item.purchaseButton = new GameObject("Buy").AddComponent<Button>();
                item.PackageId = packageId;
                item.goodCount = 500;
                itemObject.SetActive(true);
                Player.RunFrames(1);
                Assert.Equal("$4.99", item.price.text);
                Assert.Equal("500", item.amount.text);

                item.purchaseButton.onClick.Invoke();
                Assert.True(SdkSession.RunUntil(() => messages.Count > 0), "The purchase was not answered");
                Player.RunFrames(2);
                Assert.Equal(new[] { BerryStoreAssistant.OnPurchaseFailMessage }, messages);
                Assert.False(BerryStoreAssistant.main.InPurchaseFlow);
                Assert.Empty(TGPayments.LocalPurchaseHistory);
            }
            finally
            {
                ApiManager.IsInit = false;
                Messenger.RemoveListener(BerryStoreAssistant.OnPurchaseFailMessage, failed);
                Messenger.RemoveListener(BerryStoreAssistant.OnPurchaseSuccessMessage, succeeded);
                Messenger.RemoveListener("MessengerEvents.GoldShopRemoveShopItem", removed);
                StoreStandIn.Reset();
            }
        }
    }
}
