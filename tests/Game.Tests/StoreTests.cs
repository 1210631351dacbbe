using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using IRT.Marshaller.JsonDotNet;
using Net.Sylerex.Services.Bookkeeper;
using SharedCore;
using SyleRex.TG;
using SyleRex.TG.General;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.StandIn;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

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
        private const string StoreProductId = "gold_pack_500";
        private readonly ITestOutputHelper output;

        public StoreTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        private class Profile : IPlayerProfile
        {
            public bool Merge(IPlayerProfile serverSave) => false;
        }

        private static bool RunUntil(Func<bool> condition, int seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                Player.RunFrames(1);
                Thread.Sleep(2);
            }
            return true;
        }

        private static string ShippedSettings()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "src", "Resources", "TGSettings.json"))) folder = folder.Parent;
            return Path.Combine(folder.FullName, "src", "Resources", "TGSettings.json");
        }

        [Fact]
        public void AGoldPackBoughtInTheGoldShopIsAnsweredUnpaidAndStaysForSale()
        {
            Player.Reset();
            StoreStandIn.Reset();
            var folder = Path.Combine(Path.GetTempPath(), "store-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            Player.PersistentDataPath = Directory.CreateDirectory(Path.Combine(folder, "player")).FullName;
            var settings = ScriptableObject.CreateInstance<Settings>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(ShippedSettings()), settings);

            // The server sells one pack of 500 gold on the settings' store; the stand-in store
            // lists its product with a price.
            var packageId = Guid.NewGuid();
            var pack = new MultiStorePackage { Name = "gold_500", UpdatedAt = DateTime.UtcNow, Id = new PackageID(packageId, settings.AppId), Public = true };
            pack.StoreID[settings.Services.Store.GetCurrentStore()] = StoreProductId;
            pack.Goods.Add(new ItemUnit(500, new ItemID(TGInventoryItem.CUR_Gold.Id, settings.AppId)));
            File.WriteAllText(Path.Combine(folder, "data", "packages.json"), new JsonNetMarshaller().Marshal(new List<MultiStorePackage> { pack }));
            StoreStandIn.Products.Add(new ProductDescription(StoreProductId, new ProductMetadata("$4.99", "500 gold", "A pack of gold", "USD", 4.99m)));

            var messages = new List<string>();
            Action failed = () => messages.Add(BerryStoreAssistant.OnPurchaseFailMessage);
            Action succeeded = () => messages.Add(BerryStoreAssistant.OnPurchaseSuccessMessage);
            Action<CKPurchaserIAP> removed = item => messages.Add("removed");
            Messenger.AddListener(BerryStoreAssistant.OnPurchaseFailMessage, failed);
            Messenger.AddListener(BerryStoreAssistant.OnPurchaseSuccessMessage, succeeded);
            Messenger.AddListener("MessengerEvents.GoldShopRemoveShopItem", removed);
            var log = new List<string>();
            var server = new GameServerStandIn.GameServer { Log = log.Add };
            try
            {
                settings.SandboxEndpoints.SetAll(server.Start(Path.Combine(folder, "data"), Path.Combine(folder, "state")));
                Player.RegisterResource("TGSettings", settings);
                new GameObject("TGHelper").AddComponent<SdkHelper>();
                new GameObject("UIAssistant").AddComponent<UIAssistant>();
                new GameObject("BerryStoreAssistant").AddComponent<BerryStoreAssistant>();

                bool inited = false, loggedIn = false;
                TGApi.Init(new Profile(), () => inited = true);
                Assert.True(RunUntil(() => inited), "TG init did not call back");
                TGApi.Login(() => loggedIn = true);
                Assert.True(RunUntil(() => loggedIn && TGApi.IsLogin), "TG login did not complete");
                Assert.True(RunUntil(() => TGPayments.Store.UpdatedAt > DateTime.MinValue), "The server's packages were not read");

                // Once the game is initialized the store initializes itself with the server's
                // packages and the stand-in store's products.
                ApiManager.IsInit = true;
                Assert.True(RunUntil(() => BerryStoreAssistant.main.IsStoreExists), "The store did not initialize");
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
                Assert.True(RunUntil(() => messages.Count > 0), "The purchase was not answered");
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
                server.Stop();
                Player.Reset();
                StoreStandIn.Reset();
                foreach (var line in log) output.WriteLine(line);
            }
        }
    }
}
