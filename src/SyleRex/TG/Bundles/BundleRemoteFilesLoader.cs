/*
 * Fetches a remote list of bundle descriptions and downloads the entries the caller selects.
 * DownloadRemote starts a run unless remote loading is switched off or a run is already active.
 * DownloadRemoteInternal downloads and parses the list with up to three attempts, prunes stale
 * folders in the preparing area and passes the list through getItemsToLoad. DownloadListOfItems
 * then starts one BundleLoader per chosen item and clears downloadIsProcessing once every loader
 * has reported. The callback receives the id of each item that was actually updated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Core;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{
    public class BundleRemoteFilesLoader<T> where T : IBundleEntityDescription
    {
        private readonly FileStorageController fileStorageController;

        private readonly bool dontLoadRemoteBundles;
        private readonly string appIdString;
        /// <summary>
        /// True from the first attempt until the run ends; it guards DownloadRemote against
        /// overlapping runs, so a call made during a run is dropped, not queued.
        /// </summary>
        private bool downloadIsProcessing;

        /// <summary>
        /// Counts list attempts in the current run; only DownloadRemote resets it, so all retries
        /// share one limit.
        /// </summary>
        private int configLoadAttempt;

        private readonly Func<List<T>, List<T>> getItemsToLoad;

        private readonly string preparingFolder;
        private readonly string rootPath;
        private readonly string listPath;

        public BundleRemoteFilesLoader(string rootPath, string preparingFolder, bool dontLoadRemoteBundles,
            FileStorageController fileStorageController,
            string appIdString, Func<List<T>, List<T>> getItemsToLoad)
        {
            this.rootPath = rootPath;
            this.preparingFolder = preparingFolder;

            this.dontLoadRemoteBundles = dontLoadRemoteBundles;
            this.fileStorageController = fileStorageController;
            this.appIdString = appIdString;
            this.getItemsToLoad = getItemsToLoad;
            // Example: rootPath "events" gives the list location "events/events.json".
            listPath = rootPath + "/" + rootPath + ".json";
        }

        public void DownloadRemote(Action<long> onSuccess)
        {
            if (dontLoadRemoteBundles)
            {
                return;
            }

            if (downloadIsProcessing)
            {
                return;
            }

            configLoadAttempt = 0;
            DownloadRemoteInternal(onSuccess);
        }

        private void DownloadRemoteInternal(Action<long> onLoadingComplete)
        {
            downloadIsProcessing = true;
            configLoadAttempt++;

            // Attempts 1 to 3 proceed; the fourth call, after three failed downloads or parses,
            // ends the run and clears the flag so a later DownloadRemote can start again.
            if (configLoadAttempt > 3)
            {
                ConfigDebug.LogWarning(
                    "BundleItemsDownloader:: Config file of \"{0}\" not loaded 3 time in a row. Loading stopped.",
                    rootPath);
                downloadIsProcessing = false;
                return;
            }

            var remoteRootSource = listPath;
            fileStorageController.FileDownloader
                .DownloadString(remoteRootSource, null,
                    (result) =>
                    {
                        List<T> x;
                        try
                        {
                            x = JsonDotNetSerializer.Instance.Deserialize<List<T>>(result);
                        }
                        catch (Exception e)
                        {
                            ConfigDebug.LogWarning(
                                "BundleItemsDownloader:: Parsing of items list of \"{0}\" failed with error \"{1}\".",
                                rootPath, e.Message);
                            // A list that cannot be parsed is retried like a failed download and
                            // uses up one of the three attempts.
                            DownloadRemoteInternal(onLoadingComplete);
                            return;
                        }

                        // cleanup previously tried to load bundles which is not relevant now
                        if (Directory.Exists(preparingFolder))
                        {
                            var localFolders = Directory.GetDirectories(preparingFolder);
                            foreach (var localFolder in localFolders)
                            {
                                int id;
                                // Only folders named by an integer id are considered: a folder
                                // "12" whose id is missing from the new list is deleted, while
                                // non-numeric folders stay.
                                if (int.TryParse(Path.GetFileName(localFolder), out id))
                                {
                                    if (!x.Exists(d => d.Id == id))
                                    {
                                        FileUtils.DirectoryDelete(localFolder);
                                    }
                                }
                            }
                        }

                        var itemsToLoad = getItemsToLoad(x);
                        // With nothing to load the run ends here; otherwise the flag stays set
                        // until every item loader reports.
                        if (itemsToLoad.Count > 0)
                        {
                            DownloadListOfItems(itemsToLoad, onLoadingComplete);
                        }
                        else
                        {
                            ConfigDebug.Log("BundleItemsDownloader:: There are no new \"{0}\".", rootPath);
                            downloadIsProcessing = false;
                        }
                    },
                    (onFail) =>
                    {
                        // retry on fail reading root text
                        DownloadRemoteInternal(onLoadingComplete);
                    });
        }

        private void DownloadListOfItems(List<T> itemsToLoad, Action<long> onLoadingComplete)
        {
            var itemsCount = itemsToLoad.Count;

            // Counts down from the number of items; the run ends once OnAny has fired for each
            // loader, whatever the outcome.
            Action onItemLoaded = () =>
            {
                if (--itemsCount == 0)
                {
                    downloadIsProcessing = false;
                }
            };

            for (var i = 0; i < itemsToLoad.Count; i++)
            {
                var item = itemsToLoad[i];

                // Remote and local roots are the same relative path, e.g. "events/17" for item 17
                // under rootPath "events".
                var remoteBundleUriRoot = rootPath + "/" + item.Id;
                var localBundleUriRoot = remoteBundleUriRoot;
                var bundleLoader = new BundleLoader(remoteBundleUriRoot, localBundleUriRoot, fileStorageController, appIdString, 3);

                bundleLoader.OnSuccess += (update) =>
                {
                    // update false means the loader skipped the item, so onLoadingComplete is not
                    // called for it.
                    if (update)
                    {
                        ConfigDebug.Log(
                            "BundleItemsDownloader:: \"{0}\" item with id \"{1}\" has been downloaded.", rootPath,
                            item.Id.ToString());
                        if (onLoadingComplete != null)
                            onLoadingComplete(item.Id);
                    }
                    else
                    {
                        ConfigDebug.Log(
                            "BundleItemsDownloader:: Downloading \"{0}\" item with id \"{1}\" has been skipped.", rootPath,
                            item.Id.ToString());
                    }
                };

                // Each loader decrements the shared counter through OnAny.
                bundleLoader.OnAny += onItemLoaded;

                bundleLoader.Start();
            }
        }
    }
}
