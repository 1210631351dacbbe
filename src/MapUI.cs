/*
 * Holds the map screen's UI: it publishes itself as MapUI.main, spawns region UI prefabs into a
 * required container and shows a sync icon while any Facebook sync is active. Enabling the object
 * or regaining focus refreshes the icon and broadcasts MapUiEnabledEvent; a sync start message
 * also refreshes the icon. The updateSync handle ties UpdateSyncIcon to its watcher coroutine.
 */
using System.Collections;

using SharedCore;
using UnityEngine;
using UnityEngine.UI;

public class MapUI : MonoBehaviour
{
    public const string MapUiEnabledEvent = "MapUI.MapUiEnabledEvent";

    [SerializeField, Sirenix.OdinInspector.Required] private GameObject _regionUiContainer;

    /// <summary>
    /// Only the prefab copy is used by HideCurrentRegion; the button copy is just kept.
    /// </summary>
    private GameObject _regionUISpawnedPrefab;
    private GameObject _regionUISpawnedButton;

    public GameObject syncIcon;
    public GameObject RoyalTournamentButton;
    [HideInInspector]
    public UnityEngine.UI.Image seMapBackgroundImage;

    public static MapUI main = null;

    [SerializeField] private GameObject dynamicSaleButtonTemplate;


    private Coroutine updateSync;

    private void Awake()
    {
        // The last MapUI to wake becomes the static instance.
        main = this;
        FBBridge.CullExcessiveMessages();
        Messenger.AddListener("FB.SyncBegin", UpdateSyncIcon);
        
    }

    void OnEnable()
    {
        // Disabling the object stops its coroutines, so a leftover handle would block a new
        // watcher. Clearing it lets Refresh start one.
        updateSync = null;
		Refresh();
        Messenger.Broadcast("MessengerEvents.UIOnMapUIShown");
	}


    /// <returns>The instantiated object</returns>
    public GameObject InsertRegionUI(GameObject prefab)
    {
        _regionUISpawnedPrefab = InstantiateAndSpawnPrefab(prefab);
        return _regionUISpawnedPrefab;
    }

    public GameObject InsertRegionButton(GameObject prefab)
    {
        _regionUISpawnedButton = InstantiateAndSpawnPrefab(prefab);
        return _regionUISpawnedButton;
    }

    private GameObject InstantiateAndSpawnPrefab(GameObject prefab)
    {

        // Logs and returns null when spawning fails; otherwise the new child is pinned to anchored
        // position (0, 0).
        GameObject regionUIObj = _regionUiContainer.InstantiateChild(prefab, false, true, true, true);
        if (regionUIObj == null)
        {
            Debug.LogError("Can't spawn prefab");
            return null;

        }

        // Setup transform:
        RectTransform regionUIBackgroundImageRectTransform = regionUIObj.GetComponent<RectTransform>();
        if (regionUIBackgroundImageRectTransform)
        {
            regionUIBackgroundImageRectTransform.anchoredPosition = new Vector2(0, 0);
        }

        return regionUIObj;
    }

    public Transform GetRegionUIRoot()
    {
        return _regionUiContainer.transform;
    }

    public void RemoveCurrentRegionUI()
    {
        _regionUiContainer.KillChildren();
    }

    public void HideCurrentRegion()
    {
        if (_regionUISpawnedPrefab != null)
        {
            _regionUISpawnedPrefab.SetActive(false);
        }
    }


    public void OnApplicationFocus(bool focus)
    {
        if (focus)
            Refresh();
	}

	public void Refresh()
	{
        UpdateSyncIcon();
        Messenger.Broadcast(MapUiEnabledEvent);
	}

    public void RemoveSEMapBackground()
    {
        if (seMapBackgroundImage == null)
        {
            return;
        }

        // Dropping the sprite reference first lets UnloadUnusedAssets release its texture.
        seMapBackgroundImage.sprite = null;
        Resources.UnloadUnusedAssets();
    }

    public bool ShowMapButtonCallouts()
	{
		// Callouts are hidden only while the quest dialog is the current dialog.
		return (UIAssistant.main.CurrentDialog == null || UIAssistant.main.CurrentDialog.Name != "QuestDialog");
	}

    void UpdateSyncIcon()
    {
        bool active = MonoService<FacebookAssistant>.Instance.ActiveSyncCount> 0;
        syncIcon.SetActive(active);
        // Only one watcher routine runs at a time, and none starts while the map is inactive or
        // no sync runs (a routine that ends at once would leave its finished handle set).
        if (active && updateSync == null && gameObject.activeInHierarchy)
        {
            updateSync = StartCoroutine(UpdateSyncIconRoutine());
        }
    }

    IEnumerator UpdateSyncIconRoutine()
    {
        if (MonoService<FacebookAssistant>.Instance.ActiveSyncCount > 0)
        {
            syncIcon.SetActive(true);

            while (MonoService<FacebookAssistant>.Instance.ActiveSyncCount > 0)
            {
                yield return null;
            }

            // Once no sync remains, the handle is cleared so a new sync can start a fresh watcher
            // while this one plays the outro.
            Animator syncAnimator = syncIcon.GetComponent<Animator>();
            syncAnimator.SetBool("Outro", true);
            updateSync = null;

            // Waits for the animator to enter the outro state and then to stop playing, ending
            // early if the icon is deactivated.
            if (syncAnimator != null && syncAnimator.isPlaying())
            {
                while (syncAnimator.gameObject.activeSelf && !syncAnimator.GetCurrentAnimatorStateInfo(0).IsName("outro"))
                {
                    yield return null;
                }
            }

            while (syncAnimator.gameObject.activeSelf && syncAnimator != null && syncAnimator.isPlaying())
            {
                yield return null; //wait until done
            }
        }
        updateSync = null;
    }
}
