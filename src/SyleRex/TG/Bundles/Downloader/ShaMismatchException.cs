/*
 * Exception types that the downloaders hand to their failure callbacks, each building its message
 * from the URL and details it is given.
 */
using System;

namespace SyleRex.TG.Bundles.Downloader
{
    public class ShaMismatchException : Exception
    {
        public ShaMismatchException(string url, string curentSha, string expectedSha)
            : base("SHA for \"" + url + "\" is \"" + curentSha + "\". But expected: \"" + expectedSha + "\".")
        {
        }
    }

    public class DownloadErrorException : Exception
    {
        /// <summary>
        /// Holds the original error. It is not passed to the base class, so InnerException stays
        /// null.
        /// </summary>
        public readonly Exception InternalException;


        public DownloadErrorException(Exception ex, string url, long code)
            : base("Load \"" + url + "\" with error. Code: " + code)
        {
            InternalException = ex;
        }
    }


    public class OfflineModeException : Exception
    {
        public OfflineModeException(string url)
            : base("Can't load \"" + url + "\" in offline mode.")
        {
        }
    }


    /// <summary>
    /// Carries no message; FileDownloader raises it when its endpoint is null or empty.
    /// </summary>
    public class DownloaderNotInitedException : Exception
    {
    }
}
