/*
 * On every application update, compares reliable UTC time with the time of the last round. Once
 * strictly more than the interval has passed, it calls DownloadRemoteBundles on each loader in
 * order and starts the interval again from that moment. The first round comes one interval after
 * construction, because lastDownloadAt starts at construction time.
 */
using System;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{
	public class PeriodicBundlesLoader
	{
		private readonly IBundlesLoader[] bundleLoaders;
		private readonly TimeSpan downloadsInterval;
		private DateTime lastDownloadAt;

		public PeriodicBundlesLoader(TimeSpan intervalBetweenDownloads, params IBundlesLoader[] bundleLoaders)
		{
			this.bundleLoaders = bundleLoaders;
			this.lastDownloadAt = IndependentClock.ReliableUtcTime;
			this.downloadsInterval = intervalBetweenDownloads;

			MonoBehaviourCallbacks.ApplicationUpdate += OnApplicationUpdate;
		}

		private void OnApplicationUpdate(float deltaTime)
		{
			var now = IndependentClock.ReliableUtcTime;
			TimeSpan elapsedTime = now - lastDownloadAt;
			if (elapsedTime > downloadsInterval)
			{
				TGDebug.Bundles.Log("PeriodicBundlesLoader:: Start downloading new bundles.");

				for (int i = 0; i < bundleLoaders.Length; ++i)
				{
					bundleLoaders[i].DownloadRemoteBundles();
				}

				lastDownloadAt = now;
			}
		}
	}
}
