/*
 * Base for a download that a Unity coroutine can yield on: keepWaiting stays true until MarkAsDone
 * sets isDone to 1. The subclass body, StartDownload, runs on a pool thread and fills result,
 * totalBytes, downloadedBytes, responseCode or exception. CreateRequest, CheckSha256 and
 * MarkAsDone are the helpers for that body. The public properties expose those fields to the
 * waiting coroutine.
 */
using System;
using System.Net;
using System.Net.Cache;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using SyleRex.TG.Core;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Bundles.Downloader
{
    public abstract class BaseDownloader : CustomYieldInstruction
    {
        /// <summary>
        /// Shared by every request. NoCacheNoStore means responses are neither served from nor
        /// stored in the HTTP cache.
        /// </summary>
        protected static readonly HttpRequestCachePolicy CachePolicy;

        protected readonly Uri url;
        protected readonly int timeoutMs;
        protected readonly string expectedSha256;
        protected readonly float availableSpace;
        protected readonly string agentUserHeader;
        /// <summary>
        /// Scratch read buffer of 2048 bytes, one per downloader instance.
        /// </summary>
        protected readonly byte[] buffer = new byte[2048];

        protected int totalBytes;
        protected int downloadedBytes;
        protected Exception exception;
        protected HttpStatusCode responseCode;
        protected string sha256;
        protected byte[] result;
        /// <summary>
        /// 0 while running and 1 once done. It is an int rather than a bool so MarkAsDone can set
        /// it with Interlocked across threads.
        /// </summary>
        protected int isDone;


        public byte[] Bytes
        {
            get { return result; }
        }


        public string Sha256
        {
            get { return sha256; }
        }


        public bool IsError
        {
            get { return exception != null; }
        }


        public bool IsDone
        {
            get { return isDone == 1; }
        }


        /// <summary>
        /// Unity keeps the yielding coroutine suspended while this is true, that is, until isDone
        /// becomes 1.
        /// </summary>
        public override bool keepWaiting
        {
            get { return isDone == 0; }
        }


        public HttpStatusCode ResponseCode
        {
            get { return responseCode; }
        }


        public Exception Exception
        {
            get { return exception; }
        }


        public int TotalBytes
        {
            get { return totalBytes; }
        }
        
        
        public int DownloadedBytes
        {
            get { return downloadedBytes; }
        }
        

        protected BaseDownloader(Uri url, int timeoutMs, string expectedSha256, float availableSpace, string agentUserHeader)
        {
            this.url = url;
            this.timeoutMs = timeoutMs;
            this.expectedSha256 = expectedSha256;
            this.availableSpace = availableSpace;
            this.agentUserHeader = agentUserHeader;
        }


        /// <summary>
        /// Runs once, before the first downloader is created. Assigning
        /// ServerCertificateValidationCallback is process-wide, so it applies to every
        /// ServicePointManager-based HTTPS request, not only these downloads. A certificate passes
        /// only when there are no SSL policy errors.
        /// </summary>
        static BaseDownloader()
        {
            CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
            ServicePointManager.ServerCertificateValidationCallback =
                delegate(object sender,
                    X509Certificate certificate,
                    X509Chain chain,
                    SslPolicyErrors sslPolicyErrors)
                {
                    return sslPolicyErrors == SslPolicyErrors.None;
                };
        }


        /// <summary>
        /// The body of the download; a subclass queues it on a pool thread.
        /// </summary>
        protected abstract void StartDownload(object data);


        /// <summary>
        /// Timeout and ReadWriteTimeout both take timeoutMs. The User-Agent is set only when a
        /// header was given; otherwise the platform default stays.
        /// </summary>
        protected HttpWebRequest CreateRequest()
        {
            var request = (HttpWebRequest) WebRequest.Create(url);
            request.Timeout = timeoutMs;
            request.CachePolicy = CachePolicy;
            request.ReadWriteTimeout = timeoutMs;
            if (!string.IsNullOrEmpty(agentUserHeader))
            {
                request.UserAgent = agentUserHeader;
            }
            return request;
        }


        /// <summary>
        /// With no expected hash it returns true without hashing, so Sha256 stays null. Otherwise
        /// the check is an exact, case-sensitive string match against the computed value, and a
        /// mismatch is logged and returns false.
        /// </summary>
        protected bool CheckSha256()
        {
            if (expectedSha256 == null)
            {
                return true;
            }

            sha256 = SHA256.Get(result);

            if (expectedSha256 == sha256)
            {
                return true;
            }

            TransportDebug.LogError("FileDownloader:: Downloading from \"{0}\" is complete, but sha was not matched. Locally computed - \"{1}\", but server value is \"{2}\"", url.ToString(), sha256, expectedSha256);
            return false;
        }


        protected void MarkAsDone()
        {
            Interlocked.Exchange(ref isDone, 1);
        }
    }
}
