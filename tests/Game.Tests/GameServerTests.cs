using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using GameServerStandIn;
using IRT;
using IRT.Marshaller.JsonDotNet;
using IRT.Transport;
using IRT.Transport.Authorization;
using IRT.Unity;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job J26 against the game server stand-in: sign-in, save and config download in the wire
    /// form of the SDK's requests (the SDK's own classes do not compile yet), and the Bookkeeper
    /// through the generated clients over the game's own transport.
    /// </summary>
    public class GameServerTests
    {
        private static readonly HttpClient http = new HttpClient();

        private static string DataFolder()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "data", "levels")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "data");
        }

        private static JObject Send(HttpMethod method, string url, JToken body, string authorization, int status = 200)
        {
            var request = new HttpRequestMessage(method, url);
            if (body != null)
            {
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            }
            if (authorization != null)
            {
                request.Headers.TryAddWithoutValidation("Authorization", authorization);
            }
            var response = http.Send(request);
            var text = response.Content.ReadAsStringAsync().Result;
            Assert.True(status == (int)response.StatusCode, response.StatusCode + " " + text);
            return JObject.Parse(text);
        }

        private static byte[] Download(string url) => http.GetByteArrayAsync(url).Result;

        private static string Sha256(byte[] bytes) => Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();

        /// <summary>
        /// Runs the transport's request coroutine at once, waiting on the request it yields.
        /// </summary>
        private static void RunNow(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                while (routine.Current is UnityEngine.AsyncOperation operation && !operation.isDone)
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
        }

        private class Token : IAuthenticator
        {
            public string Jwt;

            public void GetAuthMethod(bool failFast, Action<AuthMethod> onSuccess, Action<Exception> onFail) => onSuccess(new AuthToken(Jwt));

            public void InvalidateToken() => Jwt = null;

            public void Update(string token) => Jwt = token;
        }

        private class Silent : ITransportLogger
        {
            public void LogRequest(string method, string url, string data, Dictionary<string, string> headers) { }
            public void LogResponse(string method, string url, string response, long resultCode, Dictionary<string, string> headers) { }
            public void Log(string s) { }
            public void Log(string format, string arg0) { }
            public void Log(string format, params string[] arg) { }
            public void LogWarning(string s) { }
            public void LogWarning(string format, string arg0) { }
            public void LogWarning(string format, params string[] arg) { }
            public void LogError(string s) { }
            public void LogError(string format, string arg0) { }
            public void LogError(string format, params string[] arg) { }
        }

        private class Online : IConnectionChecker
        {
            public bool IsOnline => true;

            public void SetOnline(bool online) { }
        }

        [Fact]
        public void SignInSaveAndConfigDownloadAreAnsweredAndKeptForTheNextRun()
        {
            var state = Path.Combine(Path.GetTempPath(), "game-server-test-" + Guid.NewGuid());
            var app = Guid.NewGuid();
            var device = new JObject { ["applicationId"] = app, ["data"] = new JObject { ["id"] = "android:device-1", ["data"] = new JObject { ["meta"] = new JObject() } } };
            var log = new List<string>();
            var server = new GameServer { Log = log.Add };
            var url = server.Start(DataFolder(), state);
            Guid player;
            try
            {
                // Sign-in: a new device gets a player, an id, a key and a token.
                var created = Send(HttpMethod.Post, url + "identities?token_format=id,data%7BsecondaryIds%7D", device, null);
                player = (Guid)created["data"]["identity"]["id"];
                var key = (string)created["data"]["keys"][player.ToString()];
                var jwt = (string)created["jwt"];
                Assert.False(string.IsNullOrEmpty(key));
                Assert.NotNull(created["meta"]["serverTime"]);
                var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(jwt.Split('.')[1].Replace('-', '+').Replace('_', '/').PadRight(4 * ((jwt.Split('.')[1].Length + 3) / 4), '='))));
                Assert.Equal(player, (Guid)claims["sub"]);
                Assert.Equal(player, (Guid)Send(HttpMethod.Post, url + "identities/" + player, new JObject { ["applicationId"] = app }, "Signature any")["data"]["id"]);
                Send(HttpMethod.Post, url + "vaults/composite/get", new JObject { ["id"] = player }, "Bearer forged." + jwt.Split('.')[1] + ".x", 401);

                // Save: nothing at first, then what was put comes back under a new version, and a
                // writer that saw an old version is refused.
                var bearer = "Bearer " + jwt;
                Assert.Empty((JObject)Send(HttpMethod.Post, url + "vaults/composite/get", new JObject { ["id"] = player, ["additionalIdentifiers"] = new JArray() }, bearer)["data"]);
                var update = new JObject
                {
                    ["put"] = new JObject { ["data"] = new JObject { ["level"] = 7, ["$public"] = new JObject { ["name"] = "Ann" } }, ["payments"] = new JObject() },
                    ["delete"] = new JObject { ["data"] = new JArray("public"), ["payments"] = new JArray() },
                    ["expectedVersion"] = Guid.Empty
                };
                var version = (Guid)Send(HttpMethod.Post, url + "vaults/" + player + "/composite", update, bearer)["data"]["newVersion"];
                Assert.Equal(7, (int)Send(HttpMethod.Post, url + "vaults/composite/get", new JObject { ["id"] = player }, bearer)["data"][player.ToString()]["data"]["level"]);
                Assert.Equal(InvalidVersion, (int)Send(HttpMethod.Post, url + "vaults/" + player + "/composite", update, bearer, 409)["code"]);
                update["expectedVersion"] = version;
                update["put"]["data"]["level"] = 8;
                Send(HttpMethod.Post, url + "vaults/" + player + "/composite", update, bearer);

                // Config download: the manifest, the config it lists, and a level binary the
                // config names, zipped around its plist.
                var storage = url + app + "/";
                var manifest = JObject.Parse(Encoding.UTF8.GetString(Download(storage + "cfg2/manifest.json")));
                Assert.Equal(1, (long)manifest["RefVersion"]);
                var config = Download(storage + "cfg2/config.json");
                Assert.Equal(Sha256(config), (string)manifest["Files"].Single(file => (string)file["Location"] == "config.json")["SHA256"]);
                var level = JObject.Parse(Encoding.UTF8.GetString(config))["levels"]["core_path"]["region_1"]["level_1"];
                Assert.Equal("binary", (string)level["Type"]);
                var zip = Download(storage + "cfg2/" + level["Value"]["Location"]);
                Assert.Equal((string)level["Value"]["SHA256"], Sha256(zip));
                using (var archive = new ZipArchive(new MemoryStream(zip)))
                using (var plist = new StreamReader(archive.Entries.Single(entry => entry.Name.Contains(".plist")).Open()))
                {
                    Assert.Contains("<plist", plist.ReadToEnd());
                }
                Assert.Equal("[]", Encoding.UTF8.GetString(Download(storage + "spaces/" + Guid.NewGuid() + "/events/events.json")));

                // Bookkeeper through the generated clients over the game's own transport: a grant
                // and a dispose change the balance, a purchase is refused as not paid.
                var transport = new ClientTransport(new Uri(url), new Silent(), new JsonNetMarshaller(), new Token { Jwt = jwt }, new RequestProcessor(RunNow, new Online()));
                var gold = new ItemID(Guid.NewGuid(), app);
                InventoryService.OutGrant granted = null;
                new InventoryServiceClient(transport).Grant(new List<ItemUnit> { new ItemUnit(50, gold) }, null, answer => granted = answer, error => throw error);
                Assert.IsType<InventoryService.OutGrant.InventoryTransactionSuccess>(granted);
                InventoryService.OutDispose disposed = null;
                new InventoryServiceClient(transport).Dispose(new List<ItemUnit> { new ItemUnit(80, gold) }, null, answer => disposed = answer, error => throw error);
                Assert.IsType<InventoryService.OutDispose.NotEnoughItemsFailure>(disposed);
                new InventoryServiceClient(transport).Dispose(new List<ItemUnit> { new ItemUnit(20, gold) }, null, answer => disposed = answer, error => throw error);
                Assert.IsType<InventoryService.OutDispose.InventoryTransactionSuccess>(disposed);
                InventoryService.OutRetrieve inventory = null;
                new InventoryServiceClient(transport).Retrieve(answer => inventory = answer, error => throw error);
                Assert.Equal(30, ((InventoryService.OutRetrieve.UserInventory)inventory).Value.Primary.Goods.Single(unit => unit.Item.Id == gold.Id).Amount);
                PaymentService.OutPurchase purchase = null;
                new PaymentServiceClient(transport).Purchase(new NakedPayment { Id = new PaymentID("order-1", app), Package = new PackageID(Guid.NewGuid(), app) }, null, null,
                    answer => purchase = answer, error => throw error);
                Assert.IsType<PaymentService.OutPurchase.PurchaseFailure>(purchase);

                // A call it does not serve fails on the caller's error path and is logged.
                Exception refused = null;
                new PrivateInventoryServiceClient(transport).GetRegisteredItems(new Net.Sylerex.Services.Shared.AppId(app), answer => { }, error => refused = error);
                Assert.IsType<TransportException>(refused);
                Assert.Contains(log, line => line.Contains("not served") && line.Contains("PrivateInventoryService"));
            }
            finally
            {
                server.Stop();
            }

            // The next run finds the same player (by the device) and the same save.
            server = new GameServer { Log = log.Add };
            url = server.Start(DataFolder(), state);
            try
            {
                var again = Send(HttpMethod.Post, url + "identities", device, null);
                Assert.Equal(player, (Guid)again["data"]["identity"]["id"]);
                var saved = Send(HttpMethod.Post, url + "vaults/composite/get", new JObject { ["id"] = player }, "Bearer " + again["jwt"])["data"][player.ToString()]["data"];
                Assert.Equal(8, (int)saved["level"]);
                Assert.Equal("Ann", (string)saved["$public"]["name"]);
            }
            finally
            {
                server.Stop();
                Directory.Delete(state, true);
            }
        }

        private const int InvalidVersion = 7;
    }
}
