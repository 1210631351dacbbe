/*
 * Loads Experiment records for one app from local bundle files, handing the base loader both the
 * current and the old experiments folder paths.
 */
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Experiments;
using SyleRex.TG.Core;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles {
    public class ExperimentFileLoader : BundleLocalFilesLoader<Experiment> {

        public ExperimentFileLoader(string appId, FileStorageController fileStorageController) : base(appId, Core.TGFilesPaths.Bundles.Current.ExperimentsFolder, Core.TGFilesPaths.Bundles.Old.ExperimentsFolder, fileStorageController) { }

    }

}
