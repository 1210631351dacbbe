using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator
{
    /// <summary>
    /// The controller ApiController makes for the debug overlay (TGMonitoring). Its time
    /// measurements work before Init. Mediator/MonitoringController.cs holds another version of this
    /// class, built on the context controller and the config element API.
    /// </summary>
    public class MonitoringController : BaseController
    {
        public static void MeasureStart(string id, ulong budget = 0) => MeasureController.MeasureStart(id, budget);

        public static void MeasureEnd(string id) => MeasureController.MeasureEnd(id);
    }
}
