/*
 * While enabled, listens for MessageEvent, and on each broadcast activates every object in one
 * list and then deactivates every object in the other.
 */
using SharedCore;
using System.Collections.Generic;
using UnityEngine;

public class MessengerListener : MonoBehaviour
{
    public string MessageEvent;
    public List<GameObject> ActivateGameObjects;
    public List<GameObject> DeactivateGameObjects;

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(this.MessageEvent))
        {
            // Registration follows the enable state, so broadcasts sent while this component is
            // disabled are ignored.
            Messenger.AddListener(this.MessageEvent, OnMessageEvent);
        }
    }

    private void OnDisable()
    {
        if (!string.IsNullOrEmpty(this.MessageEvent))
        {
            Messenger.RemoveListener(this.MessageEvent, OnMessageEvent);
        }
    }

    private void OnMessageEvent()
    {
        if (this.ActivateGameObjects != null && this.ActivateGameObjects.Count > 0)
        {
            foreach (var item in this.ActivateGameObjects)
            {
                if (item)
                {
                    item.SetActive(true);
                }
            }
        }
        // Deactivation runs after activation, so an object in both lists ends inactive; null or
        // destroyed entries are skipped.
        if (this.DeactivateGameObjects != null && this.DeactivateGameObjects.Count > 0)
        {
            foreach (var item in this.DeactivateGameObjects)
            {
                if (item)
                {
                    item.SetActive(false);
                }
            }
        }
    }
}
