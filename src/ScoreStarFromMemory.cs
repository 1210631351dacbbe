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
    /// Shows starCount stars, which may differ from the saved count; without force an inactive dot
    /// is skipped.
    /// </summary>
    public void Refresh(int starCount, bool force)
    {
        if (force || gameObject.activeInHierarchy)
            GetComponent<Animator>().SetInteger("StarCount", starCount);
    }

    /// <summary>
    /// Stars of a score saved before star counts were kept: the level's star thresholds decide.
    /// </summary>
    public static int LegacyThresholdCount(int level, int score)
    {
        return Level.GetLevel(level).GetStarsForScore(score);
    }
}
