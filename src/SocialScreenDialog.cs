/*
 * Social panel that switches between a full-screen login view, the messages list, and a
 * connected-with-no-messages state, based on Facebook login and message count. While enabled,
 * Facebook and message events all go through OnFacebookStateChanged, which redraws the view and
 * marks messages as seen. Whether the panel opened with no login and no messages is captured only
 * on enable. Later redraws therefore never bring the full-screen login view back once the panel
 * opened in another state. Sending lives runs as a coroutine that waits for the request wrapper's
 * callback.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using SharedCore;

/// <summary> Wraps the SocialScreenDialog to add features in the future +add a dialog type in our dialog system to not have to explicitly use the Ui dialog panel type with this type </summary>
public class SocialScreenDialog : DialogPanelTweenAnimation
{
    /// <summary>
    /// Broadcasting this event runs OnSendLivesClicked on an enabled social screen.
    /// </summary>
    public const string RequestSendLivesMessage = "SocialScreenDialog.RequestSendLivesMessage";
    public MessagesDialog MessagesComponent;
    [Header("Social Screen")]
    [Space]
    public TMP_Text MessagesCounter;
    [Header("Roots")]
    public GameObject NoMessagesNoFBRoot;
    /// <summary> Container that holds the accept all button and the cell tiles </summary>
    public GameObject MessagesOrConnectedRoot;
    [Header("States")]
    public GameObject NoMessagesConnectedFB;
    [Header("Buttons")]
    public GameObject AcceptAllButton;
    public GameObject SendLivesButton;

    /// <summary>
    /// Captured only when UpdateVisual is called with true, which happens in OnEnable.
    /// </summary>
    bool _startedInFullScreenLoginDialog;


    /// <summary>
    /// True only with an existing, initialised Facebook service and a logged-in user.
    /// </summary>
    public static bool IsFBConnectedView()
    {
        return MonoService<FacebookAssistant>.HasInstance() && MonoService<FacebookAssistant>.Instance.Initialized && MonoService<FacebookAssistant>.Instance.IsInitializedAndLoggedIn();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Messenger.AddListener("FB.SyncEnd", OnFacebookStateChanged);
        Messenger.AddListener("FB.OnFacebookLoginFail", OnFacebookStateChanged);
        Messenger.AddListener("FB.OnFacebookLoginSuccess", OnFacebookStateChanged);
        Messenger.AddListener("BonusLivesUpdated", OnFacebookStateChanged);
        Messenger.AddListener("UserData.OnCachedRequestsAdded", OnFacebookStateChanged);
        Messenger.AddListener(RequestSendLivesMessage, OnSendLivesClicked);
        // Passing true recaptures the login-start flag each time the panel is enabled.
        UpdateVisual(isCheckIfStartedInLoginDialog: true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("FB.SyncEnd", OnFacebookStateChanged);
        Messenger.RemoveListener("FB.OnFacebookLoginFail", OnFacebookStateChanged);
        Messenger.RemoveListener("FB.OnFacebookLoginSuccess", OnFacebookStateChanged);
        Messenger.RemoveListener("BonusLivesUpdated", OnFacebookStateChanged);
        Messenger.RemoveListener("UserData.OnCachedRequestsAdded", OnFacebookStateChanged);
        Messenger.RemoveListener(RequestSendLivesMessage, OnSendLivesClicked);
    }

    /// <summary>
    /// Updates bonus lives in the messages component before redrawing, then marks messages as seen.
    /// </summary>
    protected void OnFacebookStateChanged()
    {
        MessagesComponent.BonusLivesUpdated();
        UpdateVisual(isCheckIfStartedInLoginDialog: false);
        MessagesDialog.MarkMessagesAsSeen();
    }

    public void UpdateVisual(bool isCheckIfStartedInLoginDialog)
    {
        int totalMessages = MessagesDialog.TotalMessages();
        bool fbConnected = IsFBConnectedView();
        bool anyMessages = totalMessages > 0;

        if (isCheckIfStartedInLoginDialog)
        {
            _startedInFullScreenLoginDialog = !fbConnected && !anyMessages;
        }

        UpdateVisual(fbConnected, anyMessages, totalMessages);
    }

    /// <summary>
    /// The full-screen login view needs no login, no messages and the login-start flag. For
    /// example, opening with neither sets the flag and shows the login root. If messages then
    /// arrive, the flag is still set but anyMessages is true, so the messages root appears with
    /// Accept All on.
    /// </summary>
    protected void UpdateVisual(bool fbConnected, bool anyMessages, int messagesAmount)
    {
        //Requesting a facebook or messages access? Show full screen login dialog
        bool fullScreenLogin = !fbConnected && !anyMessages && _startedInFullScreenLoginDialog;
        NoMessagesNoFBRoot.SetActive(fullScreenLogin);
        MessagesOrConnectedRoot.SetActive(!fullScreenLogin);

        NoMessagesConnectedFB.SetActive(!anyMessages && fbConnected);
        AcceptAllButton.SetActive(anyMessages);
        SendLivesButton.SetActive(fbConnected);
        MessagesCounter.text = messagesAmount.ToString();
    }


    public void OnAcceptAllClicked()
    {
        MessagesComponent.OnAcceptAllRequests();
    }

    public void OnSendLivesClicked()
    {
        // Hosts the coroutine on the wrapper singleton rather than on this dialog.
        MonoSingleton<CharmKingRequestWrapper>.Instance.StartCoroutine(SendLivesWaitForResponse());
    }

    /// <summary>
    /// Polls once per frame until the request callback reports how many lives were sent. OnLifeSent
    /// fires only for a positive count.
    /// </summary>
    IEnumerator SendLivesWaitForResponse()
    {
        bool wait = true;
        int livesSent = 0;

        if (MonoSingleton<CharmKingRequestWrapper>.Instance != null)
        {
            MonoSingleton<CharmKingRequestWrapper>.Instance.SendRequest(null, "life_gift", (int sentCount) =>
            {
                wait = false;
                livesSent = sentCount;
            });
        }
        //CKUP-3445 bug trap, occasional error
        else
        {
            Log.Warning("CKUP-3445 bug trap, SocialScreenDialog");
            wait = false;
        }

        //Wait for response from user
        while (wait)
        {
            yield return null;
        }

        if (livesSent > 0)
        {
            CharmKingRequestWrapper.OnLifeSent.Invoke(livesSent);
        }
    }

    /// <summary>
    /// Stores the friend-list option and request source in static fields before opening the dialog,
    /// passing the source as its integer value.
    /// </summary>
    public static void OpenSendLives(bool showFriendsWithoutApp, FacebookRequestEventMonitor.FacebookRequestSource requestSource)
    {
        SendLivesDialog.ShowFriendsWithoutApp = showFriendsWithoutApp;
        CharmKingRequestWrapper.RequestSource = requestSource;

        MonoSingleton<CharmKing>.Instance.OpenFBFriendRequiredDialog(string.Empty, (int)requestSource, null);
    }
}
