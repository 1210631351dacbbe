/*
 * Sets up the list-files base operator with the preparing and current experiment folders, and tags
 * the files as experiment files.
 */
using SyleRex.TG.Core;

namespace SyleRex.TG.Bundles.Experiments
{
    public class ExperimentFilesOperator : BundleListFilesOperator<Experiment>
    {
        public ExperimentFilesOperator(string appId, FileStorageController fileStorageController) :
            base(TGPath.Bundles.Preparing.ExperimentsFolder, TGPath.Bundles.Current.ExperimentsFolder, appId, fileStorageController, FileSource.Experiment)
        {
        }
    }
}
