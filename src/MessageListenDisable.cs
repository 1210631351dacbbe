/*
 * While enabled with a non-empty listenMessage, waits for that message and then deactivates its
 * GameObject, or destroys it when destroyMeInstead is set.
 */
using UnityEngine;

public class MessageListenDisable : MonoBehaviour
{
    public bool destroyMeInstead;

    public string listenMessage = string.Empty;

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(listenMessage))
        {
            SharedCore.Messenger.AddListener(listenMessage, DoDisable);
        }
    }

    private void OnDisable()
    {
        if (!string.IsNullOrEmpty(listenMessage))
        {
            SharedCore.Messenger.RemoveListener(listenMessage, DoDisable);
        }
    }

    private void DoDisable()
    {
        if (destroyMeInstead)
        {
            Object.Destroy(base.gameObject);
        }
        else
        {
            // Deactivating runs OnDisable, which removes the listener.
            base.gameObject.SetActive(false);
        }
    }
}
