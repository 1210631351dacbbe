/*
 * Relays an event-system callback's data through Messenger under the inspector-set message name.
 */
using SharedCore;
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerEventMessageBroadcast : MonoBehaviour
{
    public string MessageToBroadcast;
    public void BroadcastPointerEventData(BaseEventData data)
    {
        Messenger.Broadcast(MessageToBroadcast, data);
    }
}
