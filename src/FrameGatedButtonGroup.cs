using UnityEngine;

/// <summary>
/// Gates the FrameGatedButtons under it together: once one of them is clicked, the others take
/// no click until UpdateChildButtons refreshes the group.
/// </summary>
public class FrameGatedButtonGroup : MonoBehaviour
{
    private FrameGatedButton _clicked;

    public bool CanClick(FrameGatedButton button)
    {
        return _clicked == null || _clicked == button;
    }

    public void OnChildClicked(FrameGatedButton button)
    {
        _clicked = button;
    }

    /// <summary>
    /// Takes the buttons now under the group, and opens them all to clicks again.
    /// </summary>
    public void UpdateChildButtons()
    {
        foreach (FrameGatedButton button in GetComponentsInChildren<FrameGatedButton>(true))
            button.RequestClickStatusReset();
        _clicked = null;
    }
}
