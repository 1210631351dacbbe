/*
 * On enable, swaps the replay button for the okay button when the current progression is either
 * cloudy-climb type and the cloudy-climb level is above 1.
 */
using System;
using UnityEngine;

[Obsolete("Obsolete event")]
public class HideReplayIfCloudyClimb : MonoBehaviour
{
    public GameObject ReplayButton;
    public GameObject OkayButton;

    private void OnEnable()
    {
        // Level 1 of a cloudy climb still shows replay.
        bool isCloudyClimb =
            (Level.CurrentProgressionType == ProgressionType.CloudyClimb ||
             Level.CurrentProgressionType == ProgressionType.SkinnableCloudyClimb) &&
            SessionAssistant.CurrentCloudyClimbLevel > 1;

        ReplayButton.SetActive(!isCloudyClimb);
        OkayButton.SetActive(isCloudyClimb);
    }
}
