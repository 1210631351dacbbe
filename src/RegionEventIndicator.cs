/*
 * Shows and hides indicator objects, one per prefab, next to a Target transform, in response to
 * messenger events named by the three configurable strings. Apply and remove requests do not act
 * at once: each one becomes a coroutine wrapped in an input-locking flow operation and is
 * broadcast to the main map state, which runs it later. A per-prefab pending-apply counter links
 * the two paths: an apply adds one, the queued coroutine uses one up, and a remove clears the
 * counter so applies still in the queue end without spawning anything. Live instances are kept in
 * a dictionary, so a repeated apply only reactivates the existing instance. A remove takes the
 * instance out of the dictionary before its outro plays and it is destroyed.
 */
using I2.Loc;
using SharedCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RegionEventIndicator : MonoBehaviour
{
    /// <summary>
    /// Indicators with BACK ordering are parented to Target's parent and FRONT ones to Target
    /// itself.
    /// </summary>
    [Sirenix.OdinInspector.Required]
    public Transform Target;

    /// <summary>
    /// Apply and remove events carry a prefab and an animation name. If either of these two is
    /// empty, Awake logs an error and does not register that listener.
    /// </summary>
    public string ApplyIndicatorListenerString;
    public string RemoveIndicatorListenerString;
    public string RequestUpdateIndicatorsString;

    /// <summary>
    /// Each value is converted through RegionManager.GetFlowPriority before the operation is
    /// queued.
    /// </summary>
    public MapFlowPriorityType ApplyFlowPriority = MapFlowPriorityType.MapFXReturnOperations;
    public MapFlowPriorityType RemoveFlowPriority = MapFlowPriorityType.MapFXReturnOperations;

    /// <summary>
    /// Seconds the queued coroutine waits before it spawns an indicator or starts the outro.
    /// </summary>
    public float ApplyIndicatorDelay = 1.0f;
    public float RemoveIndicatorDelay = 1.0f;

    private GameObject _currentPrefab;
    private GameObject _currentIndicator;
    /// <summary>
    /// Maps each prefab to its single live instance, so there is at most one instance per prefab.
    /// </summary>
    private Dictionary<GameObject, GameObject> _spawnedIndicators = new Dictionary<GameObject, GameObject>();
    /// <summary>
    /// Number of queued applies per prefab that have not run yet. A remove clears the count so
    /// those applies do nothing when they run.
    /// </summary>
    private Dictionary<GameObject, int> _pendingApplies = new Dictionary<GameObject, int>();

    /// <summary>
    /// The apply and remove listeners last for the whole object lifetime and are removed in
    /// OnDestroy. The limited-time listener instead follows enable and disable.
    /// </summary>
    private void Awake()
    {
        if (!Target)
        {
            Log.Error("RegionEventIndicator missing Target");
        }

        if (string.IsNullOrEmpty(ApplyIndicatorListenerString))
        {
            Log.Error("RegionEventIndicator missing ApplyIndicatorListenerString");
        }
        else
        {
            Messenger.AddListener<GameObject, string>(ApplyIndicatorListenerString, ApplyIndicator);
        }

        if (string.IsNullOrEmpty(RemoveIndicatorListenerString))
        {
            Log.Error("RegionEventIndicator missing RemoveIndicatorListenerString");
        }
        else
        {
            Messenger.AddListener<GameObject, string>(RemoveIndicatorListenerString, RemoveIndicator);
        }

        // Broadcast after registration, so an answer sent during this broadcast already reaches
        // ApplyIndicator and RemoveIndicator.
        RequestIndicatorUpdate();
    }

    protected virtual void OnEnable()
    {
        Messenger.AddListener<LimitedTimeEventAssistant.EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", OnLimitedTimeEventFinished);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<LimitedTimeEventAssistant.EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", OnLimitedTimeEventFinished);
    }

    private void OnLimitedTimeEventFinished(LimitedTimeEventAssistant.EventBase eventBase)
    {
        RequestIndicatorUpdate();
    }

    private void RequestIndicatorUpdate()
    {
        Messenger.Broadcast(RequestUpdateIndicatorsString);
    }

    private void OnDestroy()
    {
        if (!string.IsNullOrEmpty(ApplyIndicatorListenerString))
        {
            Messenger.RemoveListener<GameObject, string>(ApplyIndicatorListenerString, ApplyIndicator);
        }

        if (!string.IsNullOrEmpty(RemoveIndicatorListenerString))
        {
            Messenger.RemoveListener<GameObject, string>(RemoveIndicatorListenerString, RemoveIndicator);
        }
    }

    /// <summary>
    /// The counter goes up before the operation is queued, so a remove that arrives while it waits
    /// can cancel it. Example: two applies set the count to 2, then a remove deletes the entry, and
    /// both coroutines exit at the pending check.
    /// </summary>
    private void ApplyIndicator(GameObject prefab, string introAnimName)
    {
        int pending;
        _pendingApplies.TryGetValue(prefab, out pending);
        _pendingApplies[prefab] = pending + 1;
        // The component's own gameObject is captured so the coroutine can tell whether it was
        // destroyed while queued.
        OperationInputLockAdapter op = new OperationInputLockAdapter(new CoroutineFlowOperation(
            DoApplication(gameObject, prefab, introAnimName),
            RegionManager.GetFlowPriority(ApplyFlowPriority),
            ApplyIndicatorListenerString, MonoService<RegionManager>.Instance));

        Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)op);
    }

    /// <summary>
    /// The owner is checked both before and after the delay, because it can be destroyed during
    /// either wait.
    /// </summary>
    IEnumerator DoApplication(GameObject cachedOwner, GameObject prefab, string introAnimName)
    {
        if(!cachedOwner)
        {
            yield break;
        }

        yield return new WaitForSeconds(ApplyIndicatorDelay);

        if(!cachedOwner)
        {
            yield break;
        }

        int pendingCount;
        // A missing entry means a RemoveIndicator call cleared this apply after it was queued.
        if (!_pendingApplies.TryGetValue(prefab, out pendingCount) || pendingCount <= 0)
        {
            yield break;
        }

        // Uses up one pending apply. At a count of 1 the key is removed instead of being left at
        // zero.
        if (pendingCount == 1)
            _pendingApplies.Remove(prefab);
        else
            _pendingApplies[prefab] = pendingCount - 1;

        if (_spawnedIndicators.ContainsKey(prefab) == false)
        {
            var indicator = cachedOwner.InstantiateChild(prefab, false, true, true, false);

            // BACK is the default when the prefab has no ObjectHierarchyOrder. An ordering that is
            // neither BACK nor FRONT leaves the instance where InstantiateChild put it.
            ObjectHierarchyOrder.EOrdering ordering = ObjectHierarchyOrder.EOrdering.BACK;
            ObjectHierarchyOrder order = indicator.GetComponent<ObjectHierarchyOrder>();
            if (order != null)
                ordering = order.HierarchyOrder;

            Transform indicatorTransform = indicator.transform;
            // Local scale is read before SetParent and written back afterwards, because SetParent
            // keeps the world transform and would otherwise change the local values. The position
            // is taken from the prefab so it is relative to the new parent.
            Vector3 indiactorScale = indicator.transform.localScale;
            Vector3 prefabPosition = prefab.transform.localPosition;
            if (ordering == ObjectHierarchyOrder.EOrdering.BACK)
            {
                indicatorTransform.SetParent(Target.parent);
                indicatorTransform.localScale = indiactorScale;

                indicatorTransform.localPosition = prefabPosition;
                // As the first sibling it is drawn before the rest of Target's siblings, which
                // places it behind them in UI.
                indicatorTransform.SetSiblingIndex(0);
            }
            else if (ordering == ObjectHierarchyOrder.EOrdering.FRONT)
            {
                indicatorTransform.SetParent(Target);
                indicatorTransform.localScale = indiactorScale;

                indicatorTransform.localPosition = prefabPosition;
                // As the last child it is drawn after Target's other children, on top of them.
                indicatorTransform.SetSiblingIndex(Target.childCount - 1);
            }

            _spawnedIndicators[prefab] = indicator;

            if (!string.IsNullOrEmpty(introAnimName))
            {
                Animation ani = indicator.GetComponent<Animation>();
                ani.Play(introAnimName);
            }

            yield break;
        }

        // The prefab already has an instance, so it is reactivated rather than spawned a second
        // time.
        _spawnedIndicators[prefab].SetActive(true);

        yield break;
    }

    /// <summary>
    /// Pending applies are cleared first so none of them can respawn the indicator afterwards. The
    /// entry also leaves the dictionary at once, so a later apply spawns a new instance while the
    /// old one is still playing its outro.
    /// </summary>
    private void RemoveIndicator(GameObject prefab, string animOutName)
    {
        _pendingApplies.Remove(prefab);
        if (_spawnedIndicators.ContainsKey(prefab) == false)
        {
            return;
        }

        GameObject spawnedIndicator = _spawnedIndicators[prefab];
        _spawnedIndicators.Remove(prefab);

        OperationInputLockAdapter op = new OperationInputLockAdapter(new CoroutineFlowOperation(
            PlayOutroAndDestroy(spawnedIndicator, animOutName),
            RegionManager.GetFlowPriority(RemoveFlowPriority),
            RemoveIndicatorListenerString, MonoService<RegionManager>.Instance));

        Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)op);
    }

    IEnumerator PlayOutroAndDestroy(GameObject go, string animOutName)
    {
        yield return new WaitForSeconds(RemoveIndicatorDelay);
        if (!go)
        {
            yield break;
        }
        if(!string.IsNullOrEmpty(animOutName))
        {
            Animation anim = go.GetComponent<Animation>();
            anim.Play(animOutName);
            // The `anim &&` check stops the wait if the Animation component is destroyed partway
            // through.
            yield return new WaitWhile(() => anim && anim.isPlaying);
        }

        Destroy(go);
    }
}
