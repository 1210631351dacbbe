using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServerState = GameServerStandIn.ServerState;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Mediator;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The TG SDK's own classes against the game server stand-in (stubs/GameServer) on a free
    /// loopback port, started once with the shipped settings pointed at it: job J26 (sign-in,
    /// save, config download) and the Bookkeeper over the SDK's clients.
    /// </summary>
    [Collection("Unity stand-in")]
    public class GameServerTests
    {
        private readonly SdkSession session = SdkSession.Shared;

        [Fact]
        public void SignInSaveAndConfigDownloadGoThroughTheSdkAndAreKeptForTheNextRun()
        {
            // Sign-in: the device's id made a player, whom the server's next run finds again.
            var device = new SecondaryIdentifier("lin:" + TGApi.DeviceId);
            Assert.Equal(TGApi.UserId, Saved.FindBySecondaryId(device.FullId).Id);
            var mapped = Answer<TGResponse<MappingResponse>>((ok, fail) => BackendController.Instance.Clients.Fingerprint.MapSecondaryIds(new List<SecondaryIdentifier> { device }, ok, fail));
            Assert.Equal(TGApi.UserId, mapped.Content[device].Id);

            // Config download: the bundle's zipped manifest and its config (data/config.json), applied here or by an earlier test.
            Assert.True(SdkSession.RunUntil(() => TGConfig.CheckConfigUpdates() || TGConfig.TryGetNode("general.item_prices", out _)), "The downloaded config was not applied");
            Assert.Equal(12, TGConfig.GetInt("general.item_prices.life_refill"));
            Assert.DoesNotContain(session.Log, line => line.Contains("not served"));

            // The server's time, and the reliable clock the SDK keeps from the server's answers.
            DateTime? serverTime = null;
            TGTime.GetServerTime(10, time => serverTime = time, exception => throw exception);
            Assert.True(SdkSession.RunUntil(() => serverTime != null), "No server time");
            Assert.Equal(DateTime.UtcNow, serverTime.Value, TimeSpan.FromSeconds(30));
            Assert.Equal(DateTime.UtcNow, TGTime.ReliableUtcNow, TimeSpan.FromSeconds(30));
            Assert.False(TGTime.IsCheater);

            // Save: sent to the Vault and written to the server's file.
            session.PlayerProfile.Level = 7;
            TGApi.SaveData();
            Assert.True(SdkSession.RunUntil(() => Saved.Players[TGApi.UserId].Vault?.ToString().Contains("7") == true), "SaveData sent no save");
        }

        [Fact]
        public void BookkeeperChangesTheBalanceByTheOperationsAndRefusesAnUnpaidPurchase()
        {
            var bookkeeper = BackendController.Instance.Clients.Bookkeeper;
            var gold = new ItemID(Guid.NewGuid(), TGApi.AppId);
            Assert.IsType<InventoryService.OutGrant.InventoryTransactionSuccess>(Answer<InventoryService.OutGrant>((ok, fail) =>
                bookkeeper.Inventory.Grant(new List<ItemUnit> { new ItemUnit(50, gold) }, null, ok, fail)));
            Assert.IsType<InventoryService.OutDispose.NotEnoughItemsFailure>(Answer<InventoryService.OutDispose>((ok, fail) =>
                bookkeeper.Inventory.Dispose(new List<ItemUnit> { new ItemUnit(80, gold) }, null, ok, fail)));
            Assert.IsType<InventoryService.OutDispose.InventoryTransactionSuccess>(Answer<InventoryService.OutDispose>((ok, fail) =>
                bookkeeper.Inventory.Dispose(new List<ItemUnit> { new ItemUnit(20, gold) }, null, ok, fail)));
            var inventory = (InventoryService.OutRetrieve.UserInventory)Answer<InventoryService.OutRetrieve>((ok, fail) => bookkeeper.Inventory.Retrieve(ok, fail));
            Assert.Equal(30, inventory.Value.Primary.Goods.Single(unit => unit.Item.Id == gold.Id).Amount);
            var order = new NakedPayment { Id = new PaymentID("order-1", TGApi.AppId), Package = new PackageID(Guid.NewGuid(), TGApi.AppId) };
            Assert.IsType<PaymentService.OutPurchase.PurchaseFailure>(Answer<PaymentService.OutPurchase>((ok, fail) => bookkeeper.Payments.Purchase(order, null, null, ok, fail)));
        }

        private static T Answer<T>(Action<Action<T>, Action<Exception>> call) where T : class
        {
            T answer = null;
            Exception error = null;
            call(value => answer = value, exception => error = exception);
            Assert.True(SdkSession.RunUntil(() => answer != null || error != null), "No answer");
            return error == null ? answer : throw error;
        }

        /// <summary>
        /// What the server wrote to its file, as its next run reads it.
        /// </summary>
        private ServerState Saved => ServerState.Load(Path.Combine(session.Folder, "server", "game-server.json"));
    }
}
