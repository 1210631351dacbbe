/*
 * Concrete string form of the generic broadcaster, so it can be attached as a component.
 */
using UnityEngine;

public class MessengerStringBroadcaster : MessengerBroadcasterBase<string>
{
    public MessengerStringBroadcaster ()
    {

    }
}
