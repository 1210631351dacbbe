/*
 * Sends a parameterless Messenger message on enable or disable when the matching flag is set, or
 * on demand through Broadcast.
 */
using SharedCore;
using UnityEngine;

public class MessengerBroadcaster : MonoBehaviour
{
    public string Message;
    public bool BroadcastOnEnable;
    public bool BroadcastOnDisable;

    [Sirenix.OdinInspector.Button]
    public void Broadcast(string paramMessage)
    {
        // A null or empty parameter falls back to the configured Message.
        string msg = !string.IsNullOrEmpty(paramMessage) ? paramMessage : this.Message;
        Messenger.Broadcast(msg);
    }

    void OnEnable()
    {
        if (this.BroadcastOnEnable && this.enabled)
        {
            Messenger.Broadcast(this.Message);
        }
    }

    void OnDisable()
    {
        if (this.BroadcastOnDisable && this.enabled)
        {
            Messenger.Broadcast(this.Message);
        }
    }
}
