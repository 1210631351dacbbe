/*
 * Sizes and positions a canvas's RectTransform to match the area shown by a source Image, either
 * once in Start or every frame when CopyOnceOnly is off. Start checks both references and only
 * then sets readyToCopy, which gates the per-frame copy in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyImageBoundToCanvas : MonoBehaviour
{
    public Image imageFrom;
    public Canvas canvasTo;
    private bool readyToCopy;
    public bool CopyOnceOnly = true;

    private void Start()
    {
        if (imageFrom == null)
        {
            Log.Warning("CopyImageBoundToCanvas Image is NULL. quitting !!");
            return;
        }
        if (canvasTo == null)
        {
            Log.Warning("CopyImageBoundToCanvas Canvas is NULL. quitting !!");
            return;
        }
        readyToCopy = true;
        if (CopyOnceOnly)
        {
            DoCopyCanvasSize();
        }
    }

    private void DoCopyCanvasSize()
    {
        if (imageFrom && canvasTo)
        {
            float width;
            float height;
            // Ratios of displayed size to sprite pixel size. Multiplying them by the sprite size
            // below gives back the rect size itself.
            float heightRatio = imageFrom.rectTransform.sizeDelta.y / imageFrom.sprite.rect.height;
            float widRatio = imageFrom.rectTransform.sizeDelta.x / imageFrom.sprite.rect.width;

            // With preserved aspect, the side that is too long is cut to the whole texture's
            // aspect. For example, a 400x200 rect with a square texture has ratio 2 > 1, so the
            // width becomes 200.
            if (imageFrom.preserveAspect)
            {
                float fileRatio = (float)imageFrom.sprite.texture.width / (float)imageFrom.sprite.texture.height;

                width = imageFrom.sprite.rect.width * widRatio;
                height = imageFrom.sprite.rect.height * heightRatio;
                float ratioInRam = width / height;
                if (ratioInRam > fileRatio)
                {
                    width = height * fileRatio;
                }
                else
                {
                    height = width / fileRatio;
                }
            }
            else
            {
                width = imageFrom.sprite.rect.width * widRatio;
                height = imageFrom.sprite.rect.height * heightRatio;
            }

            float xPos = imageFrom.rectTransform.localPosition.x;
            float yPos = imageFrom.rectTransform.localPosition.y;

            RectTransform canvasRectTr = canvasTo.GetComponent<RectTransform>();
            canvasRectTr.sizeDelta = new Vector2(width, height);
            float zPos = canvasRectTr.position.z;
            // The image's local position is copied as the canvas's anchored position, so the
            // canvas's anchors decide where that point ends up.
            canvasRectTr.anchoredPosition = new Vector2(xPos, yPos);
        }
    }

    private void Update()
    {
        if (readyToCopy && !CopyOnceOnly)
        {
            DoCopyCanvasSize();
        }
    }
}
