/*
 * On Awake, applies one action when this component's Mask equals the static Environment, which is
 * fixed at Production here. With the default Development mask, nothing happens.
 */
using UnityEngine;

public class MaskGameObject : MonoBehaviour
{
    public enum EAction
    {
        DestroyObject,
        DisableObject,
        DisableComponents,
        EnableComponents,
        EnableAllChildren
    }

    public enum MaskType
    {
        Development = 1,
        Staging = 2,
        Production = 3,
    }

    private static MaskType Environment = MaskType.Production;
    public EAction Action = EAction.EnableComponents;
    public MaskType Mask = MaskType.Development;

    private void Awake()
    {
        if (this.Mask == MaskGameObject.Environment)
        {
            if (this.Action == EAction.EnableAllChildren)
            {
                for (int i = 0; i < this.transform.childCount; i++)
                {
                    // Activates every direct child; deeper descendants keep their own active
                    // flags.
                    this.transform.GetChild(i).gameObject.SetActive(true);
                }
            }

            if (this.Action == EAction.EnableComponents || this.Action == EAction.DisableComponents)
            {
                MonoBehaviour[] monos = this.gameObject.GetComponents<MonoBehaviour>();
                foreach (MonoBehaviour mono in monos)
                {
                    if (mono != this)
                    {
                        // EnableComponents enables, and DisableComponents disables, every other
                        // MonoBehaviour on the object; this component itself is skipped.
                        mono.enabled = (this.Action == EAction.EnableComponents);
                    }
                }
            }

            if (this.Action == EAction.DisableObject)
            {
                this.gameObject.SetActive(false);
            }

            if (this.Action == EAction.DestroyObject)
            {
                // Destroy takes effect later in the frame, not immediately.
                Destroy(this.gameObject);
            }
        }
    }

    private static bool HasFlag(MaskType a, MaskType b)
    {
        return (a & b) == b;
    }
}
