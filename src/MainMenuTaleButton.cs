/*
 * Bottom-bar tale button. It shows the player's scroll balance, keeps one tale callout object as a
 * child, drives the button animator, and on click sends the player to tale gameplay or the tales
 * hub through Messenger. The callout is the default prefab during the tutorial or pre-unlock, and
 * otherwise the prefab from the tale common data, swapped when a different one becomes loadable.
 * UpdateVisuals is the refresh point. Messenger events and OnScreenShown call it, and it refreshes
 * scrolls, then the callout, then the animator state. Finishing a tale is recorded in static
 * fields for code outside this class to read.
 */
using SharedCore;
using TMPro;
using UnityEngine;


public class MainMenuTaleButton : ButtonToogleMapBase
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened button.
    /// </summary>
    public static MainMenuTaleButton Instance;

    
    [Header("Scrolls")]
    [Space]
    public TMP_Text ScrollsCount;
    public GameObject ScrollHolderGameObject;

    [Header("Callouts")]
    [Space]
    public GameObject TaleCallout;
    public CalloutItem CalloutController;

    public AssetByGuidBundleReference DefaultCallout;
    /// <summary>
    /// Local offset given to each instantiated callout, 45 units up from the button's pivot.
    /// </summary>
    public Vector3 CalloutPosition = new Vector3(0f, 45f, 0f);
    /// <summary>
    /// Asset name of the last callout that instantiated, compared against to avoid re-instantiating
    /// the same prefab. It stays empty until the first success.
    /// </summary>
    private string _currentTalePrefab = string.Empty;

    [Header("Character Callout")]
    [Space]
    public GameObject SpecialCalloutText;
    /// <summary>
    /// Set by OnScreenShown and used to turn off the gold state while the tale screen is shown.
    /// </summary>
    protected bool _isOnTaleScreen;

    /// <summary>
    /// Set together with CompletedTaleId when a tale finishes, and not cleared in this class.
    /// </summary>
    public static bool IsTaleCompleteAnimation = false;
    public static int CompletedTaleId;

    /// <summary>
    /// Refreshes the manager's callout state before reading it. The result is true only when the
    /// manager exists, the feature is enabled, and the callout is active or the tutorial or
    /// pre-unlock callouts apply.
    /// </summary>
    public bool IsVisibleConditionsMet()
    {
        if (MonoService<TalesManager>.Instance)
        {
            MonoService<TalesManager>.Instance.UpdateCalloutState();
        }

        return MonoService<TalesManager>.Instance && MonoService<TalesManager>.Instance.FeatureEnabled && (MonoService<TalesManager>.Instance.IsTaleCalloutActive() || IsInTutorial() || MonoService<TalesManager>.Instance.CanShowPreUnlockCallouts());
    }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
            
        // TaleCallout may still be null here. TryToInstantiateCurrentTaleCallout fills it later
        // and hands it to the controller.
        CalloutController = new CalloutItem(IsVisibleForState, IsVisibleConditionsMet, TaleCallout);

        // not required because there is a listener to scrolls updates
        UpdateScrolls();

        UpdateButtonState(CalloutController.IsVisible());
        UpdateCallout();

        // These three listeners are removed in OnDestroy, so they still fire while the button is
        // disabled.
        Messenger.AddListener<int>("TalesManager.OnTaleWithIdFinished_IntParam", OnLoadFromTaleToHub);
        Messenger.AddListener("TalesManager.OnTalesDataAdded", UpdateVisuals);
        Messenger.AddListener(TalesManager.Events.OnScrollsAmountChanged, UpdateVisuals);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Enable-only listeners, removed again in OnDisable.
        Messenger.AddListener(TalesManager.Events.OnScrollsAmountChanged, UpdateVisuals);
        Messenger.AddListener("TalesManager.OnButtonCalloutStateChanged", UpdateVisuals);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Messenger.RemoveListener(TalesManager.Events.OnScrollsAmountChanged, UpdateVisuals);
        Messenger.RemoveListener("TalesManager.OnButtonCalloutStateChanged", UpdateVisuals);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Messenger.RemoveListener<int>("TalesManager.OnTaleWithIdFinished_IntParam", OnLoadFromTaleToHub);
        Messenger.RemoveListener("TalesManager.OnTalesDataAdded", UpdateVisuals);
        Messenger.RemoveListener(TalesManager.Events.OnScrollsAmountChanged, UpdateVisuals);
    }

    /// <summary>
    /// Broadcasts OnNonTaleScreenShown whenever the shown menu isn't this button's screen, then
    /// refreshes.
    /// </summary>
    public override void OnScreenShown(string menuName)
    {
        base.OnScreenShown(menuName);

        _isOnTaleScreen = IsThisScreen(menuName);
        if (!_isOnTaleScreen)
        {
            Messenger.Broadcast("MainMenuTaleButton.OnNonTaleScreenShown");
        }

        UpdateVisuals();
    }

    public bool IsInTutorial()
    {
        return MonoService<TalesManager>.Instance && MonoService<TalesManager>.Instance.IsMapTutorialActive() && MonoService<TalesManager>.Instance.IsTalesFeatureActive();
    }

    /// <summary>
    /// The Odin attribute adds an inspector button that calls this method.
    /// </summary>
    [Sirenix.OdinInspector.Button("UpdateVisuals")]
    public override void UpdateVisuals()
    {
        base.UpdateVisuals();

        UpdateScrolls();
        UpdateCallout();
        UpdateButtonState(CalloutController.IsVisible());
    }

    /// <summary>
    /// Refreshes the manager's callout state, makes sure the right prefab is instantiated, then
    /// lets the controller update visibility.
    /// </summary>
    public override void UpdateCallout()
    {
        base.UpdateCallout();

        if (MonoService<TalesManager>.Instance)
        {
            MonoService<TalesManager>.Instance.UpdateCalloutState();
        }
        TryToInstantiateCurrentTaleCallout();
        CalloutController.UpdateCallout();
    }

    /// <summary>
    /// During the tutorial or pre-unlock, it creates the default callout only when none exists and
    /// keeps any existing one. Otherwise it keeps the existing callout while the new prefab's
    /// bundle isn't loaded or the asset name is unchanged. For example, with "A" shown and the data
    /// naming a loaded "B", it destroys A and instantiates B, and _currentTalePrefab becomes "B".
    /// </summary>
    private void TryToInstantiateCurrentTaleCallout()
    {
        if (MonoService<TalesManager>.Instance == null)
        {
            Debug.LogError("TalesManager.Instance == null can't instantiate tales callout");
            return;
        }

        if (IsInTutorial() || MonoService<TalesManager>.Instance.CanShowPreUnlockCallouts())
        {
            if (TaleCallout == null)
            {
                TaleCallout = InstantiateCallout(DefaultCallout);
                CalloutController.CalloutGo = TaleCallout;

                Debug.LogFormat("<color=#FF69B4> LoadDefaultPetinuaCallout </color>");
            }

            return;
        }

        TaleCommonData calloutCommonData = MonoService<TalesManager>.Instance.GetTaleCommonData(-1);
        if (calloutCommonData == null)
        {
            Debug.LogWarning("GetTaleCommonData returned null");
            return;
        }

        if (calloutCommonData.CalloutPrefab == null)
        {
            Log.Error("Unable to instantiate Tale callout taleData.CalloutPrefab is null");
            return;
        }

        if (TaleCallout)
        {
            //If the assetBundle is not loaded yet keep the current callout
            if (!ContentAssistant.main.IsAssetBundleLoaded(calloutCommonData.CalloutPrefab.AssetBundleName))
            {
                return;
            }

            //Is Already instantiated
            if (calloutCommonData.CalloutPrefab.AssetName == _currentTalePrefab)
            {
                return;
            }

            //needs to change the prefab because another one was loaded
            Destroy(TaleCallout.gameObject);
            TaleCallout = null;
        }

        TaleCallout = InstantiateCallout(calloutCommonData.CalloutPrefab);
        CalloutController.CalloutGo = TaleCallout;
        CalloutController.UpdateCallout();
    }

    /// <summary>
    /// On success it records the asset name, leaves the instance inactive and parents it to the
    /// button at CalloutPosition with unit scale. On failure it logs and returns null, leaving
    /// _currentTalePrefab unchanged.
    /// </summary>
    private GameObject InstantiateCallout(AssetByGuidBundleReference reference)
    {
        GameObject instance = ContentAssistant.main.LoadAndInstantiateResource(reference, null, null);
        if (instance)
        {
            _currentTalePrefab = reference.AssetName;
            
            instance.SetActive(false);
            // The parent setter keeps the world position, and the next line then replaces it with
            // the local offset.
            instance.transform.parent = transform;
            instance.transform.localPosition = CalloutPosition;
            instance.transform.localScale = Vector3.one;
        }
        else
        {
            Log.Error("Unable to instantiate Tale callout");
        }
        return instance;
    }

    /// <summary> Returns whether a tale has started </summary>
    public bool HasTaleStarted()
    {
        return MonoService<TalesManager>.Instance && MonoService<TalesManager>.Instance.HasTaleStarted();
    }
    /// <summary>
    /// Does nothing while a tale is playing, inside the tales hub, or not clickable. In pre-unlock
    /// with a callout and special text, it only reveals that text and doesn't navigate. Otherwise
    /// it navigates only when the tales feature is active.
    /// </summary>
    public override void OnClick()
    {
        if (MainMenuBottomBarController.CheckShowNewTaleBlockFlow())
        {
            Debug.LogError(" // TODO: implement ShowNewTaleAnnouncement callback event, etc... ");
            return;
        }

        if (MonoService<TalesManager>.Instance == null)
        {
            Debug.LogError("TalesManager.Instance == null can't go to tales");
            return;
        }

        if ((MonoService<TalesManager>.Instance != null && MonoService<TalesManager>.Instance.IsPlayingTale) || TalesManager.IsInTalesHub || !IsClickable())
        {
            return;
        }

        //If the callout Can Show Pre-Unlock, it should instantly Update the Character Callout for better experience
        if (MonoService<TalesManager>.Instance.CanShowPreUnlockCallouts() && TaleCallout && SpecialCalloutText)
        {
            SpecialCalloutText.SetActive(true);
        }
        else if (MonoService<TalesManager>.Instance.IsTalesFeatureActive())
        {
            OnTaleButtonClicked();
        }
    }

    /// <summary>
    /// Runs the base click before the manager check. It then requests gameplay when
    /// CanShowTaleGameplay is true, and the tales hub otherwise.
    /// </summary>
    public void OnTaleButtonClicked()
    {
        base.OnClick();

        if (MonoService<TalesManager>.Instance == null)
        {
            Debug.LogError("TalesManager.Instance == null can't go to tales");
            return;
        }

        if (MonoService<TalesManager>.Instance.CanShowTaleGameplay())
        {
            Messenger.Broadcast(MessengerEvents.TalesManager.OnGoToTaleGameplayRequested);
        }
        else
        {
            Messenger.Broadcast("MainMenuTaleButton.BottomBarTalesHubClick");
            Messenger.Broadcast(MessengerEvents.TalesManager.OnGoToTalesHubRequested);
        }
    }
    
    public override bool IsClickable()
    {
        return base.IsClickable() && !MainMenuBottomBarController.CheckShowNewTaleBlockFlow();
    }

    /// <summary>
    /// Only records the finished tale id, through the static fields.
    /// </summary>
    private void OnLoadFromTaleToHub(int taleId)
    {
        IsTaleCompleteAnimation = true;
        CompletedTaleId = taleId;
    }

    /// <summary>
    /// In pre-unlock the animator state is -1 with gold off. Otherwise the state is 1 when toggled
    /// and 0 when not, and gold comes from IsGoldState.
    /// </summary>
    public void UpdateButtonState(bool visible)
    {
        if (MonoService<TalesManager>.Instance && MonoService<TalesManager>.Instance.CanShowPreUnlockCallouts())
        {
            ButtonAnimator.SetInteger(_hashStateName, -1);
            ButtonAnimator.SetBool(_hastGoldStateName, false);
        }
        else
        {
            ButtonAnimator.SetInteger(_hashStateName, isToogled ? 1 : 0);
            ButtonAnimator.SetBool(_hastGoldStateName, IsGoldState());
        }
    }

    /// <summary>
    /// Gold needs the callout conditions to be met while another screen is shown.
    /// </summary>
    public override bool IsGoldState()
    {
        return !_isOnTaleScreen && CalloutController.IsVisibleConditionsMet();
    }

    #region Scrolls

    /// <summary>
    /// Leaves the UI unchanged if either manager is missing. The count text always shows the
    /// balance, but the holder appears only above zero, so a balance of 0 sets "0" with the holder
    /// hidden.
    /// </summary>
    public void UpdateScrolls()
    {
        if (!MonoService<TalesManager>.Instance || !MonoSingleton<ApiManager>.Instance)
        {
            return;
        }
        bool scrollHolderActive = MonoSingleton<ApiManager>.Instance.ScrollBalance > 0;
        ScrollsCount.text = MonoSingleton<ApiManager>.Instance.ScrollBalance.ToString();
        ScrollHolderGameObject.SetActive(scrollHolderActive);
    } 

    #endregion
}
