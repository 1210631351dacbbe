/*
 * Download modes, resumable or not, with fixed numeric values.
 */
namespace SyleRex.TG.Bundles.Downloader
{
    public enum DownloadMode
    {
        Resumable = 0,
        NonResunable = 1
    }
}
