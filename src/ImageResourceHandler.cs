/*
 * Loads a prefab from Resources by path and instantiates it through this GameObject. Loading is
 * synchronous on enable, or asynchronous when a Messenger load message arrives. An unload message,
 * or disabling with UnloadOnDisable set, destroys the instance. The pending async load is held in
 * _initialize and the instance in _loadedContents, and both load paths check _loadedContents, so a
 * second load never replaces an existing instance. After either load, Initialize renames the
 * instance, rebinds this object's Animator and copies this RectTransform's size onto it.
 */
using System.Collections;
using SharedCore;
using UnityEngine;

public class ImageResourceHandler : MonoBehaviour
{
    public string ResourceWithImage;
    public string MessageToLoad;
    public string MessageToUnload;

    public bool UnloadOnDisable;

    private Coroutine _initialize;

    private GameObject _loadedContents;

    protected bool _listenersAdded = false;

    /// <summary>
    /// Listeners are added here and removed only in OnDestroy, so messages still load or unload
    /// while the component is disabled.
    /// </summary>
    private void Awake()
    {
        if (!string.IsNullOrEmpty(MessageToLoad))
        {
            Messenger.AddListener(MessageToLoad, AsyncContentLoad);
        }
        if (!string.IsNullOrEmpty(MessageToUnload))
        {
            Messenger.AddListener(MessageToUnload, UnloadAsset);
        }
    }

    private void OnDestroy()
    {
        if (!string.IsNullOrEmpty(MessageToLoad))
        {
            Messenger.RemoveListener(MessageToLoad, AsyncContentLoad);
        }
        if (!string.IsNullOrEmpty(MessageToUnload))
        {
            Messenger.RemoveListener(MessageToUnload, UnloadAsset);
        }
    }

    /// <summary>
    /// With a load message configured, loading waits for that message instead of happening on
    /// enable.
    /// </summary>
    private void OnEnable()
    {
        if (string.IsNullOrEmpty(MessageToLoad))
        {
            this.SyncContentLoad();
        }
    }

    void OnDisable()
    {
        if (UnloadOnDisable)
        {
            UnloadAsset();
        }
    }

    public void AsyncContentLoad()
    {
        if (_loadedContents == null)
        {
            ResourceRequest result = Resources.LoadAsync<GameObject>(ResourceWithImage);
            // The coroutine runs on CoroutineExecutor.Instance rather than on this component, so
            // CancelAsyncLoad has to stop it through that same instance.
            _initialize = CoroutineExecutor.Instance.StartCoroutine(WaitForLoadThenInstantiate(result));
        }
    }

    public void SyncContentLoad()
    {
        if (_loadedContents == null)
        {
            // Stops any pending async load first; its coroutine would otherwise keep polling a
            // request whose result is no longer needed.
            this.CancelAsyncLoad();
            _loadedContents = this.gameObject.LoadFromPrefab(Resources.Load<GameObject>(ResourceWithImage));
            if (_loadedContents)
            {
                _loadedContents.SetActive(true);
                this.Initialize();
            }
        }
    }

    public void UnloadAsset()
    {
        this.CancelAsyncLoad();

        if (_loadedContents)
        {
            Destroy(_loadedContents);
            _loadedContents = null;
        }
    }

    private IEnumerator WaitForLoadThenInstantiate(ResourceRequest result)
    {
        while (!result.isDone)
        {
            yield return null;
        }

        // Checked again after the wait, because SyncContentLoad may have created the instance in
        // the meantime.
        if (_loadedContents == null)
        {
            _loadedContents = this.gameObject.LoadFromPrefab(result.asset as GameObject);
            if (_loadedContents)
            {
                _loadedContents.SetActive(true);
                this.Initialize();
            }
        }

        _initialize = null;
    }

    private void CancelAsyncLoad()
    {
        if (_initialize != null)
        {
            CoroutineExecutor.Instance.StopCoroutine(_initialize);
            _initialize = null;
        }
    }
    
    private void Initialize()
    {
       if (_loadedContents)
        {
            // Strips a "(Clone)" suffix, so "Gallery(Clone)" becomes "Gallery".
            int idx = _loadedContents.name.IndexOf("(Clone)");
            if (idx > -1)
            {
                _loadedContents.name = _loadedContents.name.Substring(0, idx);
            }

            Animator animator = this.GetComponent<Animator>();
            if (animator)
            {
                // Rebinding lets the Animator on this object pick up the newly added hierarchy.
                animator.Rebind();
            }

            RectTransform galRec = this.GetComponent<RectTransform>();
            if (galRec)
            {
                RectTransform contentRec = _loadedContents.GetComponent<RectTransform>();
                if (contentRec)
                {
                    contentRec.sizeDelta = galRec.sizeDelta;
                }
            }
        }
    }
}
