/*
 * Points the shared local bundle loader at flow models in the current and old flow folders, for
 * the given app id and file storage.
 */
using SyleRex.TG.Core;

namespace SyleRex.TG.Bundles
{
    public class FlowLocalFileLoader : BundleLocalFilesLoader<FlowModel>
    {
        public FlowLocalFileLoader(string appId, FileStorageController fileStorageController) : base(
            appId,
            TGFilesPaths.Bundles.Current.FlowsFolder,
            TGFilesPaths.Bundles.Old.FlowsFolder,
            fileStorageController)
        {
        }
    }
}
