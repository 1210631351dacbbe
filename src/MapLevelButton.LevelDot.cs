using UnityEngine;

/// <summary>
/// The level dot of a map level: it shows the player's progress on this level and answers taps.
/// </summary>
public partial class MapLevelButton
{
    public int level;
    /// <summary>
    /// Where the avatar stands at this level; MapRegion fills an empty one with the button itself.
    /// </summary>
    public GameObject AvatarPosition;
    public Vector3 AvatarOffset;
    public MapAvatarPointerDirection AvatarDirection;

    /// <summary>
    /// While set, Refresh leaves the dot alone, so an animation can show an older state.
    /// </summary>
    [System.NonSerialized]
    public bool disableAutoRefresh;

    public State ButtonState { get; private set; }
    public LevelDotHelper LevelDotHelper { get; private set; }
    public ScoreStarFromMemory stars { get; private set; }
    public bool isChest { get; private set; }
    public int ChestId { get; private set; }

    private State _chestState;
    private LimitedTimeEventAssistant.EventBase _chestEvent;
    private GameObject _dot;

    /// <summary>
    /// Puts a chest of an event on this level; the dot shows it while the level is not yet reached.
    /// </summary>
    public void SetChest(int chestId, State chestState, LimitedTimeEventAssistant.EventBase chestEvent)
    {
        isChest = true;
        ChestId = chestId;
        _chestState = chestState;
        _chestEvent = chestEvent;
        Refresh(true);
    }

    /// <summary>
    /// The chest's event is over: the level shows its ordinary dot again.
    /// </summary>
    public void RemoveChest()
    {
        isChest = false;
        Refresh(true);
    }

    /// <summary>
    /// The chest's prize was granted: the level shows its ordinary dot again.
    /// </summary>
    public void ChestPrizeDone()
    {
        RemoveChest();
    }

    /// <summary>
    /// Three stars earned give the gold dot.
    /// </summary>
    public bool IsGold()
    {
        return UserData.GetStarCount(level) >= 3;
    }

    public Vector3 GetOffsetToAvatarPosition()
    {
        return AvatarPosition.transform.position - transform.position;
    }

    /// <summary>
    /// Shows the dot for the player's progress: passed levels unlocked (gold with three stars), the
    /// current level active (with the streak look during a sunshine streak), later levels locked or
    /// their chest. Without force an inactive button is skipped.
    /// </summary>
    public void Refresh(bool force = false)
    {
        if (disableAutoRefresh || (!force && !gameObject.activeInHierarchy))
            return;

        int currentLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        if (level < currentLevel)
            SetState(IsGold() ? State.UNLOCKED_GOLD : State.UNLOCKED);
        else if (level == currentLevel)
            SetState(SunshineStreakEvent.GetCurrentlyActiveStreak() > 0 ? State.ACTIVE_STREAK : State.ACTIVE);
        else
            SetState(isChest ? _chestState : State.LOCKED);
    }

    /// <summary>
    /// Replaces the level dot with the map's prefab for the state, unless it already shows it.
    /// </summary>
    public void SetState(State state)
    {
        if (_dot && state == ButtonState)
            return;

        if (_dot)
            Destroy(_dot);
        ButtonState = state;
        _dot = Map.main.GetMapLevelButtonForType(state);
        if (!_dot)
            return;

        _dot.transform.SetParent(transform, false);
        _dot.transform.localPosition = Vector3.zero;
        stars = _dot.GetComponentInChildren<ScoreStarFromMemory>(true);
        if (stars)
            stars.level = level;
        LevelDotHelper = _dot.GetComponent<LevelDotHelper>();
        if (LevelDotHelper)
        {
            LevelDotHelper.SetState(state, this);
            LevelDotHelper.SetLevelNodeText(level.ToString());
            LevelDotHelper.AssignChallengeEventIcon(level);
            LevelDotChest chest = LevelDotHelper as LevelDotChest;
            if (chest && isChest)
                chest.SetChest(_chestEvent);
        }
    }

    /// <summary>
    /// A tap: a reached level opens its start dialog, a chest not yet reached previews its prize.
    /// </summary>
    private System.Collections.IEnumerator OnTouchUp()
    {
        int currentLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        if (level <= currentLevel)
            Level.LoadAndStartMainMapLevel(level);
        else if (isChest)
            LevelUpChallengeEvent.ShowRewardPreviewForChest(ButtonState, level);
        yield break;
    }
}
