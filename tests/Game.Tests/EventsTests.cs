using System;
using SharedCore;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The live events and progression classes that run so far, each through the game's own code
    /// in the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class EventsTests : IDisposable
    {
        public EventsTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            Player.Reset();
        }

        /// <summary>
        /// Map: a region's level markers become its spline path, and the avatar walks it from
        /// level 1 to level 2.
        /// </summary>
        [Fact]
        public void AvatarWalksTheRegionPathToTheNextLevel()
        {
            var region = new GameObject("Region1");
            region.AddComponent<SplineTools>();
            var markers = region.AddComponent<RegionMarkerList>();
            var positions = new[] { new Vector3(0f, 0f, 0f), new Vector3(3f, 1f, 0f), new Vector3(6f, 0f, 0f) };
            for (int i = 0; i < positions.Length; i++)
            {
                var level = new GameObject("Level" + (i + 1));
                level.AddComponent<MapLevelButton>();
                level.transform.SetParent(region.transform, false);
                level.transform.localPosition = positions[i];
            }
            markers.AutoInitMarkers();
            Assert.Equal(7, markers.WaySpline.ControlPointCount);

            var avatar = new GameObject("Avatar").AddComponent<AvatarSplineWalker>();
            bool done = false;
            avatar.StartCoroutine(Walk(avatar, markers.WaySpline, () => done = true));
            Player.RunFrames(15);
            Assert.False(done);
            Assert.InRange(avatar.transform.position.x, 0.1f, 2.9f);
            Assert.True(Player.RunUntil(() => done, 120));
            Assert.Equal(3f, avatar.transform.position.x, 3);
            Assert.Equal(1f, avatar.transform.position.y, 3);
        }

        private static System.Collections.IEnumerator Walk(AvatarSplineWalker avatar, BezierSpline spline, Action done)
        {
            yield return avatar.Walk(spline, 1, 2, Vector3.zero, Vector3.zero, 1f);
            done();
        }

        /// <summary>
        /// Tales: the cutscene plays the selected sequence on each advance and exits after the
        /// last one.
        /// </summary>
        [Fact]
        public void CutsceneAdvancesThroughItsSequencesAndExitsAfterTheLast()
        {
            var cutscene = new GameObject("Chapter1");
            var animator = new GameObject("Chapter1Animator").AddComponent<Animator>();
            animator.transform.SetParent(cutscene.transform, false);
            var controller = cutscene.AddComponent<CutsceneController>();
            controller.SequenceSelectorMax = 2;
            controller.InitializeSequenceSelector(1);
            Assert.Equal(1, animator.GetInteger("SequenceSelector"));

            bool exited = false;
            Action onExit = () => exited = true;
            Messenger.AddListener(CutsceneController.ForceSequenceExit, onExit);
            try
            {
                controller.SequenceSelector++;
                controller.TriggerAdvanceSequence();
                Assert.Equal(2, animator.GetInteger("SequenceSelector"));
                Assert.True(animator.GetBool("AdvanceSequence"));
                Assert.False(exited);

                controller.SequenceSelector++;
                controller.TriggerAdvanceSequence();
                Assert.True(exited);
                Assert.True(animator.GetBool(CutsceneController.ForceSequenceExit));
            }
            finally
            {
                Messenger.RemoveListener(CutsceneController.ForceSequenceExit, onExit);
            }
        }
    }
}
