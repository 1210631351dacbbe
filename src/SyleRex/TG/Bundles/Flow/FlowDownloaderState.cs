/*
 * Controller state that keeps a list of flow ids, DownloadedFlowIds, which starts empty.
 */
using System.Collections.Generic;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Bundles.Flow {
    public class FlowDownloaderState : BaseControllerState {
        public List<long> DownloadedFlowIds = new List<long>();
    }
}
