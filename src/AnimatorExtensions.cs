/*
 * Extension methods that check whether an Animator's controller declares a parameter of a given
 * name and type. Each public wrapper fixes the type and delegates to one linear search.
 */
using UnityEngine;

/// <summary>
/// Whether the animator's controller has a parameter of a name and type.
/// </summary>
public static class AnimatorExtensions
{
    public static bool HasFloat(this Animator animator, string name)
    {
        return HasParameter(animator, name, AnimatorControllerParameterType.Float);
    }

    public static bool HasInteger(this Animator animator, string name)
    {
        return HasParameter(animator, name, AnimatorControllerParameterType.Int);
    }

    public static bool HasBool(this Animator animator, string name)
    {
        return HasParameter(animator, name, AnimatorControllerParameterType.Bool);
    }

    public static bool HasTrigger(this Animator animator, string name)
    {
        return HasParameter(animator, name, AnimatorControllerParameterType.Trigger);
    }

    private static bool HasParameter(Animator animator, string name, AnimatorControllerParameterType type)
    {
        // A linear scan over animator.parameters that needs both type and name to match. A trigger
        // named "Open" therefore makes HasBool(animator, "Open") return false.
        foreach (AnimatorControllerParameter parameter in animator.parameters)
        {
            if (parameter.type == type && parameter.name == name)
                return true;
        }
        return false;
    }
}
