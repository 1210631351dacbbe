/*
 * Shows a baked screenshot on a plane sized to the camera view. On enable it scales
 * ScreenshootPlane to the orthographic view, enlarged on super-wide screens and corrected for the
 * parent canvas scale. On disable it clears RenderScreenToMaterial's bake state, and
 * MakeScreenshoot asks RenderScreenToMaterial to bake the background.
 */
using SharedCore.Environment.Display;
using UnityEngine;

public class TalesScreenShootDialog : DialogPanelTweenAnimation
{
    public GameObject ScreenshootPlane;
    protected Canvas _parentCanvas;

    public bool IsSuperWide()
    {
        return MultiResolutionManager.main &&
               MultiResolutionManager.main.SuperWide;

    }


    protected override void Awake()
    {
        base.Awake();
        _parentCanvas = GetComponentInParent<Canvas>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetScreenshootSize();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (RenderScreenToMaterial.Instance)
        {
            RenderScreenToMaterial.Instance.bakeState = false;
        }
    }

    private void SetScreenshootSize()
    {
        if (ScreenshootPlane == null)
        {
            Debug.LogError("ScreenshootPlane == null");
            return;
        }


        var prscale = 1f;
        if (IsSuperWide())
        {
            // prscale is origHeight divided by origHeight * (1 - percentClamped), which equals 1 /
            // (1 - percentClamped); for example, a percentClamped of 0.2 gives 1.25.
            var framewidth = MultiResolutionManager.main.origHeight * (1 - MultiResolutionManager.main.percentClamped);
            prscale = (MultiResolutionManager.main.origHeight / framewidth);
        }

        var resVec = Vector3.one;
        // The view size in world units has a height of twice the orthographic size and a width
        // that follows the screen aspect; for example, a size of 5 at 1920x1080 gives 10 by about
        // 17.78.
        resVec.y = GameCamera.cam.orthographicSize * 2;
        resVec.x = resVec.y * ((float)Screen.width / (float)Screen.height);

        float parentCanvasScaleY = _parentCanvas != null ? _parentCanvas.transform.lossyScale.y : 1.0f;
        // Dividing by the canvas's world scale turns the world size into a local scale, and a zero
        // scale falls back to 1 so nothing is divided by zero.
        if (parentCanvasScaleY == 0) { parentCanvasScaleY = 1.0f; }

        ScreenshootPlane.transform.localScale = new Vector3(resVec.x * prscale / parentCanvasScaleY, resVec.y * prscale / parentCanvasScaleY, 1f);
    }

    public static void MakeScreenshoot()
    {
        if (RenderScreenToMaterial.Instance)
        {
            RenderScreenToMaterial.Instance.SetStateBakeBackground(true, true);
        }
        else
        {
            Debug.LogError(
                "Can't take a screenshoot for TalesScreen. RenderScreenToMaterial.Instance == null");
        }
    }

    public override void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);
    }
}
