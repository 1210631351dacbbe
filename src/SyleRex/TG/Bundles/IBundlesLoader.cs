namespace SyleRex.TG.Bundles
{
    public interface IBundlesLoader
    {
        /// <summary>
        /// Returns nothing, so the outcome is not reported to the caller.
        /// </summary>
        void DownloadRemoteBundles();
    }
}
