using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bakes the board's background (drawn by its own camera) once into a texture and shows that
/// still image instead, so the background is not drawn again every frame during a level.
/// </summary>
public class BakeBackground : MonoBehaviour
{
    public static BakeBackground Instance { get; private set; }

    public Camera backgroundCamera;

    public RawImage bakedImage;

    [Header("Level end fade")]
    public bool BakedSuccessFadeEnabled = true;

    public float BakedBoardFadeTime = 0.4f;

    public Color BakedFadeToColor = Color.gray;

    /// <summary>
    /// True once the render buffer for the current screen size exists.
    /// </summary>
    [HideInInspector]
    public bool renderBuffersSetup;

    private RenderTexture _buffer;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        ReleaseBuffer();
    }

    /// <summary>
    /// Makes the render buffer anew for the current screen size.
    /// </summary>
    public void ReinitGraphicResources()
    {
        renderBuffersSetup = false;
        ReleaseBuffer();
        _buffer = new RenderTexture(Screen.width, Screen.height, 0);
        _buffer.Create();
        bakedImage.texture = _buffer;
        renderBuffersSetup = true;
    }

    /// <summary>
    /// Bake: draws the background once into the buffer, shows the baked image and stops the live
    /// camera. No bake: the live camera draws the background again.
    /// </summary>
    public void SetStateBakeBackground(bool bake)
    {
        if (bake)
        {
            if (!renderBuffersSetup)
            {
                ReinitGraphicResources();
            }
            backgroundCamera.targetTexture = _buffer;
            backgroundCamera.Render();
            backgroundCamera.targetTexture = null;
        }
        backgroundCamera.enabled = !bake;
        bakedImage.gameObject.SetActive(bake);
    }

    /// <summary>
    /// Turns the baked backdrop off; with onlyIfEnabled, only when it is showing.
    /// </summary>
    public void DeActivateBackRender(bool onlyIfEnabled)
    {
        if (onlyIfEnabled && !bakedImage.gameObject.activeSelf)
        {
            return;
        }
        SetStateBakeBackground(false);
    }

    private void ReleaseBuffer()
    {
        if (_buffer != null)
        {
            Destroy(_buffer);
            _buffer = null;
        }
    }
}
