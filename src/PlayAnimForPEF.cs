/*
 * Adds the reward dialog's animation clip, when there is one, as the only extra replacement
 * candidate.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayAnimForPEF : PlayRandomReplacementAnimation
{
    protected override List<AnimationClip> GetAdditionalReplacementClips()
    {
        var clip = GenericRewardDialog.GetRewardAnimClip();
        if (clip)
            return new List<AnimationClip> { clip };
        return base.GetAdditionalReplacementClips();
    }
}
