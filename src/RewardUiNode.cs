/*
 * Drives a chest Animator through the integer parameter named by ChestStateKey: 0 for locked idle,
 * 1 for claim, 2 for claimed idle. Each setter only raises the value, never lowers it. For
 * example, once SetToClaimedIdle stores 2, SetToClaim leaves it at 2. SetVisuals attaches a visual
 * object under this node and switches to its Animator.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class RewardUiNode : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Not required, but will save a few cycles at runtime if can be set up beforehand")]
    private Animator MyAnimator;

    [Tooltip("The visual used in the PEF for this node. Best if it matches the art on the object.")]
    public RewardVisual Visual;

    public string ChestStateKey = "chest_state";

    [Tooltip("If set to -1, this will unlock when all levels in the event are completed. Otherwise, this is the INDEX of the level that must be REACHED to unlock.")]
    [InfoBox("This number must match the reached_level_unlock number of one of the rewards in the event config.", InfoMessageType.Warning, null)]
    public int UnlockAtReachedLevelIndex = -1;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, filling the Animator
    /// from this object.
    /// </summary>
    private void Reset()
    {
        if (!MyAnimator)
        {
            MyAnimator = GetComponent<Animator>();
        }
    }

    public void SetVisuals(GameObject go)
    {
        // The object is moved under this node and centered on it. If it has no Animator,
        // MyAnimator becomes null and the setters do nothing.
        go.transform.parent = base.transform;
        go.transform.localPosition = Vector3.zero;
        MyAnimator = go.GetComponent<Animator>();
    }

    public void SetToLockedIdle()
    {
        if (MyAnimator)
        {
            int integer = MyAnimator.GetInteger(ChestStateKey);
            if (integer < 0)
            {
                MyAnimator.SetInteger(ChestStateKey, 0);
            }
        }
    }

    public void SetToClaim()
    {
        if (MyAnimator)
        {
            int integer = MyAnimator.GetInteger(ChestStateKey);
            if (integer < 1)
            {
                MyAnimator.SetInteger(ChestStateKey, 1);
            }
        }
    }

    public void SetToClaimedIdle()
    {
        if (MyAnimator)
        {
            int integer = MyAnimator.GetInteger(ChestStateKey);
            if (integer < 2)
            {
                MyAnimator.SetInteger(ChestStateKey, 2);
            }
        }
    }
}
