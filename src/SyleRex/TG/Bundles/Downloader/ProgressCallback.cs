/*
 * Download progress report giving bytes done out of total bytes.
 */
namespace SyleRex.TG.Bundles.Downloader
{
    public delegate void ProgressCallback(long readyBytes, long totalBytes);
}
