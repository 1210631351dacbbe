using System;
using UnityEngine;

/// <summary>
/// Shows the reward that a watched video earned; the reward is already granted. Input: the
/// RewardData, the action to run once the dialog closes (may be null), and whether to hide the
/// progress bar of the video streak.
/// </summary>
public class RewardedVideoClaimDialog : DialogPanel
{
    public GenericRewardItem RewardItem;
    public GameObject ProgressBar;

    public override void ShowScreen(params object[] input)
    {
        RewardData reward = input.Length > 0 ? input[0] as RewardData : null;
        onClosed = input.Length > 1 ? input[1] as Action : null;
        if (RewardItem != null && reward != null)
        {
            RewardItem.SetItem(reward);
        }
        if (ProgressBar != null)
        {
            ProgressBar.SetActive(input.Length < 3 || !(bool)input[2]);
        }
    }

    /// <summary>
    /// The claim button: goes back to the previous dialog; closing runs the close action.
    /// </summary>
    public void OnClaimClicked()
    {
        UIAssistant.main.ShowPreviousDialog();
    }
}
