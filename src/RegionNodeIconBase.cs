/*
 * Acts as a map node that post-level stars fly to. It answers each target request broadcast by
 * sending itself back as an IPostLevelFlowStarTarget. When hit, it plays the callout with the
 * event's points and repeats, triggers the node animation, unschedules the event and refreshes its
 * progress bar. Init sets EventOwner, and all event data comes through it.
 */
using UnityEngine;

public class RegionNodeIconBase : MonoBehaviour, IPostLevelFlowStarTarget
{
    [SerializeField, Sirenix.OdinInspector.Required("Point to where stars fly")]
    private Transform _fxRootGameobject;
    private RegionNodeIconCallout _nodeIconCallout;
    private RegionNodeAnimator _regionNodeAnimator;
    private EventNodeIconProgressBar _iconProgressBar;

    public LimitedTimeEventAssistant.EventBase EventOwner { get; private set; }

    /// <summary>
    /// Null when the owner doesn't implement IPostLevelFlowClient; points and repeats then read 0
    /// and scheduling calls do nothing.
    /// </summary>
    private IPostLevelFlowClient _eventPostLevelFlowClient
    {
        get { return EventOwner as IPostLevelFlowClient; }
    }

    private int _pointsGained
    {
        get { return _eventPostLevelFlowClient != null ? _eventPostLevelFlowClient.GetPointsAmount() : 0; }
    }

    private int _repeats
    {
        get { return _eventPostLevelFlowClient != null ? _eventPostLevelFlowClient.GetRepeatsAmount() : 0; }
    }

    protected virtual void Awake()
    {
        // The listener is removed in OnDestroy, so the broadcast doesn't reach a destroyed icon.
        SharedCore.Messenger.AddListener("MessageEvents.MapFXOperationsOnPostLevelTargetRequest",
            OnMapFxTargetRequested);
        // Child lookups include inactive objects.
        _nodeIconCallout = GetComponentInChildren<RegionNodeIconCallout>(true);
        _regionNodeAnimator = GetComponentInChildren<RegionNodeAnimator>(true);
        _iconProgressBar = GetComponentInChildren<EventNodeIconProgressBar>(true);
    }

    private void OnDestroy()
    {
        SharedCore.Messenger.RemoveListener("MessageEvents.MapFXOperationsOnPostLevelTargetRequest",
            OnMapFxTargetRequested);
    }

    public virtual void Init(RegionNode regionNode)
    {
        EventOwner = regionNode.EventOwner;
    }

    public void OnMapFxTargetRequested()
    {
        SharedCore.Messenger.Broadcast<IPostLevelFlowStarTarget>("MessageEvents.MapFXOperationsOnPostLevelTargetResponce_IPostLevelFlowStarTarget",
            this);
    }

    public Vector3 GetTargetPosition()
    {
        // Unity's overloaded bool is false once the component is destroyed, which catches calls
        // made through a stale reference.
        if (!this)
        {
            Log.Error("RegionNodeIconBase has been destroyed but is being accessed! ");
            return Vector3.zero;
        }

        if (_fxRootGameobject)
        {
            return _fxRootGameobject.position;
        }

        // Without an FX root, the icon's own position is used as the target.
        Debug.LogError("_fxRootGameobject == null for RegionNode: " + name);
        return transform.position;
    }

    public Transform GetTargetTransform()
    {
        if (!this)
        {
            Log.Error("RegionNodeIconBase has been destroyed but is being accessed! ");
            return null;
        }

        if (_fxRootGameobject)
        {
            return _fxRootGameobject;
        }

        Debug.LogError("_fxRootGameobject == null for RegionNode: " + name);
        return transform;
    }

    public void OnTargetHit()
    {
        // Both the callout and the animator are required; if either is missing, nothing plays and
        // the event stays scheduled.
        if (_nodeIconCallout == null)
        {
            Debug.LogError("can't get _nodeIconCallout on the region node");
            return;
        }

        if (_regionNodeAnimator == null)
        {
            Debug.LogError("can't get _regionNodeAnimator on the region node");
            return;
        }

        _nodeIconCallout.PlayCalloutAnimation(_pointsGained, _repeats, EventOwner);
        _regionNodeAnimator.OnNodeHit();
        Unschedule();
        
        // The progress bar is optional and is refreshed without animation.
        if (_iconProgressBar)
        {
            _iconProgressBar.Refresh(instant: true);
        }
    }

    public bool HasTarget()
    {
        // Always reports a target, whether or not an event is scheduled.
        return true;
    }

    public bool IsScheduled()
    {
        return _eventPostLevelFlowClient != null && _eventPostLevelFlowClient.IsScheduled();
    }

    public void Unschedule()
    {
        if (_eventPostLevelFlowClient != null)
        {
            _eventPostLevelFlowClient.Unschedule();
        }
    }
}
