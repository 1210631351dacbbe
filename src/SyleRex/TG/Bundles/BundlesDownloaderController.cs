/*
 * Keeps a saved list of bundle ids that BundleRemoteFilesLoader has downloaded into the preparing
 * folder. StartDownload starts a remote download, and each successful id is added to the list and
 * saved. When the loader receives the remote descriptions, the callback first drops saved ids that
 * are no longer described, then asks getItemsToLoad what to fetch and drops ids about to be
 * fetched again, returning that list to the loader. GetAndClearPreparingIds hands the ids over
 * once and empties the saved list.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Bundles
{
    public class BundlesDownloaderState : BaseControllerState
    {
        /// <summary>
        /// Ids downloaded but not yet collected; StartDownload checks Contains before adding, so
        /// the list holds no duplicates.
        /// </summary>
        public List<long> DownloadedIds = new List<long>();
    }

    public class BundlesDownloaderController<T> : ControllerWithSaveCoroutine<BundlesDownloaderState>
	    where T : IBundleEntityDescription
    {
        private readonly BundleRemoteFilesLoader<T> downloader;

        public BundlesDownloaderController(string preparingFolder, string savePath, string urlPath,
                                   FileStorageController fileStorage,
                                   Func<List<T>, List<T>> getItemsToLoad) : base(savePath, true, false)
        {
            // settings comes from the base controller and supplies the remote-loading flag and the
            // app id string.
            downloader = new BundleRemoteFilesLoader<T>(urlPath,
                                                        preparingFolder,
                                                        settings.Bundles.LoadRemoteBundles,
                                                        fileStorage,
                                                        settings.AppIdString,
                                                        descriptions =>
                                                        {
                                                            HandleDownloadedDescriptions(descriptions);
                                                            var toLoad = getItemsToLoad(descriptions);
                                                            HandleListToDownload(toLoad);
                                                            return toLoad;
                                                        }
                                                       );
            // Restores the saved state, passing a new empty state; this happens after the
            // downloader is built.
            Load(new BundlesDownloaderState(), true, true);
        }

        /// <summary>
        /// Drops ids that are about to be downloaded again. For example, with [5, 7] saved and 7 in
        /// the list, 5 stays. The loop runs backwards so RemoveAt does not skip entries, and each
        /// removal is saved at once.
        /// </summary>
        private void HandleListToDownload(List<T> descriptions)
        {
            for (int i = State.DownloadedIds.Count - 1; i >= 0; i--)
            {
                var id = State.DownloadedIds[i];
                if (descriptions.Exists(d => d.Id == id))
                {
                    State.DownloadedIds.RemoveAt(i);
                    Save();
                }
            }
        }

        /// <summary>
        /// Keeps only ids still present remotely. For example, with [5, 7] saved and only 5
        /// described, the list becomes [5].
        /// </summary>
        private void HandleDownloadedDescriptions(List<T> descriptions)
        {
            for (int i = State.DownloadedIds.Count - 1; i >= 0; i--)
            {
                var id = State.DownloadedIds[i];
                if (!descriptions.Exists(d => d.Id == id))
                {
                    State.DownloadedIds.RemoveAt(i);
                    Save();
                }
            }
        }

        public List<long> GetAndClearPreparingIds()
        {
            // The copy is taken before Clear, so the caller still gets the ids; an empty list
            // comes back when none were recorded.
            var list = new List<long>(State.DownloadedIds);

            // Saves only when the list actually changed.
            if (State.DownloadedIds.Count > 0)
            {
                State.DownloadedIds.Clear();
                Save();
            }

            return list;
        }

        public void StartDownload(Action<long> onSuccess)
        {
            downloader.DownloadRemote(id =>
                                      {
                                          if (!State.DownloadedIds.Contains(id))
                                          {
                                              State.DownloadedIds.Add(id);
                                              Save();
                                          }

                                          // onSuccess may be null; the id is saved either way.
                                          onSuccess?.Invoke(id);
                                      });
        }
    }
}
