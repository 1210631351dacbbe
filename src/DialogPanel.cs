/*
 * Base class for UI dialog panels. SetVisible activates or hides the panel and picks a show or
 * hide clip, preferring a special clip tied to the requesting dialog. PlayClipRoutine plays that
 * clip and hides and unloads the panel after a hide clip. While a clip plays, IsPlaying disables
 * UI input and raises UIAssistant's animation count. On enable, buttons receive the dialog's name
 * and interaction type. On disable, the onClosed callback runs once and panel-hidden messages are
 * broadcast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogPanel : MonoBehaviour
{
    [Header( "Animations" )]
    public Animation Anim;

    [Space]
    public string hide;
    public string show;

    public bool ShownAsPopup = false;
    /// <summary>
    /// Entries are matched against the dialog argument of SetVisible to pick clips for a particular
    /// caller.
    /// </summary>
    public List<SpecialDialogClipPair> specialAnimationList;

    public bool IsClosing { get; private set; }

    /// <summary>
    /// Set when a special hide clip is chosen, so the panel is still hidden after a clip whose name
    /// differs from hide.
    /// </summary>
    protected bool setInactiveAfterAnim = false;
    protected System.Action onClosed;
    protected string currentClip = string.Empty;
    protected Dialog _myDialog;
    /// <summary>
    /// Only a first input that is an Action is kept, as onClosed; any other input is ignored.
    /// </summary>
    public virtual void ShowScreen(params object[] input)
    {
        if (input != null && input.Length > 0)
        {
            if (input[0] is Action)
            {
                onClosed = input[0] as Action;
            }
        }
    }

    /// <summary>
    /// Looked up lazily by the GameObject's name; while UIAssistant.main is missing, it stays null
    /// and is looked up again on the next read.
    /// </summary>
    public Dialog MyDialog
    {
        get
        {
            if (_myDialog == null && UIAssistant.main)
            {
                _myDialog = UIAssistant.main.GetDialog(name);
            }
            return _myDialog;
        }
        set
        {
            _myDialog = value;
        }
    }

    protected bool _isPlaying;
    public bool IsPlaying
    {
        get
        {
            return _isPlaying;
        }
        protected set
        {
            // Acts only on a real change, so each input disable is paired with one enable and
            // animationCount goes up and down by one per clip.
            if (_isPlaying != value)
            {
                if (value)
                {
                    ControlAssistant.main.DisableUIInput();
                }
                else
                {
                    ControlAssistant.main.EnableUIInput();
                }

                _isPlaying = value;
                UIAssistant.animationCount += _isPlaying ? 1 : -1;
            }
        }
    }

    [Header("Interactions")]
    public bool DisableButtonsWhileHidding;

    bool _shouldCheckForProperCleanup = false;
    protected virtual void Awake()
    {
        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);

        if (Anim == null)
        {
            Anim = GetComponent<Animation>();
        }

        // Cleared on application quit, so OnDestroy only reports a missing cleanup outside
        // shutdown.
        _shouldCheckForProperCleanup = true;
    }
    protected virtual void OnEnable()
    {
        // Reset so a panel shown again after a hide no longer reports that it is closing.
        IsClosing = false;

        InitButtons();
        SharedCore.Messenger.Broadcast("DialogChanged");
        SharedCore.Messenger.Broadcast<DialogPanel>(UIAssistant.OnPanelShown, this);
    }

    protected virtual void OnDisable()
    {
        // The callback runs once and is dropped, whatever caused the disable.
        if (onClosed != null)
        {
            onClosed();
            onClosed = null;
        }

        SharedCore.Messenger.Broadcast("DialogChanged");
        SharedCore.Messenger.Broadcast<DialogPanel>(UIAssistant.OnPanelHidden, this);
    }

    public void InitButtons()
    {
        Dialog dialog = MyDialog;
        if (dialog == null)
        {
            Debug.LogError("dialog == null " + name + " Buttons weren't inited. Did you accidentally leave the prefab enabled?");
            return;
        }

        UIAssistant.ButtonInteractionsType interactions = MyDialog.InteractionType;
        string dialogName = MyDialog.Name;

        // With interaction type None, child buttons keep whatever settings they already have.
        if (interactions == UIAssistant.ButtonInteractionsType.None) return;

        // true includes inactive children, so buttons hidden at this moment are set up too.
        IButtonInteractable[] components = GetComponentsInChildren<IButtonInteractable>(true);
        for (int i = 0; i < components.Length; i++)
        {
            components[i].DialogName = dialogName;
            components[i].InteractionType = interactions;
        }
    }

    public virtual bool CanUnload()
    {
        // A panel with no dialog record, or with UnloadType OFF, is never removed.
        return MyDialog != null && MyDialog.UnloadType != UIAssistant.UnloadBehaviour.OFF;
    }

    public void SetVisible(bool visible, bool immediate = false, string dialog = "", params object[] screenInput)
    {
        // A null dialog becomes empty, so the comparisons with string.Empty below hold.
        dialog = dialog ?? string.Empty;
        // Calling with the state the panel is already in does nothing, so clips are not replayed.
        if (gameObject.activeSelf == visible) return;
        currentClip = string.Empty;

        if (visible) // show
        {
            gameObject.SetActive(true);
            // Moving to the last sibling draws this panel above its siblings.
            gameObject.transform.SetAsLastSibling();

            SpecialDialogClipPair specialClip = specialAnimationList.Find(s => s.dialog == dialog);
            // A special clip is used only when a dialog name was given and it has a matching
            // entry.
            if (dialog != string.Empty && specialClip != null)
            {
                currentClip = specialClip.clipShow;
            }
            else if (show != string.Empty)
            {
                currentClip = show;
            }
            else
            {
                // With no show clip, the panel is simply activated with no animation.
                return;
            }

        }
        else // hide
        {
            IsClosing = true;
            DisableInputWhileHidding();

            SpecialDialogClipPair specialClip = specialAnimationList.Find(s => s.dialog == dialog);
            if (dialog != string.Empty && specialClip != null)
            {
                currentClip = specialClip.clipHide;
                setInactiveAfterAnim = true;
            }
            else if (hide != string.Empty)
            {
                currentClip = hide;
            }
            else
            {
                // With no hide clip, the panel is hidden and unloaded at once.
                HideAndUnload();
                return;
            }
        }

        if (currentClip == string.Empty) return;

        if (immediate)
        {
            // Jumping the time to the clip's end skips the coroutine, so IsPlaying is not raised
            // and input stays enabled.
            Anim[currentClip].time = Anim[currentClip].length;
        }
        else
        {
            StartCoroutine(PlayClipRoutine(currentClip));
        }

    }

    protected void DisableInputWhileHidding()
    {
        if (DisableButtonsWhileHidding)
        {
            // Without the true argument, only active buttons are found and linked to this panel.
            DialogButton[] dialogButtons = this.GetComponentsInChildren<DialogButton>();
            for (int i = 0, n = dialogButtons.Length; i < n; i++)
            {
                dialogButtons[i].ParentDialog = this;
            }
        }
    }

    protected void HideAndUnload()
    {
        // Deactivating first triggers OnDisable, so onClosed and the hidden broadcasts happen
        // before the panel is removed.
        gameObject.SetActive(false);

        if (CanUnload())
        {
            UIAssistant.main.RemoveDialogPanel(this);
        }
    }

    protected IEnumerator PlayClipRoutine(string clip)
    {
        IsPlaying = true;

        Anim.Play(clip);

        while (Anim.isPlaying) yield return null;

        IsPlaying = false;

        // Example: after the show clip ends, the panel stays visible; after the hide clip or a
        // special hide clip, it is deactivated and unloaded.
        if (clip == hide || setInactiveAfterAnim)
        {
            setInactiveAfterAnim = false;
            HideAndUnload();
        }
    }

    public void PlaySoundEffect(string clip)
    {
		AudioAssistant.Shot( clip );
    }

    public virtual void Close()
    {

    }

    private void OnApplicationQuit()
    {
        _shouldCheckForProperCleanup = false;
    }

    private void OnDestroy()
    {
        // Logs an error when the panel is destroyed without UIAssistant having removed it, except
        // during application quit.
        if (_shouldCheckForProperCleanup && !UIAssistant.Instance.HasBeenProperlyCleanedUp(this))
        {
            Log.Error("[DialogPanel] Dialog Panel " + name + " has not been properly cleaned up. Call UIAssistant.Instance.RemoveDialogPanel to destroy it.");
        }
    }
}

/// <summary>
/// Pairs a requesting dialog's name with the show and hide clips to use for it.
/// </summary>
[Serializable]
public class SpecialDialogClipPair
{
    public string dialog;
    public string clipShow;
    public string clipHide;
}
