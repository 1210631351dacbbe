/*
 * A map node for one event level. It writes its level number into every label and sets the
 * Animator's "LevelCompleted" and "LevelUnlocked" bools from the player's progress. It also plays
 * the award and unlock animations and sounds, and starts the event level when clicked unless UI
 * animations are running. SLTLEMapUI creates one per holder, calls SetLevelButton and then
 * Refresh, and calls the Play methods during its progress sequence.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;

using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SLTLELevelButton : MonoBehaviour
{
    public int _eventId;
    public int level;
    public List<TextMeshProUGUI> levelLabels;

    public SELevelStars stars;

    public enum State
    {
        Locked,
        Active,
        Unlocked
    }

    [SerializeField][Required] private Animator animator;
    [SerializeField][Required] private Button _myButton;


    #region monobehavior
    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the references are
    /// filled in without manual wiring.
    /// </summary>
    private void Reset()
    {
        GetDependencies();
    }

    [Button(ButtonSizes.Small)]
    void GetDependencies()
    {
        // Only missing references are looked up, so ones assigned in the inspector are kept. The
        // true argument lets GetComponentInChildren find a Button on an inactive child.
        if (!animator)
        {
            animator = GetComponent<Animator>();
        }

        if (!_myButton)
        {
            _myButton = GetComponentInChildren<Button>(true);
        }
    }

    void Awake()
    {
        GetDependencies();

        if (_myButton.onClick == null)
        {
            _myButton.onClick.AddListener(() => OnClick());
        }
    }


    void Start()
    {
        SetTextLabels();
    }
    #endregion
    public void SetTextLabels()
    {
        foreach (var label in levelLabels)
        {
            label.text = level.ToString();
            // SetAllDirty flags the label's layout, vertices and material so the new text is
            // redrawn.
            label.SetAllDirty();
        }
    }

    /// <summary>
    /// This is called right after instantiation, before Start runs, so the labels are refreshed
    /// here too.
    /// </summary>
    public void SetLevelButton(int eventId, int levelId)
    {
        _eventId = eventId;
        level = levelId;
        SetTextLabels();
    }

    /// <summary>
    /// Holds the progress value last applied. Refresh stores currentLevel, PlayAwardedAnim stores
    /// level + 1 and PlayUnlockingAnim stores level.
    /// </summary>
    private int previousLevelCompleted = -1;

    /// <summary>
    /// For a button with level 3: currentLevel 2 gives both bools false, currentLevel 3 gives
    /// unlocked only, and currentLevel 4 or more gives completed and unlocked. Without an Animator
    /// only the stored value changes.
    /// </summary>
    public void Refresh(int currentLevel, int starCount = 1)
    {
        previousLevelCompleted = currentLevel;

        if (animator)
        {
            bool isLevelCompleted = (currentLevel > level);
            bool isLevelUnlocked = (currentLevel >= level);

            animator.SetBool("LevelCompleted", isLevelCompleted);
            animator.SetBool("LevelUnlocked", isLevelUnlocked);

        }
    }

    /// <summary>
    /// Sets the same state Refresh would set for currentLevel = level + 1, so the Animator can play
    /// the completion transition.
    /// </summary>
    public void PlayAwardedAnim()
    {
        previousLevelCompleted = level + 1;
        animator.SetBool("LevelCompleted", true);
    }

    public void PlayAwardedAudio(int numStars)
    {
        string sfxKey = "MapStarEarned1";

        if (!string.IsNullOrEmpty(sfxKey))
            AudioAssistant.Shot(sfxKey);
    }

    /// <summary>
    /// Matches Refresh with currentLevel = level. The activation sound is scheduled 0.5 seconds
    /// later.
    /// </summary>
    public void PlayUnlockingAnim()
    {
        previousLevelCompleted = level;
        animator.SetBool("LevelUnlocked", true);

        MonoService<AudioAssistant>.Instance.ShotDelay("MapLevelDotActivate", 0.5F);
    }

    public void OnClick()
    {
        Log.Message($"OnClick() for SLTLELevelButton level={level}    evt_id={_eventId}");

        // Clicks are ignored while UIAssistant counts any running animation.
        if (UIAssistant.animationCount > 0)
        {
            return;
        }

        AudioAssistant.Shot("UIButton");

        Level.LoadAndStartEventLevel(level, LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent, false);
    }

}
