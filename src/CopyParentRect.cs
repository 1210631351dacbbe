/*
 * Every frame, copies the parent's width and/or height onto childRect's sizeDelta. Any dimension
 * not copied keeps the child's current rect size.
 */
using UnityEngine;

public class CopyParentRect : MonoBehaviour
{
    public bool copyHeight = true;
    public bool copyWid;
    public RectTransform parentRect;
    public RectTransform childRect;

    private void Start()
    {
        if (parentRect == null)
        {
            // GetComponentInParent checks this object first, so it can return this object's own
            // RectTransform.
            parentRect = transform.GetComponentInParent<RectTransform>();
        }
    }

    private void Update()
    {
        if (parentRect != null && childRect != null)
        {
            Rect newRect = childRect.rect;
            if (copyWid)
            {
                newRect.width = parentRect.rect.width;
            }
            if (copyHeight)
            {
                newRect.height = parentRect.rect.height;
            }
            // sizeDelta equals the rect size only when the child's anchors meet at a point; with
            // stretched anchors it is added to the anchor span.
            childRect.sizeDelta = new Vector2(newRect.width, newRect.height);
        }
    }
}
