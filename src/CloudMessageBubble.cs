/*
 * Speech bubble with a right and a left variant, driven by global messenger events.
 * SetBubbleLocation picks the active variant and must run before any show or hide. ShowMessage
 * writes the text into that variant's label, activates it and plays the intro clip.
 * ShowMessageWithDuration starts a timer coroutine that hides the bubble after the given seconds,
 * and HideMessage plays the outro and deactivates the bubble when it ends. Each instance
 * subscribes to the same three event names, so one broadcast reaches all bubbles.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

public class CloudMessageBubble : MonoBehaviour
{
    public enum EBubbleLocation
    {
        RIGHT,
        LEFT
    }

    public const string ShowMessageBubbleListener = "ShowCloudMessageBubble";
    public const string ShowMessageWithDurationBubbleListener = "ShowCloudMessageBubbleWithDuration";
    public const string HideMessageBubbleListener = "HideCloudMessageBubble";

    [SerializeField]
    private GameObject _rightBubble;
    [SerializeField]
    private GameObject _leftBubble;

    /// <summary>
    /// While unset, SetBubbleActive logs an error and does nothing.
    /// </summary>
    private GameObject _activeBubble;
    private Animation _animations;

    [SerializeField]
    private string _introAnimName;
    [SerializeField]
    private string _outroAnimName;

    private TMPro.TextMeshProUGUI _messageLabel;
    /// <summary>
    /// True while a timed bubble is up; WaitThenHideBubble sets it and hiding the bubble clears it.
    /// </summary>
    private bool showingBubble;

    private void Awake()
    {
        // An Animation on this object is used first, then one on any child, inactive ones
        // included; with none, the intro and outro are skipped.
        if (!_animations)
        {
            _animations = gameObject.GetComponent<Animation>();
            if (!_animations)
            {
                _animations = gameObject.GetComponentInChildren<Animation>(true);
            }
        }
        
        // Both variants start hidden, and ShowMessage activates only the chosen one.
        _rightBubble.SetActive(false);
        _leftBubble.SetActive(false);

        SharedCore.Messenger.AddListener<string>(ShowMessageBubbleListener, ShowMessage);
        SharedCore.Messenger.AddListener<string, float>(ShowMessageWithDurationBubbleListener, ShowMessageWithDuration);
        SharedCore.Messenger.AddListener(HideMessageBubbleListener, HideMessage);
    }

    private void OnDisable()
    {
        // Hides the active bubble whenever this object is disabled.
        SetBubbleActive(false);
    }

    private void OnDestroy()
    {
        SharedCore.Messenger.RemoveListener<string>(ShowMessageBubbleListener, ShowMessage);
        SharedCore.Messenger.RemoveListener<string, float>(ShowMessageWithDurationBubbleListener, ShowMessageWithDuration);
        SharedCore.Messenger.RemoveListener(HideMessageBubbleListener, HideMessage);
    }

    public void SetBubbleLocation(EBubbleLocation location)
    {
        _activeBubble = location == EBubbleLocation.RIGHT ? _rightBubble : _leftBubble;
    }

    public void SetBubbleActive(bool value)
    {
        if (!_activeBubble)
        {
            Log.Error("_activeBubble not set");
            return;
        }

        _activeBubble.SetActive(value);
    }

    [Button]
    public void ShowMessage(string message)
    {
        // The label is found from the active bubble and cached until the active bubble changes.
        if (!_messageLabel || !_messageLabel.transform.IsChildOf(_activeBubble.transform))
        {
            // IsChildOf is also true for the bubble itself, so a label on the bubble object stays
            // cached; the search tries the bubble first and then its children, inactive ones
            // included.
            _messageLabel = _activeBubble.GetComponent<TMPro.TextMeshProUGUI>();
            if (!_messageLabel)
            { 
                _messageLabel = _activeBubble.GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
            }
        }

        _messageLabel.text = message;
        
        SetBubbleActive(true);

        if (_animations && !string.IsNullOrEmpty(_introAnimName))
        {
            _animations.Play(_introAnimName);
        }
    }

    [Button]
    public void ShowMessageWithDuration(string message, float duration)
    {
        Log.Message($"show bubble {message} duration={duration}   showing={showingBubble}");
        
        // This works as a toggle: a call while a timed bubble is up cancels the timer and hides
        // the bubble, and the new message is not shown, so two quick taps give show and then hide.
        if (showingBubble)
        {
            // This also stops any running outro wait, and HideMessage then starts a new one.
            StopAllCoroutines();
            HideMessage();
        }
        else
        {
            ShowMessage(message);
            StartCoroutine(WaitThenHideBubble(duration));
        }
    }

    private IEnumerator WaitThenHideBubble(float duration)
    {
        showingBubble = true;
        yield return new WaitForSeconds(duration);
        HideMessage();
        showingBubble = false;
    }

    public void HideMessage()
    {
        // With an Animation component and an outro name, the bubble is deactivated only after the
        // outro finishes; otherwise it is deactivated at once.
        if (_animations && !string.IsNullOrEmpty(_outroAnimName))
        {
            _animations.Play(_outroAnimName);
            StartCoroutine(WaitOutroFinish());
        }
        else
        {
            SetBubbleActive(false);
            showingBubble = false;
        }
    }

    private IEnumerator WaitOutroFinish()
    {
        // Waits while any clip on the Animation is playing, not only the outro.
        yield return new WaitWhile(() => _animations.isPlaying);
        SetBubbleActive(false);
        showingBubble = false;
    }

}
