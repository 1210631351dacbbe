/*
 * Button toggle states, with Locked set to -1, so Unlocked is 0 and Active is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ButtonToogleState
{
    Locked = -1,
    Unlocked,
    Active
}
