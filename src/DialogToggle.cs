/*
 * Plays the UI button sound whenever the toggle changes, on or off. PlayClickSound is read only
 * once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(UnityEngine.UI.Toggle))]
public class DialogToggle : MonoBehaviour
{
    Toggle Toggle;
    public bool PlayClickSound = true;

    private void Start()
    {
        Toggle = GetComponent<UnityEngine.UI.Toggle>();

        if (PlayClickSound)
            Toggle.onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(bool isOn)
    {
        AudioAssistant.Shot("UIButton", 1f, 0, -1);
    }
}
