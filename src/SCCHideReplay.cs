/*
 * On enable, shows the okay button instead of replay while the cloudy-climb event is active and
 * the player is past its first level.
 */
using TMPro;
using UnityEngine;

public class SCCHideReplay : MonoBehaviour
{
    public GameObject ReplayButton;

    public GameObject OkayButton;

    private void OnEnable()
    {
        var isActive = (SCCMapUI.CurrentEvent != null && CloudyClimb.CurrentEvent.IsActive && Level.CurrentProgressionType == ProgressionType.SkinnableCloudyClimb && (SessionAssistant.CurrentCloudyClimbLevel > 1));
        ReplayButton.SetActive(!isActive);
        OkayButton.SetActive(isActive);
    }
}
