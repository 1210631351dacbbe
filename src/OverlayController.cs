/*
 * Shows and hides an overlay object through named animations on its Animation component, and
 * broadcasts BoostOverlayOn or BoostOverlayOff.
 */
using UnityEngine;
using System.Collections;

public class OverlayController : MonoBehaviour
{
    public GameObject overlay;
    public string showAnimName;
    public string hideAnimName;


    public void Show()
    {
        overlay.SetActive(true);
        overlay.GetComponent<Animation>().Play(showAnimName);

        SharedCore.Messenger.Broadcast("BoostOverlayOn");

    }

    public void Hide()
    {
        StartCoroutine(HideRoutine());
    }

    /// <summary>
    /// The overlay is deactivated and the off message sent only after the hide animation stops
    /// playing.
    /// </summary>
    IEnumerator HideRoutine()
    {
        Animation anim = overlay.GetComponent<Animation>();
        anim.Play(hideAnimName);

        while (anim.isPlaying)
            yield return null;

        overlay.SetActive(false);

        SharedCore.Messenger.Broadcast("BoostOverlayOff");

    }


}
