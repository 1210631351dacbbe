/*
 * Raises the static CherryTree.OnCherryPick event, which CherryTreeDialog handles in OnPickEnded.
 */
using UnityEngine;

public class CherryTreePick : MonoBehaviour
{
    public void OnPickEnded()
    {
        CherryTree.OnCherryPick.Invoke();
    }
}
