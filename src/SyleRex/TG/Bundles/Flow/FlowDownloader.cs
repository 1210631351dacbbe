/*
 * Downloads flow bundles into the preparing folder and remembers, in its own persisted state,
 * which flow ids finished downloading. The remote loader hands the server's descriptions first to
 * HandleDownloadedDescriptions and then to the controller's selection callback. Each finished id
 * is recorded and saved, and CheckDownloadedFlows later moves those folders into current.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Flow
{
    public class FlowDownloader : ControllerWithSaveCoroutine<FlowDownloaderState>
    {
        private readonly BundleRemoteFilesLoader<FlowDescription> downloader;

        public FlowDownloader(FileStorageController fileStorage, Func<List<FlowDescription>, List<FlowDescription>> getItemsToLoad)
            : base(TGFilesPaths.User.FlowPreparingList, true)
        {
            downloader = new BundleRemoteFilesLoader<FlowDescription>(
                "flows",
                TGFilesPaths.Bundles.Preparing.FlowsFolder,
                settings.Bundles.DontLoadRemoteBundles,
                fileStorage,
                settings.AppIdString,
                descriptions =>
                {
                    HandleDownloadedDescriptions(descriptions);
                    return getItemsToLoad(descriptions);
                }
            );

            Load(new FlowDownloaderState());
        }

        private void HandleDownloadedDescriptions(List<FlowDescription> descriptions)
        {
            // Drops recorded ids the server no longer lists; iterating backwards keeps the indexes
            // valid after RemoveAt.
            for (int i = State.DownloadedFlowIds.Count - 1; i >= 0; i--)
            {
                var flowId = State.DownloadedFlowIds[i];
                if (!descriptions.Exists(d => d.Id == flowId))
                {
                    State.DownloadedFlowIds.RemoveAt(i);
                    Save();
                }
            }
        }

        //only one active flows folder version is available
        //current behaviour is to move "Current" to "Old"
        //and after successfull file loadings "Preparing" to "Current"
        public List<long> CheckDownloadedFlows()
        {
            var ids = new List<long>();
            if (State.DownloadedFlowIds.Count > 0)
            {
                for (int i = 0; i < State.DownloadedFlowIds.Count; i++)
                {
                    var flowId = State.DownloadedFlowIds[i];
                    var currentPath = StringUtils.CombinePath(TGFilesPaths.Bundles.Current.FlowsFolder, flowId.ToString());
                    var preparingPath = StringUtils.CombinePath(TGFilesPaths.Bundles.Preparing.FlowsFolder, flowId.ToString());
                    var oldPath = StringUtils.CombinePath(TGFilesPaths.Bundles.Old.FlowsFolder, flowId.ToString());

                    // For each id, old is deleted, current becomes old and preparing becomes
                    // current, so the previous copy stays available in old.
                    FileUtils.DirectoryDelete(oldPath);
                    FileUtils.DirectoryMove(currentPath, oldPath);
                    FileUtils.DirectoryMove(preparingPath, currentPath);
                    ids.Add(flowId);
                }
                // The list is cleared only after every folder was moved, and saved so the same ids
                // are not promoted twice.
                State.DownloadedFlowIds.Clear();
                Save();
            }
            return ids;
        }

        public void StartDownload()
        {
            downloader.DownloadRemote(id =>
            {
                // Saved per id, so a download finished before a restart is still promoted by the
                // next CheckDownloadedFlows.
                State.DownloadedFlowIds.Add(id);
                Save();
            });
        }
    }
}
