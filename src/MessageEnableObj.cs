/*
 * Shows or hides objToToggle when either of two named Messenger broadcasts arrives, one setting it
 * active and the other inactive. Listeners are registered only in Start, only when a target is
 * assigned, and only for message names that are not empty.
 */
using UnityEngine;
using SharedCore;

public class MessageEnableObj : MonoBehaviour
{
    public GameObject objToToggle;
    public string messageOn = "BoostOverlayOn";
    public string messageOff = "BoostOverlayOff";
    // Use this for initialization
    private void Start()
    {
        if (objToToggle != null)
        {
            if (!string.IsNullOrEmpty(messageOn))
            {
                Messenger.AddListener(messageOn, TurnOn);
            }
            if (!string.IsNullOrEmpty(messageOff))
            {
                Messenger.AddListener(messageOff, TurnOff);
            }
        }
    }
    void TurnOn()
    {
        if (objToToggle != null) { objToToggle.SetActive(true); }
    }
    void TurnOff()
    {
        if (objToToggle != null) { objToToggle.SetActive(false); }
    }
}
