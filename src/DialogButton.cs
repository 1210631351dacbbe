/*
 * Dialog button helper. It plays the click sound, lets Escape (the Android back key in Unity)
 * trigger a flagged button, and offers small handlers that UI events call to open or close dialogs
 * and popups, sign in, control the session or open stores. A back press acts only when the button
 * belongs to the top dialog or popup, no tutorial or loading screen is up, no UI animation is
 * running and the shared ControlAssistant.BackTimeOut is not positive. A handled press raises that
 * timeout. OnEnable and OnDisable broadcast when a back-triggerable button appears or goes away.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

[RequireComponent(typeof(FrameGatedButton))]
public class DialogButton : MonoBehaviour, IButtonInteractable
{
    public bool TriggerableByBackButton;

    /// <summary>
    /// non clickable state comes from StackMenu.  Ignore if true.
    /// </summary>
    public bool IgnoreUiStackCheck;

    /// <summary>
    /// Cooldown written to BackTimeOut after a trigger. Zero or less keeps the 1.5 second default.
    /// </summary>
    public float androidBackCooldown;

    [SerializeField] protected FrameGatedButton button;

    public DialogPanel ParentDialog;

	private int frame;

	/// <summary>
	/// Cached UITutorial object, searched for again while it is null.
	/// </summary>
	private GameObject tutParent;

    public bool PlayClickSound = true;
    public bool IsDisableForAndroidIfNonTrigerable = true;

    public string DialogName { get; set; }

    public UIAssistant.ButtonInteractionsType InteractionType { get; set; }

    protected void Start()
    {
        if (!button)
            button = GetComponent<FrameGatedButton>();

        if (PlayClickSound && button != null)
            button.onClick.AddListener(OnClick);

        // A button that the back key cannot trigger gets this component disabled, which stops the
        // Update polling. Clicks still work, because the sound listener sits on the
        // FrameGatedButton.
        if (IsDisableForAndroidIfNonTrigerable)
        {
            enabled = TriggerableByBackButton;
        }
    }

    void OnEnable()
    {
        if (TriggerableByBackButton)
        {
            SharedCore.Messenger.Broadcast("CharmKing.BackButtonUiShown");
        }
    }

    void OnDisable()
    {
        if (TriggerableByBackButton)
        {
            SharedCore.Messenger.Broadcast("CharmKing.BackButtonUiHidden");
        }
    }

    private void Reset()
    {
        button = GetComponent<FrameGatedButton>();
    }

    private void Update()
    {
        if (ControlAssistant.BackTimeOut > 0f)
            return;

        // All of these must hold in the same frame. IgnoreUiStackCheck below skips only the
        // top-of-stack test.
        if (TriggerableByBackButton && Input.GetKeyDown(KeyCode.Escape) && button && button.GroupsCanClick && ControlAssistant.main.UIinputEnabled() && !inTutorial() && !isLoading() && UIAssistant.animationCount == 0)
        {
            if (IgnoreUiStackCheck)
            {
                doTriggerClick(true);
            }else if (isTopStackMenu())
            {
				doTriggerClick(true);
            }
        }
    }
	
	public void ExitAppAndroid()
	{
		CharmKing.IsApplicationQuiting = true;
		Log.Warning("Android Quit Application");
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor)
		{
			Application.Quit();
			Process.GetCurrentProcess().Kill();
		}
	}

    public virtual void doTriggerClick(bool droidBackBut = false)
    {
        // Default cooldown before another back press is accepted, replaced by a positive
        // androidBackCooldown.
        float backOutDelay = 1.5f;
        if (androidBackCooldown > 0f)
        {
            backOutDelay = androidBackCooldown;
        }

        bool canClickTest = UIAssistant.CanClick(DialogName, InteractionType);
        Log.Message(string.Format("Checking can click on {0}. Result is {1}. isDroidBackBut toggle: {2}", name, canClickTest, droidBackBut));

        if (canClickTest)
        {
            UIAssistant.Click(DialogName, InteractionType);

            // For a back press the button's onClick is not invoked; the popup or dialog is closed
            // instead.
            if (droidBackBut)
            {
                Log.Message("Calling droid back button -> BackOut");
                BackOut(backOutDelay);
            }
            else if (button != null)
            {
                Log.Message("Button onClick");
                button.onClick.Invoke();

                // BackTimeOut is only ever raised here, so a longer cooldown set elsewhere is
                // kept.
                if (backOutDelay > ControlAssistant.BackTimeOut)
                {
                    ControlAssistant.BackTimeOut = backOutDelay;
                }
            }
            else
            {
                Log.Message("FAILED both Button onClick and droidbackbut");
            }
        }
        else if(droidBackBut)
        {
            // Even when CanClick refuses, a back press still closes the current popup or returns
            // to the previous dialog.
            BackOut(backOutDelay);
        }
    }

    public bool isLoading()
    {
        Dialog currentDialog = UIAssistant.main.CurrentDialog;
        if (currentDialog != null)
        {
            if (currentDialog.Name == "Loading")
                return true;
        }
        return false;
    }

    public bool isTopStackMenu()
    {
        Dialog topStackDialog;

        // A current popup with a name counts as the top of the stack before the current dialog
        // does.
        if (UIAssistant.Instance.isThereAnyPopup() && UIAssistant.main.CurrentPopup != null && !string.IsNullOrEmpty(UIAssistant.main.CurrentPopup.Name))
        {
            topStackDialog = UIAssistant.main.CurrentPopup;
        }
        else
        {
            topStackDialog = UIAssistant.main.CurrentDialog;
        }

        if (topStackDialog != null)
        {
            GameObject go = null;
            if (go == null)
            {
                go = GameObject.Find(topStackDialog.Name);
            }
            // Drops the last six characters, the length of "Dialog"; for example, "PausedDialog"
            // becomes "Paused".
            if (go == null && topStackDialog.Name.Contains("Dialog"))
            {
                string fixedName = topStackDialog.Name;
                fixedName = fixedName.Substring(0, fixedName.Length - 6);
                go = GameObject.Find(fixedName);
            }
            if (go == null)
            {
                // Last resort: ask UIAssistant for the panel instance of that dialog.
                DialogPanel dp =UIAssistant.main.GetDialogPanel(topStackDialog);
                if (dp!=null)
                {
                    go = dp.gameObject;
                }
            }
            if(go)
            {
                Log.Message("top ui = " + topStackDialog.Name + "   gameObj = " + go.name);
            }
            else
            {
                Log.Message("top ui = " + topStackDialog.Name + "   gameObj = ???");
            }

            if(go != null)
            {
                // Only active DialogButtons under that object are returned by default. The result
                // is true only if this instance is one of them.
                var buttons = go.GetComponentsInChildren<DialogButton>();
                if(buttons.Length > 0)
                {
                    for(int i = 0; i<buttons.Length;i++)
                    {
                        if(buttons[i] == this)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        // Reached both when no top object is found and when this button is not under it.
        Log.Warning("android back button, can't find top Ui object :( ");
        return false;
    }

    public bool inTutorial()
    {
		if(tutParent == null)
		{
			tutParent = GameObject.Find("UITutorial");
		}

        // An active tutorial, a scroll in flight, a CherryTree tutorial or a UITutorial object
        // with any children each count as a tutorial and block the back key.
        if (MonoSingleton<TalesTutorials>.HasInstance() && MonoSingleton<TalesTutorials>.Instance.IsActive)
        {
            return true;
        }

        if (MonoService<TalesManager>.HasInstance() && MonoService<TalesManager>.Instance.IsScrollFlying)
        {
            return true;
        }

        if (MonoSingleton<CherryTree>.HasInstance() && MonoSingleton<CherryTree>.Instance.IsInTutorial)
        {
            return true;
        }

		if (tutParent)
		{
			if (tutParent.transform.childCount > 0)
			{
				return true;
			}
			return false;
		}

		return false;
    }

    protected void OnClick()
    {
        AudioAssistant.Shot("UIButton", 1f, 5, -1);
    }

    public void BackOut(float backOut = 1.5f)
    {
        Log.Message(string.Format("Calling Backout on object {0}", name));

        // Closes a shown popup first; only when there is none does it go back one dialog. Then it
        // raises the shared cooldown.
        if (UIAssistant.main.isThereAnyPopup())
        {
            UIAssistant.main.HideCurrentPopup();
        }
        else
        {
            UIAssistant.Instance.ShowPreviousDialog();
        }
        if (backOut > ControlAssistant.BackTimeOut)
        {
            ControlAssistant.BackTimeOut = backOut;
        }
    }

    public void ShowDialog(string name)
    {
        Log.Message("ShowDialog " + name);

        if (ControlAssistant.IsMapButtonInputLocked)
        {
            return;
        }

        // During play, pausing is refused once the passed end screen is current or a win sequence
        // is running.
        if (name == "PausedDialog" && SessionAssistant.main.IsPlaying)
        {
            if (UIAssistant.main.CurrentDialog.Name == "End_Passed")
            {
                return;
            }

            if (SessionAssistant.ShowingWinSequence)
            {
                return;
            }
        }

        UIAssistant.main.ShowDialog(name);
    }

    public void ShowDialogNoInputLock(string name)
    {
        Log.Message("ShowDialogNoInputLock " + name);

        UIAssistant.main.ShowDialog(name);
    }

    public void CloseDialog()
    {
        Log.Message("CloseDialog " + name);

        // Ignored while the owning panel is already closing.
        if (ParentDialog != null)
        {
            if (ParentDialog.IsClosing)
            {
                UnityEngine.Debug.LogFormat("Trying to close an activelly closing dialog. Skipped");
                return;
            }
        }

        UIAssistant.main.ShowPreviousDialog();
    }

    public void CloseCurrentDialog()
    {
        Log.Message("CloseDialog " + name);

        if (ParentDialog != null)
        {
            if (ParentDialog.IsClosing)
            {
                UnityEngine.Debug.LogFormat("Trying to close an activelly closing dialog. Skipped");
                return;
            }
        }

        UIAssistant.main.HideCurrentPage();
    }

    public void ShowPopup(string name)
    {
        if (ControlAssistant.IsMapButtonInputLocked)
        {
            return;
        }

        UIAssistant.main.ShowPopup(name);
    }

    public void ClosePopup(string name)
    {
        UIAssistant.main.HidePopup(name);
    }

    public void CloseDialog(string name)
    {
        UIAssistant.main.HideDialog(name, false, true);
    }

    public void ReturnOrClose()
    {
        // During play, the exit request is broadcast instead of going back a dialog.
        if (SessionAssistant.main.IsPlaying)
        {
            SessionReturnToMap();
        }
        else
        {
            CloseDialog();
        }
    }

    public void PlayWithFriendsFBSignIn()
    {
        UIAssistant.main.StartCoroutine(PlayWithFriendsSignInCoroutine());
    }

    public static IEnumerator PlayWithFriendsSignInCoroutine()
    {
        // Waits for the sign-in routine to finish before hiding the friends dialog.
        yield return MonoSingleton<FBBridge>.main.SignInRoutine(4, true);
        UIAssistant.main.HideDialog("PlayWithFriendsDialog", false, true);
    }

    public void FBSignInNoDialog(int source)
    {
        // Only source 5 obeys the map input lock; other sources sign in anyway.
        if (source == 5 && ControlAssistant.IsMapButtonInputLocked)
        {
            return;
        }

        MonoSingleton<FBBridge>.Instance.SignInNoDialog(source);
    }

    public void FBSignIn(int source)
    {
        if (source == 5 && ControlAssistant.IsMapButtonInputLocked)
        {
            return;
        }

        MonoSingleton<FBBridge>.Instance.SignIn(source);
    }

    public void FBSignInDialogAccepted()
    {
        // Goes back a dialog first, then records the answer on FBBridge.
        UIAssistant.main.ShowPreviousDialog();
        MonoSingleton<FBBridge>.Instance.SignInDialogStatus = FBBridge.DialogStatus.Accepted;
    }

    public void FBSignInDialogCancelled()
    {
        UIAssistant.main.ShowPreviousDialog();
        MonoSingleton<FBBridge>.Instance.SignInDialogStatus = FBBridge.DialogStatus.Cancelled;
    }

    public void SessionContinue()
    {
        SessionAssistant.main.Continue();
    }

    public void SessionQuit()
    {
        SessionAssistant.main.Quit(true);
    }

    public void SessionReturnToMap()
    {
        SharedCore.Messenger.Broadcast(MessengerEvents.SessionAssistant.SessionAssistantExitRequst);
    }

    public void SessionRestart()
    {
        SessionAssistant.main.RestartLevel();
    }

    [System.Obsolete("SE is obsolete")]
    public void OpenSEMap()
    {
    }

    public void OpenAskFriendsDialog()
    {
        FBBridge.SkipReturnToMap = true;
        MonoSingleton<CharmKing>.Instance.OpenFBFriendRequiredDialog("AskFriendsDialog", 1, null);
    }

    public void OpenSendLivesDialog()
    {
        SendLivesDialog.ShowFriendsWithoutApp = false;
        CharmKingRequestWrapper.RequestSource = FacebookRequestEventMonitor.FacebookRequestSource.SendLivesQuestDialog;
        MonoSingleton<CharmKing>.Instance.OpenFBFriendRequiredDialog(string.Empty, 5, null);
    }

    public void OpenMessagesDialog()
    {
    }

    public void OpenInGameGoldStore()
    {
        if (ControlAssistant.IsMapButtonInputLocked)
        {
            return;
        }

        MonoSingleton<CharmKing>.Instance.OpenStore(InAppPurchaseEventMonitor.SurfacePoint.MapIcon);
    }

    public void OpenStore()
    {
        // Opens the store listing through a market URI, then goes back one dialog.
        Application.OpenURL("market://details?id=net.sylerex.charmking");
        CloseDialog();
    }
}
