/*
 * Fills the monitoring panel with the available flows. It writes a header with their count, then
 * takes one pooled entry per flow, binds it to that flow and records it in spawnedObjects. After
 * that the panel root is shown.
 */
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Mediator.Monitoring
{
    public class FlowsTab: MonitoringTab
    {
        public FlowsTab(RectTransform root, GameObjectsPool pool) : base(root, pool)
        {
        }

        public override void Open()
        {
            var flowsArray = TGFlows.GetAvailableFlows();
            CreateText(StringUtils.Format("<color=#800080ff>Available Flows: {0}</color>", flowsArray.Length.ToString()));
            foreach (var flow in flowsArray)
            {
                var entry = pool.GetObject<MonitoringFlowEntry>();
                entry.SetFlow(flow);
                // Moving each entry to the end keeps the on-screen order the same as the array
                // order.
                entry.transform.SetAsLastSibling();
                spawnedObjects.Add(entry);
            }
            root.gameObject.SetActive(true);
        }
    }
}
