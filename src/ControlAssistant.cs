using System.Collections;
using SharedCore;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The gate of the player's input: UI input (the event system), game input (moves on the board),
/// the map-button and bottom-bar locks other code asks for by message, and the back-key timeout.
/// The last one to wake is main; a test stand-in replaces it the same way.
/// </summary>
public partial class ControlAssistant : MonoBehaviour
{
    public const string InputEnabledSetEvent = "ControlAssistant.InputEnabledSetEvent";

    private static int _mapButtonLocks;
    private static int _bottomBarLocks;

    public static ControlAssistant main { get; set; }

    /// <summary>
    /// While above zero, back-key handlers do nothing; it runs down with time.
    /// </summary>
    public static float BackTimeOut { get; set; }

    public static bool IsMapButtonInputLocked
    {
        get { return _mapButtonLocks > 0; }
    }

    private bool _uiInputEnabled = true;
    private bool _gameInputEnabled = true;
    private Coroutine _reenableUIInput;
    private EventSystem _disabledEventSystem;

    /// <summary>
    /// The locks are counted for the whole game, whichever instance is main.
    /// </summary>
    static ControlAssistant()
    {
        Messenger.AddListener(MessengerEvents.ControlAssistant.LockMapButtonInput, () => _mapButtonLocks++);
        Messenger.AddListener(MessengerEvents.ControlAssistant.UnlockMapButtonInput, () => _mapButtonLocks = Mathf.Max(0, _mapButtonLocks - 1));
        Messenger.AddListener(MessengerEvents.ControlAssistant.LockBottomBarInput, () => _bottomBarLocks++);
        Messenger.AddListener(MessengerEvents.ControlAssistant.UnlockBottomBarInput, () => _bottomBarLocks = Mathf.Max(0, _bottomBarLocks - 1));
    }

    private void Awake()
    {
        main = this;
    }

    private void OnDestroy()
    {
        if (main == this)
            main = null;
    }

    public virtual void EnableUIInput(bool inputEnabled = true)
    {
        if (_reenableUIInput != null)
        {
            StopCoroutine(_reenableUIInput);
            _reenableUIInput = null;
        }
        _uiInputEnabled = inputEnabled;
        EventSystem eventSystem = EventSystem.current != null ? EventSystem.current : _disabledEventSystem;
        if (eventSystem != null)
        {
            eventSystem.enabled = inputEnabled;
            _disabledEventSystem = inputEnabled ? null : eventSystem;
        }
    }

    public void DisableUIInput()
    {
        EnableUIInput(false);
    }

    /// <summary>
    /// Turns UI input off, and on again after the given seconds of real time.
    /// </summary>
    public void DisableUIInputFor(float seconds)
    {
        EnableUIInput(false);
        _reenableUIInput = StartCoroutine(EnableUIInputAfter(seconds));
    }

    private IEnumerator EnableUIInputAfter(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        _reenableUIInput = null;
        EnableUIInput(true);
    }

    public bool UIinputEnabled()
    {
        return _uiInputEnabled;
    }

    public void EnableGameInput(bool inputEnabled = true)
    {
        if (_gameInputEnabled != inputEnabled)
            Messenger.Broadcast(InputEnabledSetEvent, inputEnabled);
        _gameInputEnabled = inputEnabled;
    }

    public void EnableAllInput(bool value = true)
    {
        EnableUIInput(value);
        EnableGameInput(value);
    }

    public bool IsBottomBarInputAllowed()
    {
        return _uiInputEnabled && _bottomBarLocks == 0;
    }

    private void Update()
    {
        if (BackTimeOut > 0f)
            BackTimeOut = Mathf.Max(0f, BackTimeOut - Time.unscaledDeltaTime);
        UpdateSwipe();
    }

    partial void UpdateSwipe();
}
