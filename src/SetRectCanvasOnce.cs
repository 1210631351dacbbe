/*
 * Writes the configured edge offsets, height and local position components onto a RectTransform,
 * either once at Start, once after a delay, or every frame. Each change applies only when its flag
 * is set, and all other values are left unchanged.
 */
using UnityEngine;

public class SetRectCanvasOnce : MonoBehaviour
{
    public bool setX;
    public bool setY;
    public bool setZ;

    public bool setLeft;
    public bool setRight;
    public bool setTop;
    public bool setBot;

    public bool setHeight;

    public Vector3 xyz = Vector3.zero;
    public RectTransform myRect;

    public Vector2 leftRight = Vector2.zero;
    public Vector2 topBot = Vector2.zero;
    public float height = 1600.0f;

    public bool DelayThenDoIt = false;
    public bool DoItContinuously = false;
    public float delay = 0.032f;
    public bool useYCamOrthoSize = false;

    void Start()
    {
        if (!DoItContinuously)
        {
            if (DelayThenDoIt)
            {
                // Invoke looks the method up by name, so renaming DoIt breaks the delayed path.
                Invoke("DoIt", delay);
            }
            else
            {
                DoIt();
            }
        }
        // This runs after the immediate DoIt call above, so the camera-derived y takes effect only
        // on the delayed or continuous paths. It requires a main camera.
        if (useYCamOrthoSize)
        {
            xyz.y = -Camera.main.orthographicSize;
        }
    }

    void Update()
    {
        if (DoItContinuously)
        {
            DoIt();
        }
    }

    void DoIt()
    {
        if(myRect == null)
        {
            myRect = GetComponent<RectTransform>();
        }
        
        if (myRect)
        {
            if (setLeft)
            {
                myRect.offsetMin = new Vector2(leftRight.x, myRect.offsetMin.y);
            }

            if (setRight)
            {
                // Positive values are insets. For example, leftRight.y = 20 gives offsetMax.x =
                // -20, which is 20 units in from the right edge; topBot.x works the same way for
                // the top.
                myRect.offsetMax = new Vector2(-leftRight.y, myRect.offsetMax.y);
            }

            if (setTop)
            {
                myRect.offsetMax = new Vector2(myRect.offsetMax.x, -topBot.x);
            }

            if (setBot)
            {
                myRect.offsetMin = new Vector2(myRect.offsetMin.x, topBot.y);
            }

            if (setHeight)
            {
                myRect.sizeDelta = new Vector2(myRect.sizeDelta.x, height);
            }

            // Only the flagged axes are overwritten, so the others keep their current local
            // position.
            Vector3 tempV3 = myRect.localPosition;
            if (setX)
            {
                tempV3.x = xyz.x;
            }

            if (setY)
            {
                tempV3.y = xyz.y;
            }

            if (setZ)
            {
                tempV3.z = xyz.z;
            }

            myRect.localPosition = tempV3;

        }

    }

}
