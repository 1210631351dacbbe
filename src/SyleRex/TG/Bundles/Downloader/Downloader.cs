/*
 * Downloads a URL into memory on a thread-pool thread. It keeps the bytes, status code and any
 * error in inherited fields rather than returning them. The constructor queues the work, so the
 * download starts as soon as the object exists. Before reading, the announced length is checked
 * against free space. The body is then read in chunks, its length compared with the announced one,
 * and its SHA-256 checked. Any exception is stored, and MarkAsDone runs on every outcome.
 */
using SyleRex.TG.Tools;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;

namespace SyleRex.TG.Bundles.Downloader
{
    public class Downloader : BaseDownloader
    {
        public Downloader(
            Uri url,
            int timeoutMs,
            string expectedSha256,
            float availableSpace,
            string agentUserHeader)
            : base(url, timeoutMs, expectedSha256, availableSpace, agentUserHeader)
        {
            // This runs after the base constructor has finished, so the worker starts only once
            // the base setup is complete.
            ThreadPool.QueueUserWorkItem(StartDownload);
        }

        protected override void StartDownload(object data)
        {
            var request = CreateRequest();
            // This stays NotFound when GetResponse throws before any response is obtained.
            responseCode = HttpStatusCode.NotFound;

            try
            {
                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    responseCode = response.StatusCode;
                    totalBytes = (int) response.ContentLength;
                    // Example: a ContentLength of 5242880 bytes gives 5 MB. An unknown length of
                    // -1 gives a negative size, which always passes the space check.
                    var totalSpace = totalBytes / 1048576f;
                    if (totalSpace > availableSpace)
                    {
                        var message = StringUtils.Format(
                            "Disk is full. Need: {0} MB. Available: {1} MB.",
                            totalSpace.ToString(CultureInfo.InvariantCulture),
                            availableSpace.ToString(CultureInfo.InvariantCulture));
                        throw new IOException(message);
                    }

                    using (var ms = new MemoryStream(Math.Max(totalBytes, 0)))
                    {
                        using (var stream = response.GetResponseStream())
                        {
                            var count = stream.Read(buffer, 0, buffer.Length);
                            while (count > 0)
                            {
                                ms.Write(buffer, 0, count);
                                downloadedBytes += count;
                                count = stream.Read(buffer, 0, buffer.Length);
                            }
                        }

                        // With a known length the stream was sized to it, so GetBuffer returns its
                        // array without copying. With -1, ToArray copies only the bytes that were
                        // written.
                        result = totalBytes >= 0 ? ms.GetBuffer() : ms.ToArray();
                    }
                }

                // This is never true for an unknown length, because totalBytes is then -1.
                if (downloadedBytes < totalBytes)
                {
                    var message = StringUtils.Format("Connection was broken or interrupted (downloaded: {0}, total: {1})",
                        downloadedBytes.ToString(), totalBytes.ToString());
                    throw new WebException(message);
                }

                if (!(CheckSha256()))
                {
                    throw new ShaMismatchException(url.ToString(), sha256, expectedSha256);
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                request.Abort();
                MarkAsDone();
            }
        }
    }
}
