using UnityEngine;

/// <summary>
/// What is carried over from the save file of the game's Cocos version. Its Facebook token is not:
/// the Facebook SDK signs the player in again, so the restore only records that it was done.
/// </summary>
public static class CharmKingCocosSaveFilUtil
{
    private const string FacebookRestoredKey = "cocos_facebook_restored";

    public static bool IsFacebookRestored
    {
        get { return PlayerPrefs.GetInt(FacebookRestoredKey) == 1; }
    }

    public static void RestoreCocosFacebookToken()
    {
        PlayerPrefs.SetInt(FacebookRestoredKey, 1);
    }
}
