/*
 * Gathers icon requests for region nodes and places at most one icon per node. Requests arrive by
 * Messenger, either through SubmitIconRequest or from other broadcasters. They queue in
 * _pendingIconRequests, and a second request for the same event id is ignored. A refresh runs in
 * RequestNodeIcons, which fires on regaining focus, after events are parsed, or when an event
 * needing a node finishes. It broadcasts a call for icons, then ShowNodeIcons groups the queue by
 * node, installs the earliest-starting event's icon and empties the queue. Listeners exist only
 * after Init, so broadcasts sent earlier are not seen by this system.
 */
using I2.Loc;
using SharedCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RegionNodeSystem : MonoBehaviour
{
    private const string SubmitRegionNodeIcon = "RegionNodes.SubmitRegionNodeIcon";
    private const string DoRemoveRegionNodeIcon = "RegionNodes.RemoveRegionNodeicon";

    /// <summary>
    /// NodeId is the RegionNode.Id that the icon targets. OnRegionNodeIconSubmitted rejects
    /// negative values. NodeButtonClick may be null, in which case no click handler is attached.
    /// </summary>
    public struct RegionNodeIconRequest
    {
        public RegionNodeIconRequest(int nodeId, LimitedTimeEventAssistant.EventBase gameEvent, GameObject prefab, UnityEngine.Events.UnityAction nodeButtonClick) : this()
        {
            NodeId = nodeId;
            GameEvent = gameEvent;
            Prefab = prefab;
            NodeButtonClick = nodeButtonClick;
        }

        public int NodeId { get; private set; }
        public LimitedTimeEventAssistant.EventBase GameEvent { get; private set; }
        public GameObject Prefab { get; private set; }
        public UnityEngine.Events.UnityAction NodeButtonClick { get; private set; }
    }

    private bool _isInit = false;
    /// <summary>
    /// Nodes are keyed by their RegionNode.Id, so lookups by request NodeId go straight to the
    /// node.
    /// </summary>
    private SharedCore.Core.KeyedCollectionGeneric<int, RegionNode> _nodes = new SharedCore.Core.KeyedCollectionGeneric<int, RegionNode>(n => n.Id, null);
    private List<RegionNodeIconRequest> _pendingIconRequests = new List<RegionNodeIconRequest>();

    private void AddListeners()
    {
        Messenger.AddListener<RegionNodeIconRequest>(SubmitRegionNodeIcon, OnRegionNodeIconSubmitted);
        Messenger.AddListener<int>(DoRemoveRegionNodeIcon, OnRemoveRegionNodeIcon);
        Messenger.AddListener("RegionNodes.OnRegionNodeObjectsRequested", OnRegionNodeObjectsRequested);
        Messenger.AddListener("EventsParsed", EventsParsedRequestNodeIcons);
        Messenger.AddListener<LimitedTimeEventAssistant.EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", OnLimitedTimeLevelEventFinished);
    }

    private void RemoveListeners()
    {
        Messenger.RemoveListener<RegionNodeIconRequest>(SubmitRegionNodeIcon, OnRegionNodeIconSubmitted);
        Messenger.RemoveListener<int>(DoRemoveRegionNodeIcon, OnRemoveRegionNodeIcon);
        Messenger.RemoveListener("RegionNodes.OnRegionNodeObjectsRequested", OnRegionNodeObjectsRequested);
        Messenger.RemoveListener("EventsParsed", EventsParsedRequestNodeIcons);
        Messenger.RemoveListener<LimitedTimeEventAssistant.EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", OnLimitedTimeLevelEventFinished);
    }

    /// <summary>
    /// The _isInit guard makes repeated calls no-ops, so listeners and nodes are added once. Nodes
    /// are gathered including inactive children. Listeners are still registered when the canvas or
    /// the nodes are missing.
    /// </summary>
    public void Init(Camera currentRegionCamera)
    {
        if(_isInit)
        {
            return;
        }
        Canvas canvas = GetComponent<Canvas>();
        if (!canvas)
        {
            SystemError("Missing world space canvas");
        }
        else
        {
            canvas.worldCamera = currentRegionCamera;
        }
        RegionNode[] nodes = GetComponentsInChildren<RegionNode>(true);
        if (nodes == null || nodes.Length < 1)
        {
            SystemError("Missing RegionNodes");
        }
        else
        {
            foreach (var node in nodes)
            {
                _nodes.Add(node);
            }
        }
        AddListeners();
        _isInit = true;
        Log.Message("[RegionNodeSystem] Init() completed.");
    }


    private void OnDestroy()
    {
        RemoveListeners();
    }

    /// <summary>
    /// Regaining focus while the object is active triggers a full refresh, so icons catch up with
    /// events that changed while the app was in the background.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if(focus && gameObject.activeInHierarchy)
        {
            RequestNodeIcons();
        }
    }
    
    public static void RemoveRegionNodeIcon(int id)
    {
        Messenger.Broadcast<int>(DoRemoveRegionNodeIcon, id);
    }

    private void OnRemoveRegionNodeIcon(int id)
    {
        _nodes[id].RemoveTopIcon();
    }


    public static void SubmitIconRequest(RegionNodeIconRequest request)
    {
        Messenger.Broadcast<RegionNodeIconRequest>(SubmitRegionNodeIcon, request);
    }

    /// <summary>
    /// The broadcast comes first so listeners answering it can queue their requests before
    /// ShowNodeIcons reads and clears the pending list.
    /// </summary>
    public void RequestNodeIcons()
    {
        Log.Message("[RegionNodeSystem] RequestNodeIcons()");
        Messenger.Broadcast("RegionNodes.OnRegionNodeIconsRequested");
        
        ShowNodeIcons();
    }

    public void EventsParsedRequestNodeIcons()
    {
        Log.Message("[RegionNodeSystem] EventsParsedRequestNodeIcons()");
        RequestNodeIcons();
    }

    private void OnLimitedTimeLevelEventFinished(LimitedTimeEventAssistant.EventBase eventBase)
    {
        if(eventBase != null && eventBase.RequiresRegionNode)
        {
            Log.Message("[RegionNodeSystem] OnLimitedTimeLevelEventFinished: event " + eventBase.ToString());
            RequestNodeIcons();
        }
    }
    

    private void ShowNodeIcons()
    {
        Log.Message("[RegionNodeSystem] ShowNodeIcons()");
        if(_pendingIconRequests.Count < 1)
        {
            return;
        }

        // For example, pending requests for events 7 and 9 both on node 2, with 7 starting
        // earlier, form one group. Event 7's icon is installed and an overlap error lists "7,9".
        Dictionary<int, List<RegionNodeIconRequest>> iconRequests = _pendingIconRequests.GroupBy(r => r.NodeId).ToDictionary(n => n.Key, n => n.ToList());
        foreach (var iconRequest in iconRequests)
        {
            int nodeId = iconRequest.Key;
            if(!_nodes.Contains(nodeId))
            {
                SystemError(string.Format("Missing node ID: {0}", nodeId.ToString()));
                continue;
            }
            var node = _nodes[nodeId];
            var topRequest = iconRequest.Value.OrderBy(r => r.GameEvent.StartDate).FirstOrDefault();
            // The icon is replaced only when the owner differs. Repeated refreshes for the same
            // event keep the existing icon instead of recreating it.
            if (node.EventOwner == null || node.EventOwner.Id != topRequest.GameEvent.Id)
            {
                node.RemoveTopIcon();
                node.InsertTopIcon(topRequest);
            }

            if (iconRequest.Value.Count > 1)
            {
                var ids = iconRequest.Value.Select(r => r.GameEvent.Id.ToString());
                var errorMsg = string.Format("Node ID: {0}, has overlapping events trying to insert! Event IDs: {1}", nodeId, ids.ToCsvString(","));
                LogNoisyError(errorMsg);
            }

        }
        

        // The whole queue is cleared, including requests whose node id was missing. Those requests
        // are dropped, not retried.
        _pendingIconRequests.Clear();
    }


    /// <summary>
    /// Matching is by EventOwner reference, not by event Id. The Unity object is returned as a
    /// bool, which is true when some node holds that event.
    /// </summary>
    public bool EventHasNode(LimitedTimeEventAssistant.EventBase eventOwner)
    {
        RegionNode node = _nodes.FirstOrDefault(n => n.EventOwner == eventOwner);
        return node;
    }


    private void OnRegionNodeIconSubmitted(RegionNodeIconRequest request)
    {
        if (request.NodeId < 0)
        {
            string errorMsg = string.Format("Icon request has missing node ID for event ID: {0}", request.GameEvent.Id);
            LogNoisyError(errorMsg);
            return;
        }
        // Duplicates are detected by event Id. The first queued request for an event wins until
        // ShowNodeIcons clears the queue.
        if (!_pendingIconRequests.Exists(r => r.GameEvent.Id == request.GameEvent.Id))
        {
            _pendingIconRequests.Add(request);
        }
    }

    private void SystemError(string msg)
    {
        Log.Error(string.Format("[NodeSystem:{0}] {1}]", ApiManager.Instance.CurrentLevel.ToString(), msg));
    }

    /// <summary>
    /// Answers a request for the node objects by broadcasting every registered node as a list.
    /// </summary>
    private void OnRegionNodeObjectsRequested()
    {
        Messenger.Broadcast("RegionNodes.OnRegionNodeObjectsResponse_ListRegionNodes", _nodes.ToList());
    }

    private void LogNoisyError(string msg)
    {
        string prefix = "[RegionNodeSystem]";
        Log.Error(string.Format("{0} {1}", prefix, msg));
    }
}
