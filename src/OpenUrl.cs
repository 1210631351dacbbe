/*
 * Opens the given URL through Application.OpenURL, for example from a UI event.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour
{
    public void OpenExternalLink(string url)
    {
        Application.OpenURL(url);
    }
}
