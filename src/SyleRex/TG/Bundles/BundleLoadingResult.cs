/*
 * Outcome of loading a bundle: either success or the step that failed.
 */
namespace SyleRex.TG.Bundles
{
    public enum BundleLoadingResult
    {
        Success,
        FilesNotExists,
        ManifestDeserializationFailed,
        ConfigDeserializationFailed
    }
}
