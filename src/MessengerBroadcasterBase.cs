/*
 * Generic form of the broadcaster that sends MessageArgument of type T with the message; listeners
 * must register for the same type T to receive it.
 */
using SharedCore;
using UnityEngine;

public class MessengerBroadcasterBase<T> : MonoBehaviour
{
    public string Message;
    public bool BroadcastOnEnable;
    public bool BroadcastOnDisable;
    public T MessageArgument;

    [Sirenix.OdinInspector.Button]
    public void Broadcast(string paramMessage)
    {
        // A null or empty argument uses Message instead; MessageArgument is sent in every case.
        string msg = !string.IsNullOrEmpty(paramMessage) ? paramMessage : this.Message;
        Messenger.Broadcast<T>(msg, this.MessageArgument);
    }

    void OnEnable()
    {
        if (this.BroadcastOnEnable && this.enabled)
        {
            Messenger.Broadcast<T>(this.Message, this.MessageArgument);
        }
    }

    void OnDisable()
    {
        if (this.BroadcastOnDisable && this.enabled)
        {
            Messenger.Broadcast<T>(this.Message, this.MessageArgument);
        }
    }
}
