/*
 * A social bottom-bar button showing a connect-to-Facebook callout until it has been seen, a badge
 * with the message count, and a gold animation while messages are unseen or that callout is due.
 * Facebook sync, login, cached-request and bonus-lives events redraw it for its whole lifetime.
 * ClickAndOpenSendLives sets a static flag and clicks this tab through the bottom bar; once the
 * screen shows and its tween finishes, the send-lives list opens.
 */
using SharedCore;
using TMPro;
using UnityEngine;

public class MainMenuSocialButton : ButtonToogleMapBase
{
    [Header("Callout prefabs")]
    [Space]
    public GameObject ConnectToFacebook;
    public GameObject Messages;

    public TMP_Text MessagesCounter;

    public CalloutItem CalloutController;

    private static bool _openToSendLives = false;

    /// <summary>
    /// Stored on ApiManager.Instance, so every reader shares the value rather than this button
    /// holding it.
    /// </summary>
    public bool HaveSeenFBCallout
    {
        get
        {
            return ApiManager.Instance.HaveSeenFBCallout;
        }

        set
        {
            ApiManager.Instance.HaveSeenFBCallout = value;
        }
    }

    public bool IsVisibleConditionsMet()
    {
        return !HaveSeenFBCallout;
    }

    protected override void Awake()
    {
        base.Awake();

        Messenger.AddListener("FB.SyncEnd", MessagesChanged);
        Messenger.AddListener("FB.OnFacebookLoginSuccess", OnFacebookLoginSuccess);
        Messenger.AddListener("UserData.OnCachedRequestsAdded", MessagesChanged);
        Messenger.AddListener("BonusLivesUpdated", MessagesChanged);

        // A user already logged in never gets the connect callout.
        if (MonoService<FacebookAssistant>.Instance && MonoService<FacebookAssistant>.Instance.IsInitializedAndLoggedIn())
        {
            HaveSeenFBCallout = true;
        }

        // Built before the first UpdateCallout and UpdateButtonState calls, which both read it.
        CalloutController = new CalloutItem(IsVisibleForState, IsVisibleConditionsMet, ConnectToFacebook);
        UpdateCallout(true);

        UpdateButtonState(true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Messenger.RemoveListener("FB.SyncEnd", MessagesChanged);
        Messenger.RemoveListener("FB.OnFacebookLoginSuccess", OnFacebookLoginSuccess);
        Messenger.RemoveListener("UserData.OnCachedRequestsAdded", MessagesChanged);
        Messenger.RemoveListener("BonusLivesUpdated", MessagesChanged);
    }

    public override void UpdateVisuals()
    {
        base.UpdateVisuals();

        UpdateCallout(CalloutController.IsVisible());
        UpdateButtonState(CalloutController.IsVisible());
    }

    private void OnFacebookLoginSuccess()
    {
        HaveSeenFBCallout = true;
        MessagesChanged();
    }

    private void MessagesChanged()
    {
        MessagesDialog.ResetSeenValues();
        UpdateVisuals();
    }

    public override void OnClick()
    {
        base.OnClick();
        // Set after the base call returns, whether or not the base accepted the click.
        CharmKingRequestWrapper.RequestSource = FacebookRequestEventMonitor.FacebookRequestSource.SendLivesButton;
    }

    public override void OnScreenShown(string menuName)
    {
        base.OnScreenShown(menuName);

        if (IsThisScreen(menuName))
        {
            HaveSeenFBCallout = true;
            MessagesDialog.MarkMessagesAsSeen();

            // The flag is consumed here, before StartSendLives checks login, so a request made
            // while logged out is dropped.
            if (_openToSendLives)
            {
                _openToSendLives = false;
                StartSendLives();
            }
        }

        UpdateVisuals();
    }

    public void UpdateCallout(bool visible)
    {
        CalloutController.UpdateCallout();

        // The badge shows the count, e.g. 3 shows "3"; zero or less hides it.
        int messages = MessagesDialog.TotalMessages();

        if (messages > 0)
        {
            Messages.SetActive(true);
            MessagesCounter.text = messages.ToString();
        }
        else
        {
            Messages.SetActive(false);
        }
    }

    public void UpdateButtonState(bool visible)
    {
        ButtonAnimator.SetBool(_hastGoldStateName, IsGoldState());
    }

    /// <summary>
    /// Gold while any message is unseen or the connect callout has not been seen, regardless of the
    /// map state.
    /// </summary>
    public override bool IsGoldState()
    {
        return MessagesDialog.AnyUnseenMessages() || CalloutController.IsVisibleConditionsMet();
    }

    /// <summary>
    /// Opens the social tab; once its screen shows, the send-lives list opens too.
    /// </summary>
    public static void ClickAndOpenSendLives()
    {
        _openToSendLives = true;
        MainMenuBottomBarController.PerformClick(typeof(MainMenuSocialButton));
    }

    private void StartSendLives()
    {
        if (Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
        {
            // Opening waits for OnDialogTweenFinished; nothing happens when Facebook is not
            // initialized or not logged in.
            Messenger.AddListener<string>(DialogPanelTweenAnimation.OnDialogTweenFinished, OpenSendLives);
        }
    }

    private void OpenSendLives(string panelName)
    {
        // Ignores tween broadcasts from other panels and unsubscribes after the first match, so
        // the list opens once.
        if (panelName == AssociatedScreen)
        {
            SocialScreenDialog.OpenSendLives(true, FacebookRequestEventMonitor.FacebookRequestSource.SendLivesQuestDialog);
            Messenger.RemoveListener<string>(DialogPanelTweenAnimation.OnDialogTweenFinished, OpenSendLives);
        }
    }

    protected override void ChangeState()
    {
        Messenger.Broadcast(GetAssociatedState());
    }
}
