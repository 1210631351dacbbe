/*
 * Decodes a JPEG TextAsset into a texture and shows it as a sprite on an Image. With no Image, the
 * texture goes to the main texture of this object's Renderer material instead. SetTexture can
 * first downscale the texture on devices that GraphicsHelper marks as slow. It then records which
 * sprite and texture this loader owns, so CleanUp and ReleaseLoaded can destroy them. Subclasses
 * pass ownsTexture as false for a texture they keep themselves. Disabling clears and releases the
 * image.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;

[ExecuteInEditMode]
public class JpegImageLoader : MonoBehaviour
{
    public TextAsset imageAsset;
    public CanvasScaler canvasScaler;
    public RectTransform rectTransform;
    public Image titleScreenImage;

    [System.NonSerialized]
    public bool loadAndShowInEditor = false;

    [System.NonSerialized]
    [Sirenix.OdinInspector.OnValueChanged("Update", false)]
    [Sirenix.OdinInspector.ShowInInspector]
    public bool showNow_Editor = false;

    [System.NonSerialized]
    [Sirenix.OdinInspector.OnValueChanged("Update", false)]
    [Sirenix.OdinInspector.ShowInInspector]
    [Sirenix.OdinInspector.InfoBox("Image set! Be sure to tap hidenow_Editor and save scene/apply prefab before committing!", Sirenix.OdinInspector.InfoMessageType.Error, "ImageTextureLoaded")]
    public bool hideNow_Editor = false;

    public bool shrinkOnLowEndDevice = false;

    private Texture2D loadedTexture;
    private Sprite loadedSprite;

    protected virtual void OnEnable()
    {
        // In the Windows or macOS editor, loading on enable happens only in play mode or when
        // loadAndShowInEditor is set; on other platforms it always happens.
        bool stopAutoLoadInEditor = Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
        if (loadAndShowInEditor || stopAutoLoadInEditor == false || Application.isPlaying)
        {
            this.LoadTexture();
        }
    }

    void OnDisable()
    {
        this.UnloadAndHideImage();
    }

    public void LoadAndShowImage()
    {
        this.LoadTexture();
    }

    public void UnloadAndHideImage()
    {
        this.CleanUp();
    }

    protected virtual void LoadTexture()
    {
        Texture2D texture = ContentAssistant.CreateTextureFromTextAsset(imageAsset);
        if (string.IsNullOrEmpty(texture.name))
        {
            if (!string.IsNullOrEmpty(imageAsset.name))
            {
                texture.name = imageAsset.name;
            }
            else
            {
                texture.name = "JpegImageLoader name=?";
            }
        }

        this.SetTexture(texture);
        texture = null;
    }

    protected void SetTexture(Texture2D texture, bool ownsTexture = true)
    {
        Image titleImage = titleScreenImage;
        if (titleImage == null)
        {
            // Falls back to an Image on this object and caches it in titleScreenImage for later
            // calls.
            titleScreenImage = titleImage = GetComponent<Image>();
        }

        // Ok, emulate old phone and shrink texture

        if (this.shrinkOnLowEndDevice)
        { 
            bool shouldShrink = false;

            if (MonoService<GraphicsHelper>.Instance && MonoService<GraphicsHelper>.Instance.slowOldDevice)
            {
                shouldShrink = true;
            }
        
            // Only widths above 256 that are not already a power of two are shrunk. For example,
            // 1000x600 becomes 512x307, because msbOnly(1000) is 512 and 600 times 0.512 truncates
            // to 307.
            if (shouldShrink && texture.width > 256 && !Mathf.IsPowerOfTwo(texture.width))
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                int msbOnlyWidth = this.msbOnly(texture.width);

                float multiplier = (float)msbOnlyWidth / texture.width;
                int height = (int)(texture.height * multiplier);

                UnityEngine.Debug.LogFormat("<color=green>JPEG LOADER</color>");
                UnityEngine.Debug.LogFormat("JPEG shrink texture," + texture.name + " w,h=" + texture.width + "," + texture.height + " to " + msbOnlyWidth + "," + height);
                Texture2D originalTexture = texture;
                texture = this.ScaleTexture(texture, msbOnlyWidth, height);
                // The pre-shrink texture is destroyed only if this loader owned it; the scaled
                // copy is newly made, so it is always owned.
                if (ownsTexture)
                {
                    ReleaseObject(originalTexture);
                }
                ownsTexture = true;

                sw.Stop();
                UnityEngine.Debug.LogWarning("JPEG shrink time taken =" + sw.Elapsed.TotalSeconds);
            }
        }

        // The previous sprite and owned texture are released before the new ones are recorded.
        this.ReleaseLoaded();
        // A texture the loader does not own is not recorded, so ReleaseLoaded never destroys it.
        this.loadedTexture = ownsTexture ? texture : null;
        if (titleImage != null)
        {
            this.loadedSprite = titleImage.sprite = Sprite.Create(
                texture,
                new Rect(0, 0, texture.width, texture.height),
                new Vector2(.5f, .5f),
                100.0f
            );
        }
        else
        {
            Renderer ren = GetComponent<Renderer>();
            if (ren && ren.material)
            {
                ren.material.mainTexture = texture;
            }
        }
    }

    private bool powerOfTwo(int number)
    {
        if (number == 0)
        {
            return false;
        }

        return (number & (number - 1)) == 0;
    }

    /// <summary>
    /// Keeps only the highest set bit by counting right shifts. For example, 1000 takes nine shifts
    /// to reach 0, giving 1 &lt;&lt; 9 = 512. Values of 0 or 1 are returned unchanged.
    /// </summary>
    private int msbOnly(int number)
    {
        if (number <= 1)
        {
            return number;
        }

        int msb = 0;
        while ((number >>= 1) != 0)
        {
            msb++;
        }

        msb = 1 << msb;

        return msb;
    }

    /// <summary>
    /// Fills a new mipmapped texture row by row, using bilinear samples of the source at normalized
    /// coordinates. Pixel index px maps to column px % targetWidth and row px / targetWidth, and
    /// each is divided by the target size.
    /// </summary>
    private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D texture = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] pixels = texture.GetPixels(0);
        float incX = 1.0f / targetWidth;
        float incY = 1.0f / targetHeight;
        for (int px = 0; px < pixels.Length; px++)
        {
            pixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * Mathf.Floor(px / targetWidth));
        }
        texture.SetPixels(pixels, 0);
        // Apply uploads the written pixels to the GPU; without it the new texture would not show
        // them.
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Clears the Image sprite and releases the sprite and texture this loader made. A texture
    /// placed on a renderer material is left in place.
    /// </summary>
    protected void CleanUp()
    {
        if (titleScreenImage)
        {
            titleScreenImage.sprite = null;
        }
        if (this.loadedSprite != null)
        {
            this.ReleaseLoaded();
        }
    }

    private void ReleaseLoaded()
    {
        ReleaseObject(this.loadedSprite);
        ReleaseObject(this.loadedTexture);
        this.loadedSprite = null;
        this.loadedTexture = null;
    }

    /// <summary>
    /// Null is ignored. Otherwise Destroy is used in play mode and DestroyImmediate in edit mode,
    /// where Destroy is not allowed.
    /// </summary>
    private static void ReleaseObject(UnityEngine.Object obj)
    {
        if (obj == null)
        {
            return;
        }
        if (Application.isPlaying)
        {
            Destroy(obj);
        }
        else
        {
            DestroyImmediate(obj);
        }
    }
}
