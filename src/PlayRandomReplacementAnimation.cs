/*
 * On entering an animator state, randomly swaps OriginalClip for a replacement clip through an
 * AnimatorOverrideController, and can keep the original among the choices. Subclasses supply extra
 * candidates through GetAdditionalReplacementClips.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayRandomReplacementAnimation : StateMachineBehaviour
{
    [Required] public AnimationClip OriginalClip = null;
    public AnimationClip[] PossibleReplacementClips = null;

    private AnimatorOverrideController _animatorOverrideController;

    public bool IncludeOriginalClip = true;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OriginalClip == false)
            return;

        var optionIndexOffset = IncludeOriginalClip ? -1 : 0;
        // Union drops any clip that appears in both the serialized array and the extra list.
        List<AnimationClip> data = PossibleReplacementClips != null ?PossibleReplacementClips.Union(GetAdditionalReplacementClips()).ToList(): GetAdditionalReplacementClips();
        // The integer Random.Range excludes its upper bound. With the original included and three
        // candidates, the range -1 to 2 gives four equal outcomes, where -1 means the original
        // clip.
        int optionIndex = Random.Range(optionIndexOffset, data.Count);
        AnimationClip targetClip = data.Count == 0 || optionIndex == -1 ? OriginalClip : data[optionIndex];

        if (targetClip == false)
        {
            return;
        }

        // Ensure the override controller is alive and replaces the animation
        if (_animatorOverrideController == false)
            _animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);

        // The override controller is created once per behaviour instance from the animator's
        // controller at that time. The chosen clip then replaces OriginalClip by name.
        animator.runtimeAnimatorController = _animatorOverrideController;
        _animatorOverrideController[OriginalClip.name] = targetClip;
    }

    protected virtual List<AnimationClip> GetAdditionalReplacementClips()
    {
        return new List<AnimationClip>();
    }
}
