using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SyleRex.TG;
using SyleRex.TG.General;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using GameServer = GameServerStandIn.GameServer;

// The Unity stand-in is one world per process: the tests that run frames must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The game server stand-in (stubs/GameServer) on a free loopback port and the TG SDK after
    /// TGApi.Init and TGApi.Login, with the shipped settings pointed at it. The SDK keeps one
    /// controller per process, as in the game, so the tests that need it share this one session.
    /// </summary>
    public sealed class SdkSession
    {
        private static SdkSession shared;

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-server-test-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Log = new List<string>();
        public readonly GameServer Server;
        public readonly Settings Settings;
        public readonly Profile PlayerProfile = new Profile();

        public class Profile : IPlayerProfile
        {
            public int Level = 1;

            public bool Merge(IPlayerProfile serverSave) => false;
        }

        /// <summary>
        /// The session, with its helper object and settings back in the scene after another
        /// test reset the Unity stand-in.
        /// </summary>
        public static SdkSession Shared
        {
            get
            {
                if (shared == null)
                {
                    shared = new SdkSession();
                }
                shared.Attach();
                return shared;
            }
        }

        private SdkSession()
        {
            Player.Reset();
            Settings = ScriptableObject.CreateInstance<Settings>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Find("src"), "Resources", "TGSettings.json")), Settings);

            var data = Path.Combine(Folder, "data");
            foreach (var file in Directory.GetFiles(Find("data"), "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(data, Path.GetRelativePath(Find("data"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            Server = new GameServer { Log = line => { lock (Log) Log.Add(line); } };
            Settings.SandboxEndpoints.SetAll(Server.Start(data, Path.Combine(Folder, "server")));
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Server.Stop();
            Attach();
            bool inited = false, loggedIn = false;
            TGApi.Init(PlayerProfile, () => inited = true);
            Assert.True(RunUntil(() => inited), "Init did not call back");
            TGApi.Login(() => loggedIn = true);
            Assert.True(RunUntil(() => loggedIn && TGApi.IsLogin), "Login did not complete");
        }

        private void Attach()
        {
            Player.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Folder, "device")).FullName;
            Player.RegisterResource("TGSettings", Settings);
            if (!SdkHelper.IsExist)
            {
                new GameObject("TGHelper").AddComponent<SdkHelper>();
            }
        }

        public static string Find(string name)
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, name, name == "data" ? "levels" : "Resources")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, name);
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most some seconds of real time (the
        /// server answers on its own thread).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, int seconds = 20)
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

        /// <summary>
        /// No request of the SDK is in flight, as the project's UI tests wait before they go
        /// offline: a request cut off by Player.Reset (which destroys the SDK's helper object and
        /// the request's coroutine) never answers.
        /// </summary>
        public static bool Idle()
        {
            var http = typeof(SyleRex.TG.Core.Stateless.StatelessTgClient).GetField("http", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            return ((SyleRex.TG.Core.Net.Http)http).RequestCounter == 0;
        }

        /// <summary>Before a test resets the stand-in: lets the SDK's requests in flight answer.</summary>
        public static void Settle()
        {
            if (shared != null) RunUntil(Idle, 10);
        }
    }
}
