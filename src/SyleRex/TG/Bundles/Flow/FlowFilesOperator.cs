/*
 * Sets up the list-files base operator with the preparing and current flow folders, and tags the
 * files as flow files.
 */
using SyleRex.TG.Core;

namespace SyleRex.TG.Bundles.Flow
{
    public class FlowFilesOperator: BundleListFilesOperator<FlowModel>
    {
        public FlowFilesOperator(string appId, FileStorageController fileStorageController) :
            base(TGPath.Bundles.Preparing.FlowsFolder, TGPath.Bundles.Current.FlowsFolder, appId, fileStorageController, FileSource.Flow)
        {
        }
    }
}
