/*
 * PieceBadge sits on a badge prefab that BadgerAssistant places under a chip and initializes with
 * its badger, tier name, points and id. When its own chip starts to hide or be destroyed, it
 * detaches, runs a clearance step on its RootTask and waits until the animator reaches the Cleared
 * state. It then reports to its badger and destroys itself. Hint start and stop messages begin or
 * cancel a timed idle animation, and shuffle messages trigger the out and in animations. The
 * RootTask only advances through this component's Update.
 */
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PieceBadge : MonoBehaviour
{
    public const string AnimatorTrigger_StartIdle = "StartIdle";
    public const string AnimatorTrigger_StartRest = "StartRest";
    public const string AnimatorTrigger_StartClearance = "StartClearance";

    public const string AnimatorTrigger_ShuffleOut = "ShuffleOut";
    public const string AnimatorTrigger_ShuffleIn = "ShuffleIn";

    public const string AnimatorState_Cleared = "Cleared";
    public const string AnimatorState_Idle = "Idle";

    public TextMeshProUGUI valueLabel;
    public string collectSoundName = string.Empty;

    [SerializeField] private Animator _animator;
    [SerializeField] private RootTask _rootTask;

    [SerializeField] private int _value; //points to add
    [SerializeField] private string _tierName; //just for UI presentation

    /// <summary>
    /// Animator state hashes, computed once in Awake and compared against layer 0.
    /// </summary>
    private int _clearedStateHash;
    private int _idleStateHash;
    private Chip _chip; //badges are irrelevant without the parent chip!
    private bool _clearing; //set to true when we telegraph the end animation!

    /// <summary>
    /// Seconds the board must stay settled before the idle animation is triggered.
    /// </summary>
    private float _timeToIdle = 5f;
    private Badger _badger;

    public int Value
    {
        get { return _value; }
    }

    public string Name
    {
        get { return _tierName; }
    }

    public int BadgeDataIdentifier { get; private set; }

    /// <summary>
    /// Unity calls Reset in the editor; passing true replaces the animator and task references with
    /// this object's components.
    /// </summary>
    private void Reset()
    {
        UpdateInternalReferences(true);
    }

    private void Awake()
    {
        _clearedStateHash = Animator.StringToHash(AnimatorState_Cleared);
        _idleStateHash = Animator.StringToHash(AnimatorState_Idle);
        UpdateInternalReferences();
    }

    private void OnEnable()
    {
        Messenger.AddListener<Chip>("Chip.ChipDestroyStartSignal", ReactToChipStartDestroySignal);
        Messenger.AddListener<Chip>("Chip.ChipHideStartSignal", ReactToChipStartHideSignal);
        Messenger.AddListener(SessionAssistantEvents.OnHintStart, ReactToBoardSettled);
        Messenger.AddListener(SessionAssistantEvents.OnHintStop, ReactToBoardAction);
        Messenger.AddListener(SessionAssistantEvents.OnShuffleStart, ReactToShuffleStart);
        Messenger.AddListener(SessionAssistantEvents.OnShuffleStop, ReactToShuffleStop);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<Chip>("Chip.ChipDestroyStartSignal", ReactToChipStartDestroySignal);
        Messenger.RemoveListener<Chip>("Chip.ChipHideStartSignal", ReactToChipStartHideSignal);
        Messenger.RemoveListener(SessionAssistantEvents.OnHintStart, ReactToBoardSettled);
        Messenger.RemoveListener(SessionAssistantEvents.OnHintStop, ReactToBoardAction);
        Messenger.RemoveListener(SessionAssistantEvents.OnShuffleStart, ReactToShuffleStart);
        Messenger.RemoveListener(SessionAssistantEvents.OnShuffleStop, ReactToShuffleStop);
        // Cancels pending tasks so a badge disabled mid-sequence does not continue when it is
        // enabled again.
        _rootTask.task.cancel();
    }

    private void Update()
    {
        var taskDeltaTime = Time.deltaTime;
        // Tasks advance only while the component is enabled, because Update runs only then.
        _rootTask.task.update(taskDeltaTime);
    }

    private void UpdateInternalReferences(bool overwrite = false)
    {
        // Without overwrite, only a missing reference is filled.
        if (overwrite || !_animator)
        {
            _animator = GetComponent<Animator>();
        }

        if (overwrite || !_rootTask)
        {
            _rootTask = GetComponent<RootTask>();
        }
    }

    public void Initialize(Chip chip, Badger badger, string tierName, int value = -1, int identifier = -1)
    {
        _chip = chip;
        _badger = badger;
        _tierName = tierName;

        // A value of -1 keeps the serialized _value; the label shows "+N" only for positive
        // values.
        if (value > -1)
            _value = value;

        BadgeDataIdentifier = identifier;

        if (valueLabel != null && _value > 0)
        {
            valueLabel.text = "+" + _value;
            valueLabel.SetAllDirty();
        }
    }

    private bool InClearedState()
    {
        var stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        return stateInfo.shortNameHash == _clearedStateHash;
    }

    private void ReactToBoardSettled()
    {
        // The task is named "StartIdle" so ReactToBoardAction can cancel it by name before the
        // timer runs out.
        _rootTask.task.also(AnimatorTrigger_StartIdle, WaitForIdleTimer())
            .recent().onFinish += StartIdleAnimation();
    }

    private void ReactToBoardAction()
    {
        // Rest is triggered only when the badge is idle at that moment.
        if (_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == _idleStateHash)
        {
            _animator.SetTrigger(AnimatorTrigger_StartRest);
        }

        _rootTask.task.cancel(AnimatorTrigger_StartIdle);
    }

    private void ReactToChipStartHideSignal(Chip chip)
    {
        if (chip == _chip)
        {
            StartClear();
        }
    }

    private void ReactToChipStartDestroySignal(Chip chip)
    {
        if (chip == _chip)
        {
            StartClear();
        }
    }

    private void ReactToShuffleStart()
    {
        _animator.SetTrigger(AnimatorTrigger_ShuffleOut);
    }

    private void ReactToShuffleStop()
    {
        _animator.SetTrigger(AnimatorTrigger_ShuffleIn);
    }

    private void StartClear()
    {
        // Guards against the hide and destroy signals both starting the clear.
        if (_clearing)
            return;

        if( !string.IsNullOrEmpty(collectSoundName))
            AudioAssistant.Shot(collectSoundName, 1f, 3, -1);

        _clearing = true;

        // Detaching from the chip keeps the chip's destruction from taking the badge and its
        // animation with it.
        transform.parent = null;

        // The clearance trigger fires when this task starts, and the task finishes only once the
        // animator reports the Cleared state.
        var mostRecentTask = _rootTask.task.then(AnimatorState_Cleared, WaitUntilCleared())
            .recent();
        mostRecentTask.onStart += StartClearanceAnimation();
        mostRecentTask.onFinish += DestroySelfAndSignal();
    }

    TaskCallback StartClearanceAnimation()
    {
        return self =>
        {
            _animator.SetTrigger(AnimatorTrigger_StartClearance);
        };
    }

    TaskCallback StartIdleAnimation()
    {
        return self => { _animator.SetTrigger(AnimatorTrigger_StartIdle); };
    }

    TaskCallback DestroySelfAndSignal()
    {
        return self =>
        {
            // Reports before Destroy; the badger then broadcasts OnBadgeCollected with this badge.
            _badger.OnBadgeCleared(this);
            Destroy(gameObject);
        };
    }

    TaskAction WaitForIdleTimer()
    {
        // Completes once the task's elapsed time reaches _timeToIdle.
        return (self, dt) => { return (self.elapsed() >= _timeToIdle); };
    }

    TaskAction WaitUntilCleared()
    {
        return (self, dt) => { return (InClearedState()); };
    }

    public void PlaySound(string clip)
    {
        AudioAssistant.Shot(clip);
    }
}
