/*
 * Adds the emote animations the player owns to the base replacement clips when EmoteAssistant
 * exists; Union drops any clip present in both lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayRandomEmote : PlayRandomReplacementAnimation
{
    protected override List<AnimationClip> GetAdditionalReplacementClips()
    {
        if (EmoteAssistant.HasInstance() == true)
        {
            return base.GetAdditionalReplacementClips().Union(EmoteAssistant.Instance.GetOwnedEmoteAnimations()).ToList();
        }
        return base.GetAdditionalReplacementClips();
    }
}
