using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("Unity stand-in")]
    public class UnityStandInTests
    {
        [Fact]
        public void GameBehavioursRunAwakeStartUpdateAndCoroutinesThroughTheDriver()
        {
            Player.Reset();
            UnityEngine.Random.InitState(1);

            // Awake: a mask for this environment destroys its object at the end of the frame.
            var masked = new GameObject("masked");
            masked.SetActive(false);
            var mask = masked.AddComponent<MaskGameObject>();
            mask.Mask = MaskGameObject.MaskType.Production;
            mask.Action = MaskGameObject.EAction.DestroyObject;
            masked.SetActive(true);
            Assert.True(masked);
            Player.RunFrames(1);
            Assert.True(masked == null);

            // Start reads the light, Update counts down and starts the flash coroutine, which shows the
            // flash for a few frames and restores the light.
            var light = new GameObject("light").AddComponent<Light>();
            light.intensity = 0.7f;
            var flash = new GameObject("flash");
            flash.SetActive(false);
            var storm = new GameObject("storm");
            storm.SetActive(false);
            var stormMode = storm.AddComponent<StormMode>();
            stormMode.MyLight = light;
            stormMode.flashObjects = new[] { flash };
            storm.SetActive(true);
            Assert.True(Player.RunUntil(() => flash.activeSelf, 60));
            Assert.True(Player.RunUntil(() => !flash.activeSelf, 10));
            Assert.Equal(0.7f, light.intensity);

            // WaitForSeconds: the coroutine (started by name) logs its last line after 1 s + 3 s.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                var waits = new GameObject("waits").AddComponent<FlowQueueCoroutine3_Tests>();
                waits.StartCoroutine("CoroutineWithWaits");
                float started = Time.time;
                Assert.True(Player.RunUntil(() => output.ToString().Contains("Finished 2."), 300));
                Assert.InRange(Time.time - started, 4f, 4.1f);
                Assert.Contains("CoroutineWithWaits 4. Waited 1 second", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
