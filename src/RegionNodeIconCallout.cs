/*
 * Shows a "+points" callout on a node when a broadcast arrives on the listener name set in the
 * inspector. PlayCalloutAnimation drops non-positive points and can fold the repeats into one
 * larger number. It then starts the callout coroutine, or queues the callout while the node is
 * inactive, and OnEnable replays that queue. For each repeat the coroutine shows CalloutObject
 * with the label for DisableCalloutAfter seconds, then hides it for DelayBetweenRepeats.
 */
using I2.Loc;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;

public class RegionNodeIconCallout: MonoBehaviour
{
    /// <summary>
    /// Messenger event name; when it is empty, Awake logs an error and adds no listener.
    /// </summary>
    public string PlayCalloutListenerString;
    [Header("Timing")]
    public float DisableCalloutAfter = 0.5f;
    public float DelayBetweenRepeats = 0.5f;
    public float DelayBeforeCalloutAnimations = 0.1f;

    [Header("Behaviours")]
    public bool IsShowDoublePoints = true;

    public GameObject CalloutObject;
    private TMPro.TextMeshProUGUI _label;

    private WaitForSeconds _waitForAnim;

    // Callouts that arrive while the node is inactive.
    private readonly Queue<(int points, int repeats)> _pendingCallouts = new Queue<(int points, int repeats)>();

    private void OnEnable()
    {
        // Coroutines cannot start on an inactive object, so callouts received while inactive wait
        // in the queue until the node is enabled again.
        while (_pendingCallouts.Count > 0)
        {
            var pending = _pendingCallouts.Dequeue();
            StartCoroutine(DoPlayCalloutAnimation(pending.points, pending.repeats));
        }
    }

    private void Awake()
    {
        if (string.IsNullOrEmpty(PlayCalloutListenerString))
        {
            Log.Error("Missing PlayCalloutListenerString!");
        }
        else
        {
            Messenger.AddListener<int, int, EventBaseAnnouncable>(PlayCalloutListenerString, PlayCalloutAnimation);
        }

        if (!CalloutObject)
        {
            Log.Error("Missing CalloutObject");
        }
        else
        {
            CalloutObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (!string.IsNullOrEmpty(PlayCalloutListenerString))
        {
            Messenger.RemoveListener<int, int, EventBaseAnnouncable>(PlayCalloutListenerString, PlayCalloutAnimation);
        }
    }

    /// <summary>
    /// Broadcasts on the given event name, reaching every callout that listens on it.
    /// </summary>
    public static void BroadcastPlayCalloutAnimation(string listener, int points, int repeats, EventBaseAnnouncable evt)
    {
        Messenger.Broadcast(listener, points, repeats, evt);
    }

    [Button]
    public void PlayCalloutAnimation(int points, int repeats, LimitedTimeEventAssistant.EventBase evt)
    {
        if (points < 1)
        {
            return;
        }

        if (IsShowDoublePoints)
        {
            // Example: 5 points with 2 repeats becomes a single +10 callout; with the flag off, +5
            // plays twice.
            points *= repeats;
            repeats = 1;
        }

        if (!gameObject.activeInHierarchy)
        {
            _pendingCallouts.Enqueue((points, repeats));
            return;
        }

        // Each call starts its own coroutine, and coroutines that run at the same time toggle the
        // same CalloutObject.
        StartCoroutine(DoPlayCalloutAnimation(points, repeats));
    }

    private IEnumerator DoPlayCalloutAnimation(int points, int repeats)
    {
        if (!CalloutObject)
        {
            Log.Error("CalloutObject GO is null");
            yield break;
        }

        yield return new WaitUntil(() => gameObject.activeInHierarchy);
        yield return new WaitForSeconds(DelayBeforeCalloutAnimations);

        if (_waitForAnim == null)
        {
            _waitForAnim = new WaitForSeconds(DelayBetweenRepeats);
        }

        // Each repeat takes DisableCalloutAfter plus DelayBetweenRepeats, which is 0.5 + 0.5 = 1
        // second with the defaults, after the first 0.1 second delay.
        for (int i = 0; i < repeats; i++)
        {
            SetCallout(points);
            CalloutObject.SetActive(true);
            yield return new WaitForSeconds(DisableCalloutAfter);
            CalloutObject.SetActive(false);
            yield return new WaitForSeconds(DelayBetweenRepeats);
        }
    }

    private void SetCallout(int points)
    {
        // The label is looked up once, on CalloutObject first and then its children including
        // inactive ones, and then cached.
        if (!_label)
        {
            _label = CalloutObject.GetComponent<TMPro.TextMeshProUGUI>();
            if (!_label)
            { 
                _label = CalloutObject.GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
            }
        }
        _label.text = $"+{points}";
    }
}
