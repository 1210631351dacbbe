/*
 * Map node that hosts the Claude cloud and acts as a post-level star target. Start waits for the
 * ClaudeStateController service, and then SetupCloud builds two things. It places the cloud prefab
 * under this node and hands it to the controller for animation, and it creates a message bubble
 * that it moves into a nearby Canvas. Awake subscribes to the post-level target request, and the
 * node answers it by broadcasting itself. The target methods then report the cached cloud's
 * transform and pass hits on to the controller through the smack message.
 */
using System.Collections;
using System.Linq;
using ChallengeSystem;
using Sirenix.OdinInspector;
using UnityEngine;

public class ClaudeNode : MonoBehaviour, IPostLevelFlowStarTarget
{
    [SerializeField]
    private CloudMessageBubble.EBubbleLocation _bubbleLocation;
    [SerializeField, Required]
    private Transform _bubbleAnchor;

    /// <summary>
    /// Set only when SetupCloud reaches its end, so repeated calls, including the inspector button,
    /// build the cloud and bubble once.
    /// </summary>
    private bool _isInit;
	/// <summary>
	/// Null until SetupCloud finds a cloud prefab; while null, HasTarget is false and the target
	/// getters return Vector3.zero or null.
	/// </summary>
	private GameObject _cachedClaudeGameObject;

    #region UNITY FUNCTIONS

    protected void Awake()
    {
        SharedCore.Messenger.AddListener("MessageEvents.MapFXOperationsOnPostLevelTargetRequest", OnMapFxTargetRequested);
    }

	private IEnumerator Start ()
	{
		// The controller is a service that may appear after this node, and SetupCloud needs its
		// prefabs and its registration.
		yield return new WaitUntil(MonoService<ClaudeStateController>.HasInstance);
        SetupCloud();
	}

    #endregion

    #region CLOUD

    [Button]
    public void SetupCloud()
    {
        if (!MonoService<ClaudeStateController>.HasInstance())
        {
            Log.Error("ClaudeNode ChallengeCloudAssistant is null, can't create Claude Cloud");
        }

        if (_isInit)
        {
            return;
        }

        GameObject cloudPrefab = MonoService<ClaudeStateController>.Instance.GetCloudPrefab();
        if (cloudPrefab != null)
        {
            // The cloud becomes a child of this node and is handed to the controller, which takes
            // its Animator and applies the current animation state.
            _cachedClaudeGameObject = gameObject.InstantiateChild(cloudPrefab, false, true, true, true);
            MonoService<ClaudeStateController>.Instance.SetCloudClaude(_cachedClaudeGameObject);
        }

        GameObject messagePrefab = MonoService<ClaudeStateController>.Instance.GetMessageBubblePrefab();
        if (messagePrefab != null)
        {
            if (!_bubbleAnchor)
            {
                Log.Error("_bubbleAnchor missing!");
                return; //hack
            }

            GameObject bubble = _bubbleAnchor.InstantiateChild(messagePrefab, false, true, true, true);

            // Captured before reparenting because SetParent keeps world position and scale, so
            // Unity recomputes the local scale against the Canvas; the original local scale is put
            // back below.
            Vector3 scale = bubble.transform.localScale;

            //this will prevent world postion change. Don't set the transform.localPosition.
            Canvas parent = transform.parent.GetComponentInChildren<Canvas>(true);
            if (parent)
            {
                bubble.transform.SetParent(parent.transform);
            }
            else
            {
                Log.Error("Missing canvas for CloudMessageBubble!");
            }
            bubble.transform.localScale = scale;
            bubble.transform.SetPositionZ(-2f);

            CloudMessageBubble script = bubble.GetComponent<CloudMessageBubble>();

            if (script)
            {
                // The bubble starts hidden on the chosen side and is shown later through the
                // bubble's own message listeners.
                script.SetBubbleLocation(_bubbleLocation);
                script.SetBubbleActive(false);
            }
            else
            {
                Log.Error($"Missing CloudMessageBubble, current region: {RegionManager.Instance.GetCurrentRegionId()}");
            }
        }

        _isInit = true;
    }

    #endregion

    #region FX TARGETING
    public void OnTargetHit()
    {
        Debug.Log("// todo: show cloudy callout etc.");

        // ClaudeStateController handles this message with its progress-update animation.
        SharedCore.Messenger.Broadcast("ClaudeStateController.OnClaudeSmack");
    }

    public void OnMapFxTargetRequested()
    {
        // Replies to the request with this node so that the map FX flow can aim at it.
        SharedCore.Messenger.Broadcast<IPostLevelFlowStarTarget>("MessageEvents.MapFXOperationsOnPostLevelTargetResponce_IPostLevelFlowStarTarget", this);
    }

    public Vector3 GetTargetPosition()
    {
		return _cachedClaudeGameObject != null ? _cachedClaudeGameObject.transform.position : Vector3.zero;
    }

    public Transform GetTargetTransform()
    {
		return _cachedClaudeGameObject != null ? _cachedClaudeGameObject.transform : null;
    }

    public bool HasTarget()
    {
		return _cachedClaudeGameObject != null;
    }

    public bool IsScheduled()
    {
        // True while any current challenge progress delta is positive: one delta with Progress 1
        // makes it true, and all deltas at 0 make it false.
        return MonoSingleton<ChallengeAssistant>.Instance.GetCurrentChallengeProgressDeltas().Any(delta => delta.Progress > 0);
    }

    public void Unschedule()
    {
    }

    #endregion
}
