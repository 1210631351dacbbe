using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Downloader
{
    /// <summary>
    /// Downloads into memory on a pool thread; the answer is read whole (no range, no file).
    /// </summary>
    public class SyncDownloader : Downloader
    {
        public SyncDownloader(Uri url, int timeoutMs, string expectedSha256, float availableSpace, string agentUserHeader)
            : base(url, timeoutMs, expectedSha256, availableSpace, agentUserHeader)
        {
        }
    }

    /// <summary>
    /// Downloads straight into the file at location, on a pool thread, and reports progress. In
    /// Resumable mode a file already at location is taken as the start of the answer and only the
    /// rest is asked for (a Range header); a server that sends the whole file again (200 instead of
    /// 206) makes the file start over. When done, Bytes holds the whole file. A hash mismatch
    /// deletes the file, so the next attempt starts from nothing.
    /// </summary>
    public class ResumableStreamDownloader : BaseDownloader
    {
        private readonly string location;
        private readonly ProgressCallback progress;
        private readonly DownloadMode mode;

        public ResumableStreamDownloader(Uri url, string location, ProgressCallback progress, DownloadMode mode,
            int timeoutMs, string expectedSha256, float availableSpace, string agentUserHeader)
            : base(url, timeoutMs, expectedSha256, availableSpace, agentUserHeader)
        {
            this.location = location;
            this.progress = progress;
            this.mode = mode;
            ThreadPool.QueueUserWorkItem(StartDownload);
        }

        protected override void StartDownload(object data)
        {
            HttpWebRequest request = null;
            responseCode = HttpStatusCode.NotFound;
            try
            {
                var directory = Path.GetDirectoryName(location);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                long alreadyHave = mode == DownloadMode.Resumable && File.Exists(location) ? new System.IO.FileInfo(location).Length : 0;
                request = CreateRequest();
                if (alreadyHave > 0)
                {
                    request.AddRange(alreadyHave);
                }

                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse) request.GetResponse();
                }
                catch (WebException ex) when (alreadyHave > 0 && (ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                {
                    // The file on disk is already whole (or longer than the server's): start over.
                    File.Delete(location);
                    alreadyHave = 0;
                    request = CreateRequest();
                    response = (HttpWebResponse) request.GetResponse();
                }

                using (response)
                {
                    responseCode = response.StatusCode;
                    bool append = alreadyHave > 0 && response.StatusCode == HttpStatusCode.PartialContent;
                    if (!append)
                    {
                        alreadyHave = 0;
                    }

                    long rest = response.ContentLength;
                    long total = rest >= 0 ? alreadyHave + rest : -1;
                    totalBytes = (int) Math.Max(total, 0);
                    downloadedBytes = (int) alreadyHave;
                    if (rest > 0 && rest / 1048576f > availableSpace)
                    {
                        throw new IOException(StringUtils.Format("Disk is full. Need: {0} MB. Available: {1} MB.",
                            (rest / 1048576f).ToString(CultureInfo.InvariantCulture), availableSpace.ToString(CultureInfo.InvariantCulture)));
                    }

                    progress?.Invoke(downloadedBytes, total);
                    using (var file = new FileStream(location, append ? FileMode.Append : FileMode.Create, FileAccess.Write))
                    using (var stream = response.GetResponseStream())
                    {
                        int count;
                        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            file.Write(buffer, 0, count);
                            downloadedBytes += count;
                            progress?.Invoke(downloadedBytes, total);
                        }
                    }

                    if (total >= 0 && downloadedBytes < total)
                    {
                        throw new WebException(StringUtils.Format("Connection was broken or interrupted (downloaded: {0}, total: {1})",
                            downloadedBytes.ToString(), total.ToString()));
                    }
                }

                result = File.ReadAllBytes(location);
                totalBytes = result.Length;
                if (!CheckSha256())
                {
                    File.Delete(location);
                    throw new ShaMismatchException(url.ToString(), sha256, expectedSha256);
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                if (ex is WebException web && web.Response is HttpWebResponse failed)
                {
                    responseCode = failed.StatusCode;
                }
            }
            finally
            {
                request?.Abort();
                MarkAsDone();
            }
        }
    }
}
