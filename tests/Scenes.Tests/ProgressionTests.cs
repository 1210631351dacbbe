using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The progression classes that compile so far, each through the game's own code.
    /// </summary>
    [Collection("Unity stand-in")]
    public class ProgressionTests : IDisposable
    {
        public ProgressionTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            Player.Reset();
        }

        /// <summary>
        /// Collections and level-up: a card is instantiated into the scroll list, found by name, and the list
        /// scrolls so that the card sits in the middle of the view.
        /// </summary>
        [Fact]
        public void ListScrollsToCentreTheFoundCard()
        {
            var scroll = new GameObject("UpgradesList", typeof(RectTransform)).AddComponent<ScrollRect>();
            var view = (RectTransform)scroll.transform;
            view.sizeDelta = new Vector2(100f, 200f);
            var content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
            content.SetParent(view, false);
            content.sizeDelta = new Vector2(100f, 1000f);
            scroll.content = content;

            var prefab = new GameObject("Card", typeof(RectTransform));
            var progress = new GameObject("Progress", typeof(RectTransform));
            progress.transform.SetParent(prefab.transform, false);
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 50f);
            GameObject card = content.InstantiateChild(prefab, true, true);
            Assert.True(prefab.activeSelf);
            card.transform.localPosition = new Vector3(0f, 200f, 0f);
            Assert.NotNull(card.transform.FindDeep("Progress"));

            scroll.ScrollToCenter((RectTransform)card.transform);
            Vector3 inView = view.InverseTransformPoint(card.transform.position);
            Assert.Equal(0f, inView.y, 2);

            scroll.ScrollToTop();
            Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
        }
    }
}
