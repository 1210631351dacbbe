/*
 * Holds an inspector-edited preset: a name, a list of keyframe entries that can each turn a
 * GameObject on and set an entrance state, and two flags for disabling characters.
 */
using UnityEngine;

public class BeatGeniePreset : MonoBehaviour {

    public enum entranceOptions {
        Character_OffScreen = 0,
        Character_Entrance,
        Character_Idle,
        Character_Exit
    }

    [System.Serializable]
    public class keyStruct {
        public int keyFrame;
        public bool GameObjectOn;
        public bool SetAVS;
        public entranceOptions entranceAVS;
    }

    public string PresetName = "Name me please";
    public keyStruct[] keys;
    public bool DisableOtherCharacters;
    public bool DisableCharSmartToggle;
}
