using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The save of the game's earlier version: its user data as JSON under the PlayerPrefs key
/// "userDataJson". ApiManager restores it once and marks that with "userDataJson_restored".
/// </summary>
public static class OldSaveManager
{
    private const string SaveKey = "userDataJson";

    public static bool CanRestoreOldSave
    {
        get { return PlayerPrefs.HasKey(SaveKey) && PlayerPrefs.GetInt(SaveKey + "_restored") != 1; }
    }

    /// <summary>
    /// Null when the old save is empty.
    /// </summary>
    public static UserData ReadUserData()
    {
        return JsonConvert.DeserializeObject<UserData>(PlayerPrefs.GetString(SaveKey));
    }

    public static void RemoveSaveData()
    {
        PlayerPrefs.DeleteKey(SaveKey);
        PlayerPrefs.Save();
    }
}
