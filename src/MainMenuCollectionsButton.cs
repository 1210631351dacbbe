/*
 * Implements the bottom-bar button for the collections section. It drives three callouts and the
 * button animator from style and level-up state, and chooses which screen to open on click.
 * Callout precedence is set by the predicates: the purchase callout requires both other callouts
 * hidden, and the new-style callout requires the level-up callout hidden. Visuals refresh when a
 * screen is shown and on the messenger events registered in OnEnable and removed in OnDisable.
 * Every click, locked or not, broadcasts the message CollectionsMapTutorial waits for.
 */
using TMPro;
using UnityEngine;
public class MainMenuCollectionsButton : ButtonToogleMapBase
{
    [Header("Callouts")]
    [SerializeField]
    GameObject CalloutNewStyle;
    [SerializeField]
    GameObject CalloutNewLevelUpgrade;
    [SerializeField]
    GameObject CalloutPurchaseAvailable;

    CalloutItem _newCalloutController;
    CalloutItem _newLevelCalloutController;
    CalloutItem _purchaseAvailableCalloutController;
    [Header("Locked callouts")]
    public GameObject _buttonLockedCallout;
    /// <summary>
    /// Used as both the lookup key and the fallback text; its "{0}" is replaced with the unlock
    /// level in OnClick.
    /// </summary>
    public string SpecialCalloutTextI2Key = "##Reach Level {0} to unlock Collections!##";
    public TMP_Text SpecialoCalloutTextLabel;

    [Header("States")]
    [SerializeField]
    GuidReference _collectiosScreen;
    [SerializeField]
    GuidReference _levelUpUpgradeScreen;
    /// <summary>
    /// While false, ChangeState opens the collections screen whenever that reference is set,
    /// bypassing the level-up screen.
    /// </summary>
    public bool IsTransitionIntoLevelUpgradeScreenSupported = false;

