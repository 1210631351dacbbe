/*
 * Fetches files from a storage endpoint built from the storage URI, the app id and an optional
 * space, running at most maxNumberOfSimultaneousDownloads at once. DownloadBytes and
 * AsyncDownloadBytes either start a DownloadData coroutine or queue themselves; the string
 * variants decode the result as UTF-8. DownloadData picks a SyncDownloader, or a
 * ResumableStreamDownloader when a target location is given, and yields on it. It then reports the
 * outcome, frees its slot and starts the next queued request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Native;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Bundles.Downloader
{
    public class FileDownloader
    {
        /// <summary>
        /// Static, so it is raised for I/O failures in any instance's downloads, just before that
        /// download's onFail.
        /// </summary>
        public static event Action<Exception> WriteOnDiskFailed;
        
        /// <summary>
        /// While true, every download fails at once with OfflineModeException and no request is
        /// made.
        /// </summary>
        private static bool offlineMode;
        private readonly string endpoint;
        private readonly int requestTimeoutMs;
        private readonly int maxNumberOfSimultaneousDownloads;
        private readonly string userAgentHeader;
        /// <summary>
        /// Downloads started and not yet finished; compared against the limit on each request.
        /// </summary>
        private int currentNumberOfDownloads;
        /// <summary>
        /// Requests that found the limit reached. Each entry re-calls the public method, which
        /// checks the limit again.
        /// </summary>
        private readonly Queue<Action> waitingDownloadsQueue = new Queue<Action>();


        public FileDownloader(Uri storage, Guid space, string appId, int requestTimeoutSec, int maxNumberOfSimultaneousDownloads, string gameVersion, string sdkVersion)
        {
            // User-Agent sent with every request: App- followed by the game version, then SDK- and
            // the SDK version.
            userAgentHeader = StringUtils.Format("App-{0} SDK-{1}", gameVersion, sdkVersion);
            this.maxNumberOfSimultaneousDownloads = maxNumberOfSimultaneousDownloads;
            // For example, 30 seconds becomes 30000 ms, used as both the request and the
            // read/write timeout.
            requestTimeoutMs = requestTimeoutSec * 1000;
            endpoint = GetEndpoint(storage, space, appId);
        }


        private bool IsInited(Action<Exception> onFail)
        {
            if (!string.IsNullOrEmpty(endpoint))
            {
                return true;
            }

            TransportDebug.LogError("FileDownloader:: Downloader is not inited. Endpoint value is null or empty");
            onFail?.Invoke(new DownloaderNotInitedException());
            return false;
        }


        /// <summary>
        /// A trailing slash on the storage URI is trimmed so exactly one separator follows it. The
        /// result always ends in a slash: storage/appId/spaces/space/ when space is non-empty,
        /// otherwise storage/appId/. The Guid prints in its default hyphenated form.
        /// </summary>
        public static string GetEndpoint(Uri storageAddress, Guid space, string appId)
        {
            string storageUrl = storageAddress.AbsoluteUri.TrimEnd('/');
            return space != Guid.Empty
                ? StringUtils.Format("{0}/{1}/spaces/{2}/", storageUrl, appId, space.ToString())
                : StringUtils.Format("{0}/{1}/", storageUrl, appId);
        }


        /// <summary>
        /// Decodes the downloaded bytes as UTF-8 before calling onSuccess; failures pass through
        /// unchanged.
        /// </summary>
        public void DownloadString(string relativePath, string sha256, Action<string> onSuccess, Action<Exception> onFail)
        {
            if (!IsInited(onFail))
            {
                return;
            }

            DownloadBytes(relativePath, sha256,
                result => { onSuccess?.Invoke(Encoding.UTF8.GetString(result)); },
                onFail);
        }


        /// <summary>
        /// Like DownloadString, but writes through a resumable stream to location and reports
        /// progress.
        /// </summary>
        public void AsyncDownloadString(string relativePath, string location, string sha256,
            ProgressCallback downloadingProcess, Action<string> onSuccess, Action<Exception> onFail)
        {
            if (!IsInited(onFail))
            {
                return;
            }

            AsyncDownloadBytes(relativePath, location, sha256, downloadingProcess,
                result => { onSuccess?.Invoke(Encoding.UTF8.GetString(result)); },
                onFail);
        }


        public void DownloadBytes(string relativePath, string sha256, Action<byte[]> onSuccess, Action<Exception> onFail)
        {
            if (!IsInited(onFail))
            {
                return;
            }

            // With a limit of 1, take a finishing download whose callback asks for another file.
            // The count is still 1 at that point, so the request is queued. The finishing
            // coroutine then drops the count to 0 and runs the request straight away.
            if (currentNumberOfDownloads >= maxNumberOfSimultaneousDownloads)
            {
                waitingDownloadsQueue.Enqueue(() => { DownloadBytes(relativePath, sha256, onSuccess, onFail); });
                return;
            }

            currentNumberOfDownloads++;
            // The slot is taken before the coroutine starts, so several calls in one frame all
            // count.
            GlobalCoroutiner.StartGlobalCoroutine(DownloadData(relativePath, sha256, onSuccess, onFail));
        }


        public void AsyncDownloadBytes(string relativePath, string location, string sha256,
            ProgressCallback downloadingProcess, Action<byte[]> onSuccess, Action<Exception> onFail)
        {
            if (!IsInited(onFail))
            {
                return;
            }

            if (currentNumberOfDownloads >= maxNumberOfSimultaneousDownloads)
            {
                waitingDownloadsQueue.Enqueue(() =>
                {
                    AsyncDownloadBytes(relativePath, location, sha256, downloadingProcess, onSuccess, onFail);
                });
                return;
            }

            currentNumberOfDownloads++;
            GlobalCoroutiner.StartGlobalCoroutine(DownloadData(relativePath, sha256, location, downloadingProcess, onSuccess, onFail));
        }


        private IEnumerator DownloadData(string url, string sha256Key, Action<byte[]> onSuccess, Action<Exception> onFail)
        {
            // Runs the full overload as a nested coroutine with no location or progress callback,
            // so it takes the SyncDownloader path.
            yield return DownloadData(url, sha256Key, null, null, onSuccess, onFail);
        }


        private IEnumerator DownloadData(string relativePath, string sha256, string location,
            ProgressCallback downloadingProcess, Action<byte[]> onSuccess, Action<Exception> onFail)
        {
            // Plain concatenation onto an endpoint that ends in a slash, so relativePath must not
            // begin with one.
            string url = endpoint + relativePath;

            if (offlineMode)
            {
                // The slot is still released at the end of the method, and the queue advances.
                onFail?.Invoke(new OfflineModeException(url));
            }
            else
            {
                TransportDebug.Log("FileDownloader:: Start downloading from \"{0}\".", url);

                // Free space is read fresh for each download and handed to the downloader.
                float availableSpace = NativeController.Platform.GetAvailableSpace();

                Uri uri;
                try
                {
                    uri = new Uri(url);
                }
                catch (Exception ex)
                {
                    onFail?.Invoke(ex);
                    // This path exits early with yield break, so it releases its slot and starts a
                    // queued request itself.
                    currentNumberOfDownloads--;
                    if (currentNumberOfDownloads < maxNumberOfSimultaneousDownloads && waitingDownloadsQueue.Count > 0)
                    {
                        Action action = waitingDownloadsQueue.Dequeue();
                        action();
                    }
                    yield break;
                }

                BaseDownloader loader = location != null
                    ? new ResumableStreamDownloader(uri, location, downloadingProcess, DownloadMode.Resumable, requestTimeoutMs, sha256, availableSpace, userAgentHeader)
                    : new SyncDownloader(uri, requestTimeoutMs, sha256, availableSpace, userAgentHeader);
                // Unity resumes this coroutine once the downloader's keepWaiting turns false.
                yield return loader;

                if (loader.IsError)
                {
                    TransportDebug.LogWarning("FileDownloader:: Downloading from \"{0}\" could not complete. Code: {1} ({2}). Error: {3}", url, ((int) loader.ResponseCode).ToString(), loader.ResponseCode.ToString(), loader.Exception.Message);
                    if (loader.Exception is IOException)
                    {
                        WriteOnDiskFailed?.Invoke(loader.Exception);
                    }
                    // Wraps the loader's exception and HTTP status code; the raw exception stays
                    // reachable through InternalException.
                    onFail?.Invoke(new DownloadErrorException(loader.Exception, url, (int) loader.ResponseCode));
                }
                else
                {
                    TransportDebug.Log("FileDownloader:: Downloading from \"{0}\" is complete.", url);
                    // onSuccess runs before the slot is freed.
                    onSuccess?.Invoke(loader.Bytes);
                }
            }

            // One queued request at most is started per finished download. It runs synchronously
            // here and takes the freed slot.
            currentNumberOfDownloads--;
            if (currentNumberOfDownloads < maxNumberOfSimultaneousDownloads)
            {
                if (waitingDownloadsQueue.Count > 0)
                {
                    Action action = waitingDownloadsQueue.Dequeue();
                    action();
                }
            }
        }
    }
}
