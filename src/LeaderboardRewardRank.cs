/*
 * Supplies a static rank to localized "{0}" text; disabling resets it to -1, the unset value.
 */
using I2.Loc;
using UnityEngine;

public class LeaderboardRewardRank : MonoBehaviour
{
    public static int CurrentRank = -1;
    public void OnLocalizeRank()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", CurrentRank.ToString());
    }

    void OnDisable()
    {
        CurrentRank = -1;
    }
}
