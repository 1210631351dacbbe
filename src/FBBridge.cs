using System.Collections;
using SharedCore;
using UnityEngine;

/// <summary>
/// Signs the player in with Facebook, with or without the sign-in dialog first: the Facebook SDK
/// logs the player in, its session is linked to the player's TG account, and the player's profile
/// and friends are loaded. A failed log-in fails the sign-in. Either outcome is announced
/// (FB.OnFacebookLoginSuccess, FB.OnFacebookLoginFail).
/// </summary>
public class FBBridge : MonoSingleton<FBBridge>
{
    public enum DialogStatus
    {
        None,
        Accepted,
        Cancelled
    }

    public const string SignInDialogName = "FBConnectDialog";
    private const int MaxCachedMessages = 50;

    /// <summary>
    /// True while app requests are being sent.
    /// </summary>
    public static bool TransferInProgress;

    /// <summary>
    /// Set by a flow that opens its own dialog after the sign-in, so that the next sign-in does
    /// not take the player back to the map.
    /// </summary>
    public static bool SkipReturnToMap;

    public DialogStatus SignInDialogStatus;

    public bool TryingToSignIn { get; private set; }

    /// <summary>
    /// Keeps the newest MaxCachedMessages app requests of the player.
    /// </summary>
    public static void CullExcessiveMessages()
    {
        if (!ApiManager.HasInstance())
        {
            return;
        }
        var requests = MonoSingleton<ApiManager>.Instance.UserData.cachedRequests;
        if (requests.Count > MaxCachedMessages)
        {
            requests.RemoveRange(0, requests.Count - MaxCachedMessages);
        }
    }

    /// <summary>
    /// Shows the sign-in dialog and signs in if the player accepts.
    /// </summary>
    public void SignIn(int source)
    {
        StartCoroutine(SignInWithDialogRoutine(source));
    }

    public void SignInNoDialog(int source)
    {
        StartCoroutine(SignInRoutine(source, true));
    }

    private IEnumerator SignInWithDialogRoutine(int source)
    {
        SignInDialogStatus = DialogStatus.None;
        UIAssistant.main.ShowDialog(SignInDialogName);
        while (SignInDialogStatus == DialogStatus.None)
        {
            yield return null;
        }
        if (SignInDialogStatus == DialogStatus.Accepted)
        {
            yield return StartCoroutine(SignInRoutine(source, true));
        }
    }

    /// <summary>
    /// Logs in to Facebook, links the session to TG and loads the profile and friends; source is the
    /// analytics login source. A failure shows an error when isShowErrors.
    /// </summary>
    public IEnumerator SignInRoutine(int source, bool isShowErrors)
    {
        FacebookAssistant facebook = MonoService<FacebookAssistant>.Instance;
        if (facebook.IsInitializedAndLoggedIn())
        {
            yield break;
        }
        TryingToSignIn = true;
        bool? linked = null;
        facebook.LogIn(success => linked = success);
        while (!linked.HasValue)
        {
            yield return null;
        }
        TryingToSignIn = false;
        if (linked == true)
        {
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FacebookLoginEventMonitor>(FacebookLoginEventMonitor.FacebookLoginEventArgs.Create(source));
            if (!SkipReturnToMap)
            {
                Messenger.Broadcast(MessengerEvents.MainMapState.OnMapStateRequest);
            }
        }
        else if (isShowErrors)
        {
            StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.FacebookNetworkErrorTerm);
        }
        SkipReturnToMap = false;
        Messenger.Broadcast(linked == true ? "FB.OnFacebookLoginSuccess" : "FB.OnFacebookLoginFail");
    }
}
