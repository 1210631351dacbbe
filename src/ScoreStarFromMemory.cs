using UnityEngine;

/// <summary>
/// The stars of a map level as the player's saved progress remembers them. Its Animator gets the
/// count ("StarCount") and plays them being earned ("Awarded").
/// </summary>
public class ScoreStarFromMemory : MonoBehaviour
{
    public int level;

    public void PlayStarsEarnedAnim()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetInteger("StarCount", UserData.GetStarCount(level));
        animator.SetTrigger("Awarded");
    }

    /// <summary>
    /// Stars of a score saved before star counts were kept: the level's star thresholds decide.
    /// </summary>
    public static int LegacyThresholdCount(int level, int score)
    {
        return Level.GetLevel(level).GetStarsForScore(score);
    }
}
