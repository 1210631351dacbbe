using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using IRT.Marshaller.JsonDotNet;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG;
using SyleRex.TG.General;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>
    /// TGApi.Init and TGApi.Login through the SDK's own classes, against an HTTP listener on a free
    /// loopback port that answers as the game server does.
    /// </summary>
    [Collection("Unity stand-in")]
    public class TgSdkTests
    {
        private readonly ITestOutputHelper output;

        public TgSdkTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        public class Profile : IPlayerProfile
        {
            public int Level = 1;
            public int Coins = 100;

            public bool Merge(IPlayerProfile serverSave)
            {
                var server = (Profile)serverSave;
                if (server.Level <= Level) return false;
                Level = server.Level;
                Coins = server.Coins;
                return true;
            }
        }

        [Fact]
        public void InitAndLoginSignInWithTheDeviceAndReadTheSave()
        {
            Player.Reset();
            var folder = Path.Combine(Path.GetTempPath(), "tgsdk-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Player.PersistentDataPath = folder;
            // The settings the game ships (src/Resources/TGSettings.json), with every endpoint set to the server.
            var settings = ScriptableObject.CreateInstance<Settings>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(ShippedSettings()), settings);
            var appId = settings.AppId;
            Assert.NotEqual(Guid.Empty, appId);
            using (var server = new LoopbackServer(appId))
            {
                try
                {
                    settings.SandboxEndpoints.SetAll(server.BaseUrl);
                    Player.RegisterResource("TGSettings", settings);
                    new GameObject("TGHelper").AddComponent<SdkHelper>();

                    var profile = new Profile();
                    bool inited = false, loggedIn = false;
                    TGApi.Init(profile, () => inited = true);
                    Assert.True(RunUntil(() => inited), "Init did not call back");
                    Assert.True(TGApi.IsInit);

                    TGApi.Login(() => loggedIn = true);
                    Assert.True(RunUntil(() => loggedIn), "Login did not call back");
                    Assert.True(RunUntil(() => TGApi.IsLogin), "Login did not complete");

                    Assert.Equal(server.PlayerId, TGApi.UserId);
                    Assert.Equal(appId, TGApi.AppId);
                    var login = server.Requests.First(r => r.Path == "/identities");
                    var body = JObject.Parse(login.Body);
                    Assert.Equal(appId.ToString(), (string)body["applicationId"]);
                    Assert.Equal("lin:" + TGApi.DeviceId, (string)body["data"]["id"]);
                    Assert.Contains(server.Requests, r => r.Path == "/vaults/composite/get" && r.Authorization == "Bearer " + server.Token);
                    Assert.True(RunUntil(() => server.Served("/v2/UserProfileService/retrieve") && server.Served("/v2/PackageService/retrieve")), "The bookkeeper profile and packages were not read");

                    // The config bundle: downloaded while the SDK runs, applied by CheckConfigUpdates.
                    Assert.True(RunUntil(() => server.Served("/" + appId + "/cfg2/config.json")), "The config bundle was not downloaded");
                    Assert.True(server.Served("/" + appId + "/cfg2/manifest.json.zip"));
                    Assert.True(RunUntil(() => TGConfig.CheckConfigUpdates()), "The downloaded config was not applied");
                    Assert.Equal(42, TGConfig.GetInt("test.answer"));
                    Assert.Equal(2, TGConfig.ConfigVersion);

                    // The server's time, asked of the Vault service, also sets the SDK's reliable clock.
                    DateTime? serverTime = null;
                    TGTime.GetServerTime(10, time => serverTime = time, exception => throw exception);
                    Assert.True(RunUntil(() => serverTime != null), "No server time");
                    Assert.Equal(server.ServerTime, serverTime.Value, TimeSpan.FromSeconds(1));
                    Assert.Equal(server.ServerTime, TGTime.ReliableUtcNow, TimeSpan.FromSeconds(30));
                    Assert.True(TGTime.IsCheater);

                    profile.Level = 7;
                    TGApi.SaveData();
                    Assert.True(RunUntil(() => server.Vault != null), "SaveData sent no save");
                    Assert.Contains("7", server.Vault.ToString(Formatting.None));
                }
                finally
                {
                    foreach (var request in server.Requests) output.WriteLine(request.Method + " " + request.Path + request.Query + " -> " + request.Status + "  " + request.Body);
                    foreach (var line in server.Log) output.WriteLine(line);
                }
            }
        }

        private static string ShippedSettings()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "src", "Resources", "TGSettings.json"))) folder = folder.Parent;
            return Path.Combine(folder.FullName, "src", "Resources", "TGSettings.json");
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

        public class Request
        {
            public string Method, Path, Query, Body, Authorization;
            public int Status;
        }

        /// <summary>
        /// Answers the requests of the SDK as the game server does: the Fingerprint sign-in (a new
        /// player for the device), the Vault (no save yet, then the saves the SDK writes), the
        /// Vortex events and traits, the IRT services, and the data storage (no remote bundles).
        /// </summary>
        private class LoopbackServer : IDisposable
        {
            private class Profiles : UserProfileServiceServer<Guid, string>
            {
                public Profiles() : base(new JsonNetMarshaller()) { }

                public override UserProfileService.OutRetrieve Retrieve(Guid player, int? timezone, DateTime? testTime, OffsetLimit paymentsIterator) =>
                    new UserProfileService.OutRetrieve.UserProfile(new Net.Sylerex.Services.Bookkeeper.UserProfile(
                        new UserCouponsResponse(new List<TargetedCoupon>(), new List<IdentifiedCoupon>()), new UserSubsAndDeliveries(),
                        new UserInventory(new List<Bucket>(), new List<Bucket>(), new Bucket(new List<ItemUnit>(), Guid.NewGuid(), new BucketID(Guid.Empty, player, "primary"))),
                        new UserPurchases(0, paymentsIterator, new List<Payment>())));
            }

            private readonly JsonNetMarshaller marshaller = new JsonNetMarshaller();
            private readonly Profiles profiles = new Profiles();
            private readonly DateTime packagesTime = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            private readonly HttpListener listener = new HttpListener();
            private readonly Thread loop;
            private readonly Guid appId;
            public readonly Guid PlayerId = Guid.NewGuid();
            public readonly string Key = Guid.NewGuid().ToString("N");
            public readonly string Token;
            public readonly List<Request> Requests = new List<Request>();
            public readonly List<string> Log = new List<string>();
            public string BaseUrl { get; }
            public JObject Vault;
            public readonly DateTime ServerTime = DateTime.UtcNow.AddHours(-1);
            private const string Config = "{\"$version\":2,\"test\":{\"answer\":{\"Type\":\"number\",\"Value\":42}}}";
            private static readonly string Manifest = new JObject
            {
                ["RefVersion"] = 2,
                ["Timestamp"] = DateTime.UtcNow,
                ["Files"] = new JArray(new JObject { ["Location"] = "config.json", ["SHA256"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Config))).ToLowerInvariant() })
            }.ToString(Formatting.None);
            private Guid vaultVersion = Guid.Empty;

            public LoopbackServer(Guid appId)
            {
                this.appId = appId;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                BaseUrl = "http://127.0.0.1:" + port + "/";
                Token = Base64Url("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." +
                        Base64Url("{\"sub\":\"" + PlayerId + "\",\"exp\":" + DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds() + "}") + ".signature";
                listener.Prefixes.Add(BaseUrl);
                listener.Start();
                loop = new Thread(Listen) { IsBackground = true };
                loop.Start();
            }

            private static string Base64Url(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

            private void Listen()
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    var request = new Request
                    {
                        Method = context.Request.HttpMethod,
                        Path = context.Request.Url.AbsolutePath,
                        Query = context.Request.Url.Query,
                        Authorization = context.Request.Headers["Authorization"]
                    };
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) request.Body = reader.ReadToEnd();
                    int status;
                    byte[] bytes;
                    lock (Requests)
                    {
                        try
                        {
                            (status, bytes) = Answer(request);
                        }
                        catch (Exception e)
                        {
                            (status, bytes) = (500, Encoding.UTF8.GetBytes(Failure(4, e.GetType().Name, e.Message)));
                        }
                        request.Status = status;
                        Requests.Add(request);
                    }
                    try
                    {
                        context.Response.StatusCode = status;
                        context.Response.ContentType = "application/json";
                        context.Response.ContentLength64 = bytes.Length;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        // The listener was closed while answering.
                    }
                }
            }

            private static string Ok(JToken data, string jwt = null)
            {
                var json = new JObject { ["data"] = data, ["meta"] = new JObject { ["serverTime"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") } };
                if (jwt != null) json["jwt"] = jwt;
                return json.ToString(Formatting.None);
            }

            private static string Failure(int code, string failureClass, string message) =>
                new JObject { ["code"] = code, ["failures"] = new JArray(new JObject { ["Class"] = failureClass, ["Message"] = message }) }.ToString(Formatting.None);

            private JObject Identity(JToken secondaryId) => new JObject
            {
                ["id"] = PlayerId,
                ["createdAt"] = DateTime.UtcNow,
                ["createdByApp"] = appId,
                ["apps"] = new JArray(new JObject { ["appId"] = appId, ["firstLoginAt"] = DateTime.UtcNow, ["lastLoginAt"] = DateTime.UtcNow }),
                ["data"] = new JObject { ["secondaryIds"] = new JArray(secondaryId) }
            };

            private (int, byte[]) Answer(Request request)
            {
                var path = request.Path.Trim('/');
                if (path.StartsWith(appId + "/", StringComparison.Ordinal))
                {
                    // The data storage holds the config bundle (its manifest, zipped, and the config); no flows, experiments or events.
                    var file = path.Substring(appId.ToString().Length + 1);
                    return file == "cfg2/manifest.json.zip" ? (200, Zip("manifest.json", Manifest))
                        : file == "cfg2/config.json" ? (200, Encoding.UTF8.GetBytes(Config))
                        : (404, Encoding.UTF8.GetBytes(Failure(5, "NotFound", "no file " + path)));
                }
                var (status, text) = Service(request, path);
                return (status, Encoding.UTF8.GetBytes(text));
            }

            private static byte[] Zip(string name, string text)
            {
                using (var stream = new MemoryStream())
                {
                    using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    using (var entry = new StreamWriter(archive.CreateEntry(name).Open()))
                    {
                        entry.Write(text);
                    }
                    return stream.ToArray();
                }
            }

            private (int, string) Service(Request request, string path)
            {
                var body = string.IsNullOrEmpty(request.Body) ? null : JToken.Parse(request.Body);
                if (request.Method == "POST" && path == "identities")
                {
                    var identity = new JObject { ["identity"] = Identity(body["data"]), ["keys"] = new JObject { [PlayerId.ToString()] = Key } };
                    return (200, Ok(identity, Token));
                }
                if (request.Method == "GET" && path == "info")
                {
                    return (200, Ok(new JObject { ["health"] = new JArray(), ["version"] = new JObject { ["version"] = "1" }, ["timestamp"] = ServerTime }));
                }
                if (request.Authorization != "Bearer " + Token)
                {
                    return (401, Failure(2, "InvalidToken", "The access token is missing."));
                }
                if (request.Method == "POST" && (path == "vaults/composite/get" || path == "vaults/public/get"))
                {
                    var vaults = new JObject();
                    if (Vault != null) vaults[PlayerId.ToString()] = new JObject { ["data"] = Vault, ["version"] = vaultVersion };
                    return (200, Ok(vaults));
                }
                if (request.Method == "POST" && path == "vaults/" + PlayerId + "/composite")
                {
                    Vault = (JObject)body;
                    vaultVersion = Guid.NewGuid();
                    return (200, Ok(new JObject { ["newVersion"] = vaultVersion }));
                }
                if (request.Method == "POST" && (path == "events" || path == "traits"))
                {
                    return (200, Ok(new JObject { ["id"] = Guid.NewGuid() }));
                }
 if (path == "v2/UserProfileService/retrieve")
                {
                    return (200, profiles.Dispatch(PlayerId, "retrieve", request.Body));
                }
                if (path == "v2/PackageService/retrieve")
                {
                    return (200, marshaller.Marshal<PackageService.OutRetrieve>(new PackageService.OutRetrieve.AppPackages(new AppPackages(packagesTime, new List<MultiStorePackage>()))));
                }
                if (path == "v2/PackageService/check")
                {
                    return (200, marshaller.Marshal<PackageService.OutCheck>(new PackageService.OutCheck.AppPackagesCheck(new AppPackagesCheck(packagesTime))));
                }
                Log.Add("not served: " + request.Method + " " + request.Path);
                return (404, Failure(6, "NotServed", "not served: " + request.Path));
            }

            public bool Served(string path)
            {
                lock (Requests) return Requests.Any(r => r.Path == path && r.Status == 200);
            }

            public void Dispose()
            {
                listener.Close();
                loop.Join();
            }
        }
    }
}
