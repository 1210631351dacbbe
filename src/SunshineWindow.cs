using UnityEngine;

/// <summary>
/// The sunshine of the streak area: its Animator shows the streak tier ("Streak", 0 to 3). With
/// idles only, the tier's idle state is played at once instead of the transition to it.
/// </summary>
public class SunshineWindow : MonoBehaviour
{
    public Animator animator;

    private bool _idlesOnly;

    public void InitAnims(int streak)
    {
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
        int tier = Mathf.Clamp(streak, 0, SunshineStreakEvent.MaxTier);
        animator.SetInteger("Streak", tier);
        if (_idlesOnly)
        {
            animator.Play("Idle " + tier);
        }
    }

    public void SetAnimIdlesOnly()
    {
        _idlesOnly = true;
    }
}