    protected override void Awake()
    {
        base.Awake();

        // IsNewCalloutVisible and IsPurchaseCalloutVisible query the controllers' IsVisible, which
        // is how precedence between the callouts is enforced.
        _newLevelCalloutController = new CalloutItem(IsVisibleForState, IsLevelUpState, CalloutNewLevelUpgrade);
        _newCalloutController = new CalloutItem(IsVisibleForState, IsNewCalloutVisible, CalloutNewStyle);        
        _purchaseAvailableCalloutController = new CalloutItem(IsVisibleForState, IsPurchaseCalloutVisible, CalloutPurchaseAvailable);

        // Sets the animator state once at startup, before any message arrives.
        UpdateButtonState();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The same delegates are removed in OnDisable, so a disabled button receives none of these
        // messages.
        SharedCore.Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, UpdateVisuals);
        SharedCore.Messenger.AddListener("NewStyleRewarded", UpdateVisuals);
        SharedCore.Messenger.AddListener("NewStyleEquipped", UpdateVisuals);
        SharedCore.Messenger.AddListener("MessengerEvents.LevelUpManager.OnUpgradeReceived", UpdateVisuals);
        SharedCore.Messenger.AddListener("ApiManager.OnCherryAmountChanged", UpdateVisuals);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, UpdateVisuals);
        SharedCore.Messenger.RemoveListener("NewStyleRewarded", UpdateVisuals);
        SharedCore.Messenger.RemoveListener("NewStyleEquipped", UpdateVisuals);
        SharedCore.Messenger.RemoveListener("MessengerEvents.LevelUpManager.OnUpgradeReceived", UpdateVisuals);
        SharedCore.Messenger.RemoveListener("ApiManager.OnCherryAmountChanged", UpdateVisuals);
    }

    public override void OnScreenShown(string menuName)
    {
        base.OnScreenShown(menuName);
        UpdateVisuals();
    }

    public override bool IsGoldState()
    {
        // Gold requires both the level callout's visibility conditions and a claimable upgrade.
        return _newLevelCalloutController.IsVisibleConditionsMet() && IsLevelUpState();
    }

    bool IsNewStyleState()
    {
        return StylesAssistant.HasInstance() && StylesAssistant.Instance.AnyNewStyles();
    }

    bool IsLevelUpState()
    {
        return MonoService<LevelUpManager>.HasInstance() && MonoService<LevelUpManager>.Instance.IsUpgradeClaimable();
    }

    bool IsNewCalloutVisible()
    {
        // Suppressed while the level-up callout is visible, even when new styles exist.
        return IsNewStyleState() && !_newLevelCalloutController.IsVisible();
    }

    bool IsPurchaseCalloutVisible()
    {
        bool purchaseAvailable = StylesAssistant.HasInstance() && StylesAssistant.Instance.IsAnyStyleAvailableForPurchase();
        // Purchase is shown only when a style is purchasable and neither of the other two callouts
        // is visible.
        bool calloutsIsHidden = !_newLevelCalloutController.IsVisible() && !_newCalloutController.IsVisible();
        return purchaseAvailable && calloutsIsHidden;
    }

    public override void UpdateCallout()
    {
        _newCalloutController.UpdateCallout();
        _newLevelCalloutController.UpdateCallout();
        _purchaseAvailableCalloutController.UpdateCallout();
    }

    public override void UpdateVisuals()
    {
        base.UpdateVisuals();
        UpdateCallout();
        UpdateButtonState();
    }

    protected override void ChangeState()
    {
        // With transitions unsupported and the collections reference set, this branch always wins.
        // If that reference is null, the level-up check below still runs and can open the upgrade
        // screen.
        if (!IsTransitionIntoLevelUpgradeScreenSupported && _collectiosScreen != null)
        {
            GameFlowAssistant.RequestStateChange(_collectiosScreen.Id);
        }
        // Check if we have a LevelUp upgrade
        else if (IsLevelUpState())
        {
            if (_levelUpUpgradeScreen != null)
            {
                GameFlowAssistant.RequestStateChange(_levelUpUpgradeScreen.Id);
            }
            else
            {
                Debug.LogError("_levelUpUpgradeScreen == null");
            }
        }
        else
        {
            if (_collectiosScreen != null)
            {
                GameFlowAssistant.RequestStateChange(_collectiosScreen.Id);
            }
            else
            {
                Debug.LogError("_collectiosScreen == null");
            }
        }
    }

    public void UpdateButtonState()
    {
        // A missing StylesAssistant is treated as locked.
        bool IsUnllocked = StylesAssistant.Instance && StylesAssistant.Instance.IsUnlocked;

        // Locked takes priority over toggled; Active is used only when unlocked and toggled.
        ButtonToogleState _state;
        if (!IsUnllocked)
            _state = ButtonToogleState.Locked;
        else if (isToogled)
            _state = ButtonToogleState.Active;
        else
            _state = ButtonToogleState.Unlocked;

        ButtonAnimator.SetInteger(_hashStateName, (int)_state);
        ButtonAnimator.SetBool(_hastGoldStateName, IsGoldState());
    }

    public override void OnClick()
    {
        bool IsUnllocked = StylesAssistant.Instance && StylesAssistant.Instance.IsUnlocked;
        if (!IsUnllocked)
        {
            if (_buttonLockedCallout)
            {
                _buttonLockedCallout.SetActive(true);
            }
            if (SpecialoCalloutTextLabel)
            {
                string text = I2.Loc.LocalizationManager.GetTermTranslation(SpecialCalloutTextI2Key, SpecialCalloutTextI2Key);
                // For an unlock level of 10, "{0}" in the translated text becomes "10".
                text = text.Replace("{0}", MonoService<StylesAssistant>.Instance.GetUnlockLevel().ToString());
                SpecialoCalloutTextLabel.text = text;
            }
        }
        else
        {
            base.OnClick();
        }

        // Broadcast after either branch, so a locked click still advances a waiting tutorial.
        SharedCore.Messenger.Broadcast("MessengerEvents.LevelUpManager.OnMainMenuCollectionsButtonPressed");
    }
}
