using UnityEngine;

/// <summary>
/// Drives a cutscene's Animator through its numbered sequences: the "SequenceSelector" parameter
/// picks the sequence that the "AdvanceSequence" trigger plays next. Advancing past the last
/// sequence exits the cutscene through the ForceSequenceExit trigger.
/// </summary>
public class CutsceneController : MonoBehaviour
{
    public const string ForceSequenceExit = "ForceSequenceExit";

    private const string SequenceSelectorParameter = "SequenceSelector";

    private const string AdvanceSequenceTrigger = "AdvanceSequence";

    protected Animator _animator;

    protected bool _taleExiting;

    private int _sequenceSelector;

    public int SequenceSelectorMax { get; set; }

    public int SequenceSelector
    {
        get { return _sequenceSelector; }
        set
        {
            _sequenceSelector = value;
            if (_animator != null)
            {
                _animator.SetInteger(SequenceSelectorParameter, value);
            }
        }
    }

    private void Awake()
    {
        AwakeOverride();
    }

    private void Start()
    {
        StartOverride();
    }

    protected virtual void AwakeOverride()
    {
        _animator = GetComponentInChildren<Animator>(true);
    }

    protected virtual void StartOverride()
    {
    }

    public void InitializeSequenceSelector(int sequenceId)
    {
        _taleExiting = false;
        SequenceSelector = sequenceId;
    }

    public void TriggerAdvanceSequence()
    {
        if (SequenceSelector > SequenceSelectorMax)
        {
            _taleExiting = true;
            _animator.SetTrigger(ForceSequenceExit);
            SharedCore.Messenger.Broadcast(ForceSequenceExit);
            return;
        }
        _animator.SetInteger(SequenceSelectorParameter, SequenceSelector);
        _animator.SetTrigger(AdvanceSequenceTrigger);
    }
}
