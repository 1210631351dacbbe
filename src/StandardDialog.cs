/*
 * Shows a generic message dialog whose title, message, button label and callbacks are kept in
 * static fields before it opens, then copied into the labels when it is enabled. ShowDialog opens
 * it as a dialog and Show opens it as a popup, and each button click closes it the same way it was
 * opened. Because the state is static, only one configuration exists at a time, and IsOpen tracks
 * whether the dialog is enabled.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using SharedCore;

public class StandardDialog : MonoBehaviour
{
    public const int CLOSE = 0;
    public const int OK = 1;

    private static string _titleText;
    private static string _messageText;
    private static string _buttonText;
    private static bool _showCloseButton;

    public TextMeshProUGUI titleText;
    public TextMeshProUGUI messageText;
    public TextMeshProUGUI buttonText;
    public Button okButton;
    public Button closeButton;
    public const string OnClosedBroadcast = "OnGenericDialogClosed";
    public static bool IsOpen = false;

    /// <summary>
    /// Records which button closed the dialog last, CLOSE or OK.
    /// </summary>
    public static int action = CLOSE;
    /// <summary>
    /// Makes sure only the first click on either button is handled, until the next show or enable
    /// resets it.
    /// </summary>
    public static bool clicked = false;
    private static System.Action _onOk = () => { };
    private static System.Action _onClose = () => { };
    private static bool wasPoppedUp = false;

    public static void ShowDialog(string title, string message, bool showCloseButton = false, string buttonText = "OK", System.Action onOk = null, System.Action onClose = null, params object[] input)
    {
        SetCommonCreationData(title, message, showCloseButton, buttonText, onOk, onClose);
        wasPoppedUp = false;
        UIAssistant.main.ShowDialog("StandardDialog", input);
    }

    public static void Show(string title, string message, bool showCloseButton = false, string buttonText = "OK", System.Action onOk = null, System.Action onClose = null, params object[] input)
    {
        SetCommonCreationData(title, message, showCloseButton, buttonText, onOk, onClose);
        wasPoppedUp = true;
        UIAssistant.main.ShowPopup("StandardDialog", input);
    }

    static void SetCommonCreationData(string title, string message, bool showCloseButton, string buttonText, System.Action onOk, System.Action onClose)
    {
        _titleText = title;
        _messageText = message;
        _buttonText = buttonText;
        _showCloseButton = showCloseButton;
        // The close callback is kept only when the close button is shown. Otherwise a no-op is
        // stored.
        _onOk = onOk ?? (() => { });
        _onClose =
            (onClose != null && showCloseButton) ? onClose : () => { };

        clicked = false;
    }

    public static IEnumerator ShowRoutine(string title, string message, bool showCloseButton = false, string buttonText = "OK")
    {
        Show(title, message, showCloseButton, buttonText);

        // Skips a frame so the dialog can enable and set IsOpen before polling starts; otherwise
        // the loop could end at once.
        yield return null;
        while (IsOpen)
        {
            yield return null;
        }
    }

    public void OnOKClicked()
    {
        if (!clicked)
        {
            clicked = true;
            action = OK;
            // Listeners are notified before the callback runs, and the dialog is dismissed only
            // after the callback.
            Messenger.Broadcast(OnClosedBroadcast);
            _onOk();
            if (wasPoppedUp)
                UIAssistant.main.HidePopup("StandardDialog");
            else
                UIAssistant.main.ShowPreviousDialog();
        }
    }

    public void OnCloseClicked()
    {
        if (!clicked)
        {
            clicked = true;
            action = CLOSE;
            Messenger.Broadcast(OnClosedBroadcast);
            _onClose();
            if (wasPoppedUp)
                UIAssistant.main.HidePopup("StandardDialog");
            else
                UIAssistant.main.ShowPreviousDialog();
        }
    }

    void OnEnable()
    {
        titleText.text = _titleText;
        messageText.text = _messageText;
        buttonText.text = _buttonText;
        clicked = false;
        // The close button is visible only when the caller asked for it.
        closeButton.gameObject.SetActive(_showCloseButton);
        IsOpen = true;
    }

    void OnDisable()
    {
        IsOpen = false;
    }
}
