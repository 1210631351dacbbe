/// <summary>
/// Pairs a key with the game event config it refers to.
/// </summary>
public class EventLevelData {
    public string Key;
    public SyleRex.TG.TGBaseGameEvent Config;

    public EventLevelData() { }
    public EventLevelData(string key, SyleRex.TG.TGBaseGameEvent config) {
        Key = key;
        Config = config;
    }
}
