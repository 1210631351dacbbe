/*
 * Download lifecycle of a file, from absent through in progress to ready.
 */
namespace SyleRex.TG.Bundles.Downloader
{
    public enum DownloadStatus
    {
        NotDownloaded = 0,
        DownloadInProgress = 1,
        Ready = 2
    }
}
