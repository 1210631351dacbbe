/*
 * Broadcasts one configurable Messenger message when this object is enabled and another when it is
 * disabled; an empty name skips that broadcast.
 */
using UnityEngine;
using SharedCore;

public class MessageOnEnableDisable : MonoBehaviour
{

    public string MessageOnEnable;

    public string MessageOnDisable;
    void OnEnable()
    {
        if (!string.IsNullOrEmpty(MessageOnEnable))
        {
            Messenger.Broadcast(MessageOnEnable);
        }
    }


    void OnDisable()
    {
        if (!string.IsNullOrEmpty(MessageOnDisable))
        {
            Messenger.Broadcast(MessageOnDisable);
        }
    }
}
