/*
 * After a dialog panel loads, finds its SEMapUI child, including inactive ones, and once
 * MapUI.main exists, hands that child's background to MapUI.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DialogPanelLoaderSEMap : MonoBehaviour
{
    public void DialogPanelLoadCompleted(GameObject go)
    {
        if (go == null)
        {
            Log.Error("DialogPanelLoadCompleted NULL object");
            return;
        }
        // The coroutine runs on this loader, so it keeps waiting even while the loaded panel is
        // inactive.
        StartCoroutine(WaitMapUIRoutine(go.GetComponentInChildren<SEMapUI>(true)));
    }

    IEnumerator WaitMapUIRoutine(SEMapUI seMapUIReference)
    {
        // Polls every frame, with no time limit, until MapUI.main is set.
        while (MapUI.main == null)
        {
            yield return null;
        }

        if (seMapUIReference != null)
        {
            MapUI.main.seMapBackgroundImage = seMapUIReference.background;
        } else
        {
            Log.Error("seMapUIReference.background is NULL");
        }
    }
}
