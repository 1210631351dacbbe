/*
 * Connects a UI RawImage to the shared render-to-texture assistant: it asks the assistant to load
 * a model, points the image at the assistant's current render texture, and forwards pointer drags
 * so the model can be spun. A static table shared by every requester counts the renders of each
 * spawned model. The assistant registers a model when it instantiates one and asks for deletion
 * when it swaps it out, and the model is destroyed only when its count reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClaudeRenderRequester : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Reference-count entry for one rendered GameObject; Renderers starts at 0 and rises once per
    /// registration.
    /// </summary>
    private class ClaudeRenderRequest
    {
        public string ClaudeId;
        public GameObject ClaudeGameObject;
        public int Renderers;

        public ClaudeRenderRequest(string claudeId, GameObject renderedGo)
        {
            ClaudeId = claudeId;
            ClaudeGameObject = renderedGo;
        }

        public void AddRenderer ()
        {
            Renderers++;
        }

        /// <summary>
        /// Returns true only once the count falls to zero or below, e.g. two registrations then two
        /// removals give 1 then 0, and only the second call returns true.
        /// </summary>
        public bool RemoveRenderer()
        {
            Renderers--;
            
            if (Renderers <= 0)
                return true;

            return false;
        }
    }

    [Tooltip("request 'current' (claude) render texture on enabling of this object (IF AVAILABLE)")]

    public bool requestCurrentRenderTextureOnEnable;

    [Tooltip("TEST/EDITOR-ONLY Load default test Claude")]
    public bool requestTestClaudeRenderOnEnable;

    [Tooltip("the target RawImage Ui for the render texture")]
    public RawImage targetUiRawImage;

    public float customXRotateRequest;

    public float customYoffsetRequest;

    [Tooltip("disable this named object in child hierarchy")]
    public string objectNameDisable = "shadow";

    [Header("Custom request variables")]
    [Space]
    public float customScaleRequest = 1f;

    [Tooltip("Set to True if you want touch control to drag and rotate the render object in this image (NOT YET IMPLEMENTED)")]
    public bool dragToRotateClaude = true;

    [Space]
    public bool requestNow;

    public string requestNowName = "Claude_JestersHat";

    /// <summary>
    /// Static, so every requester and the assistant share one count per rendered GameObject, keyed
    /// by the instance itself.
    /// </summary>
    private static Dictionary<GameObject, ClaudeRenderRequest> _renderReferenceCount = new Dictionary<GameObject, ClaudeRenderRequest>();

    void OnEnable()
    {
        if (requestCurrentRenderTextureOnEnable)
        {
            GetRenderTextureRef();
        }

        // A RawImage only receives the drag callbacks below when it is a raycast target.
        if (dragToRotateClaude && targetUiRawImage)
        {
            targetUiRawImage.raycastTarget = true;
        }
    }

    void Update()
    {
        if (requestNow)
        {
            requestNow = false;
            GetObjectNow();

        }
    }

    public void GetObjectNow(string requestName = "")
    {
        if (string.IsNullOrEmpty(requestName))
        {
            requestName = requestNowName;
        }

        var prefab = MonoService<ClaudeStateController>.Instance.GetClaudeCompletePrefabWithStyleId(requestName);

        if (prefab != null)
        {
            // useInstantiated is true here, so the assistant uses this object directly instead of
            // cloning it and does not register it in the reference table.
            var test = SetupRenderClaude(requestName, prefab, true, true, ClaudeRenderAssistant.RenderSize.large, true);
        }

        GetRenderTextureRef();
    }


    public void GetRenderTextureRef()
    {
        if (MonoSingleton<ClaudeRenderAssistant>.Instance == null)
        {
            Log.Error("GetRenderTextureRef() ClaudeRenderAssistant is not setup yet");

            return;
        }

        if (targetUiRawImage == null)
        {
            Log.Warning("ClaudeRenderRequester targetUiRawImage is null, auto-finding, but you should set this up manually, gameObject: " + gameObject.name);
            targetUiRawImage = GetComponent<RawImage>();
        }

        if (targetUiRawImage != null)
        {
            // Only the reference is stored, so if the assistant later builds a new texture for a
            // size change, this image keeps the old one until this runs again.
            targetUiRawImage.texture = MonoSingleton<ClaudeRenderAssistant>.Instance.GetRenderTextureReference();
        }
        else
        {
            Log.Error("ClaudeRenderRequester targetUiRawImage null ref, have you setup all variables in the component on GameObject: " + gameObject.name);
        }
    }

    public void EnableRenderCam(bool yesNo, bool freeAll = false)
    {
        if (MonoSingleton<ClaudeRenderAssistant>.Instance != null)
        {
            MonoSingleton<ClaudeRenderAssistant>.Instance.EnableRenderCam(yesNo, freeAll);
        }
    }

    public static void RegisterClaudeRenderer(string claudeId, GameObject claudePrefab)
    {
        // The first registration creates the entry, and every call including the first adds one,
        // so a single registration leaves the count at 1.
        if (!_renderReferenceCount.ContainsKey(claudePrefab))
        {
            var claudeRenderRequest = new ClaudeRenderRequest(claudeId, claudePrefab);
            _renderReferenceCount.Add(claudePrefab, claudeRenderRequest);
        }
        
        _renderReferenceCount[claudePrefab].AddRenderer();
    }
    
    /// <summary>
    /// An object that was never registered, such as one passed with useInstantiated, is neither
    /// counted nor destroyed here, and the call returns false.
    /// </summary>
    public static bool RequestClaudeDelete(GameObject claudePrefab)
    {
        if(_renderReferenceCount.ContainsKey(claudePrefab))
        {
            var renderRequest = _renderReferenceCount[claudePrefab];
            if (renderRequest.RemoveRenderer())
            {
                Destroy(claudePrefab);
                return _renderReferenceCount.Remove(claudePrefab);
            }
        }

        return false;
    }
    

    public GameObject SetupRenderClaude(string currentClaudeId, GameObject newPrefab, bool enableNow, bool playUiIdle, ClaudeRenderAssistant.RenderSize sz = ClaudeRenderAssistant.RenderSize.noChange, bool useInstantiated = false)
    {
        if (MonoSingleton<ClaudeRenderAssistant>.Instance == null)
        {
            Log.Error("SetupRenderClaude() ClaudeRenderAssistant is not setup yet");

            return null;
        }

        // Offset, tilt, scale and the child name to hide come from this requester's inspector
        // fields, so each UI slot can frame the same model differently.
        var ret = MonoSingleton<ClaudeRenderAssistant>.Instance.ChangeRenderObject(currentClaudeId, newPrefab, playUiIdle, sz, customYoffsetRequest, customXRotateRequest, customScaleRequest,
            objectNameDisable, useInstantiated);

        if (ret == null)
        {
            Log.Error("SetupRenderClaude() failed :(");

            return null;
        }

        // Fetched again because ChangeRenderObject may have created a new render texture for a
        // different size.
        GetRenderTextureRef();

        if (enableNow)
        {
            EnableRenderCam(true, false);
        }

        return ret;

    }


    /// <summary>
    /// The shared assistant negates delta.x and turns it into spin around the world up axis in its
    /// Update.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!dragToRotateClaude)
            return;

        MonoSingleton<ClaudeRenderAssistant>.Instance.HandleDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!dragToRotateClaude)
            return;
        
        MonoSingleton<ClaudeRenderAssistant>.Instance.HandleDragStart(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragToRotateClaude)
            return;
        
        MonoSingleton<ClaudeRenderAssistant>.Instance.HandleDragEnd(eventData);
    }
}
