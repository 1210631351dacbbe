using UnityEngine;

public static class InputWrapper
{
    private static KeyCode keyCode;

    public static void SetKey(KeyCode key)
    {
        keyCode = key;
    }

    public static void ClearKey()
    {
        keyCode = KeyCode.None;
    }

    /// <summary>
    /// A key injected with SetKey stays pressed on every call until ClearKey, unlike a real
    /// key-down which lasts one frame.
    /// </summary>
    public static bool GetKeyDown(string name)
    {
        //a key set through SetKey counts as pressed before the real input is checked
        if (keyCode != KeyCode.None && name == keyCode.ToString())
            return true;

        return Input.GetKeyDown(name);
    }

    public static bool GetKeyDown(KeyCode key)
    {
        if (keyCode != KeyCode.None && key == keyCode)
            return true;

        return Input.GetKeyDown(key);
    }
}
