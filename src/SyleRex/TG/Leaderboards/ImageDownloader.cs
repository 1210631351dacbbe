using System;
using System.Collections;
using System.Collections.Generic;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Mediator.Native;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Leaderboards
{
    /// <summary>
    /// Fetches pictures by URL as sprites, each URL once: later asks get the same sprite. The
    /// callback runs only for a picture that downloaded and decoded.
    /// </summary>
    public class ImageDownloader
    {
        private const int Timeout = 30000;

        private readonly Dictionary<string, Sprite> loaded = new Dictionary<string, Sprite>();

        public void LoadImage(string url, Action<Sprite> callback)
        {
            if (loaded.TryGetValue(url, out var sprite))
            {
                callback(sprite);
                return;
            }
            GlobalCoroutiner.StartGlobalCoroutine(Download(url, callback));
        }

        private IEnumerator Download(string url, Action<Sprite> callback)
        {
            var loader = new SyncDownloader(new Uri(url), Timeout, null, NativeController.Platform.GetAvailableSpace(), null);
            yield return loader;
            if (loader.IsError) yield break;
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(loader.Bytes)) yield break;
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            loaded[url] = sprite;
            callback(sprite);
        }
    }
}
