/*
 * Sets up the list-files base operator with the preparing and current event folders, and tags the
 * files as event files.
 */
using SyleRex.TG.Bundles.Events;
using SyleRex.TG.Core;

namespace SyleRex.TG.Bundles.GameEvents
{
    public class EventFilesOperator : BundleListFilesOperator<GameEvent>
    {
        public EventFilesOperator(string appId, FileStorageController fileStorageController) :
            base(TGPath.Bundles.Preparing.EventsFolder, TGPath.Bundles.Current.EventsFolder, appId, fileStorageController, FileSource.Event)
        {
        }
    }
}
