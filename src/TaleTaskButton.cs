/*
 * Tile for one tale task that shows its icon and scroll price and mirrors its state enum into an
 * integer parameter of an Animator. A click on an Unlocked tile compares the player's scroll
 * balance with the price, then either opens EarnScrollsDialog or broadcasts the task-clicked event
 * with this tile. A Ready tile broadcasts straight away, and any other state only resets the gated
 * button.
 */
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(FrameGatedButton))]
public class TaleTaskButton : MonoBehaviour
{
    public TaleButtonState ButtonState;
    public TextMeshProUGUI ScrollsAmount;

    public FrameGatedButton TileButton;
    public GameObject Tooltip;
    public Image TaskIcon;
    public int TaskId;
    private int _scrollsAmount;

    public Animator ButtonAnimator;
    /// <summary>
    /// Filled in Awake from AnimatorTransitionParameterName; 0 until then.
    /// </summary>
    int _AnimatorTransitionParameterNameHash = 0;
    public string AnimatorTransitionParameterName = "State";   

    /// <summary>
    /// Reset runs when the component is added or reset in the editor, and wires the click listener
    /// and animator there.
    /// </summary>
    protected void Reset()
    {
        InitPrefabValues();
    }

    protected void Awake()
    {
        _AnimatorTransitionParameterNameHash = Animator.StringToHash(AnimatorTransitionParameterName);
    }

    /// <summary>
    /// Re-applies the stored state each time the object is enabled, so the animator matches
    /// ButtonState.
    /// </summary>
    void OnEnable()
    {
        SetState(ButtonState);
    }

    void InitPrefabValues()
    {
        if (TileButton == null)
        {
            TileButton = GetComponent<FrameGatedButton>();
        }

        if (TileButton != null)
        {
            TileButton.onClick.RemoveListener(OnButtonClick);
            TileButton.onClick.AddPersistentListener(OnButtonClick);
        }

        if (!ButtonAnimator)
            ButtonAnimator = GetComponent<Animator>();
    }

    public void InitButton(int taskId, Sprite iconSprite, int scrollPrice, TaleButtonState state)
    {
        // Clears the gated click status so a reused tile accepts a new click.
        TileButton.RequestClickStatusReset();

        TaskId = taskId;
        TaskIcon.overrideSprite = iconSprite;
        _scrollsAmount = scrollPrice;
        ScrollsAmount.text = _scrollsAmount.ToString();
        ButtonState = state;
        SetState(state);
    }

    public void SetState(TaleButtonState state)
    {
        ButtonState = state;
        ButtonAnimator.SetInteger(_AnimatorTransitionParameterNameHash, (int) state);
    }
    public void PlayCheckMarkSound()
    {
        AudioAssistant.Shot("RewardCollected");
    }
    public void OnButtonClick()
    {
        if (ButtonState == TaleButtonState.Unlocked)
        {
            AudioAssistant.Shot("UIButton");

            // Example: with a balance of 2, a price of 3 opens EarnScrollsDialog and a price of 2
            // broadcasts the click.
            if (MonoSingleton<ApiManager>.Instance.ScrollBalance < _scrollsAmount)
            {
                UIAssistant.Instance.ShowDialog("EarnScrollsDialog");
            }
            else
            {
                SharedCore.Messenger.Broadcast(TalesManager.Events.OnCurrentTaleTaskButtonClicked, this);
            }

            // Reset after either Unlocked branch; the Ready branch does not reset, so its gate
            // stays closed until InitButton.
            TileButton.RequestClickStatusReset();
        }
        else if (ButtonState == TaleButtonState.Ready)
        {
            AudioAssistant.Shot("UIButton");
            SharedCore.Messenger.Broadcast(TalesManager.Events.OnCurrentTaleTaskButtonClicked, this);
        }
        else
        {
            TileButton.RequestClickStatusReset();
        }
    }
}
