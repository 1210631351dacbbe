using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Add this to any game object to have GameObjectsToHide be hidden when progression is equal to a member of HideForProgressions array
/// </summary>
public class HideGameObjectForEvent : MonoBehaviour
{
    public GameObject[] GameObjectsToHide = new GameObject[] { };
    public ProgressionType[] HideForProgressions = new ProgressionType[] { };

    private HashSet<ProgressionType> _hideForProgressionHash = new HashSet<ProgressionType>();

    void Awake()
    {
        // Built once in Awake, so changes to HideForProgressions after that are not seen.
        _hideForProgressionHash = new HashSet<ProgressionType> (HideForProgressions);
    }

    void OnEnable()
    {
        // Checked on every enable, so visibility follows the progression type current at that
        // moment.
        bool hide = _hideForProgressionHash.Contains(Level.CurrentProgressionType);
        for (int i = 0; i < GameObjectsToHide.Length; i++)
        {
            GameObjectsToHide[i].SetActive(!hide);
        }
    }
}
