/*
 * Decodes a JPEG TextAsset into a texture and sprite and shows it on this object's SpriteRenderer,
 * or on its UI Image when there is no SpriteRenderer, both in play mode and in the editor.
 * Enabling shows the image, and disabling only clears the displayed sprite. The sprite and texture
 * stay in _loadedSprite until new bytes replace them or the component is destroyed. OnValidate
 * reloads when the assigned asset changes, and ManualLoad lets other code swap the bytes and
 * receive the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class JpegBytesGenericLoader : MonoBehaviour
{
    [SerializeField]
    private TextAsset _jpegBytes;

    private TextAsset _cachedJpegBytes;
    private SpriteRenderer _spriteRenderer;
    private Image _uiImage;
    private bool _restoreImageAfterSaveUnload;
    private Sprite _loadedSprite;
    private TextAsset _loadedSpriteBytes;

    void OnEnable()
    {
        this.LoadAndShowImage();
    }

    void OnDisable()
    {
        this.UnloadAndHideImage();
    }

    void OnDestroy()
    {
        this.ReleaseLoadedSprite();
    }

    void OnValidate()
    {
        if (_jpegBytes)
        {
            if (_jpegBytes != _cachedJpegBytes)
            {
                this.LoadAndShowImage();
            }
        }
        else
        {
            this.UnloadAndHideImage();
        }
        // Remembering the asset lets the next OnValidate skip reloading when other fields change.
        _cachedJpegBytes = _jpegBytes;
    }

    [Sirenix.OdinInspector.Button]
    private void LoadAndShowImage()
    {
        this.LoadTexture();
    }

    [Sirenix.OdinInspector.Button]
    private void UnloadAndHideImage()
    {
        this.CleanUp();
    }

    private void FindSpriteOwner()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        // The Image is looked up only when no SpriteRenderer is found, so a SpriteRenderer wins
        // when both exist.
        if (!_spriteRenderer)
        {
            _uiImage = GetComponent<Image>();
        }
    }

    private Sprite LoadTexture()
    {
        if (!_jpegBytes)
        {
            return null;
        }
        // The sprite of these bytes is kept (ManualLoad's caller may still show it), so it is
        // shown again instead of loading another copy.
        if (_loadedSprite && _loadedSpriteBytes == _jpegBytes)
        {
            return this.ShowSprite(_loadedSprite);
        }

        RegionManager.BenchmarkStart(string.Format("JpegBytes: {0}", _jpegBytes.name));

        Texture2D texture = ContentAssistant.CreateTextureFromTextAsset(_jpegBytes);
        // A texture left unnamed takes the asset's name, or a fixed fallback when that name is
        // empty too.
        if (string.IsNullOrEmpty(texture.name))
        {
            if (!string.IsNullOrEmpty(_jpegBytes.name))
            {
                texture.name = _jpegBytes.name;
            }
            else
            {
                texture.name = "JpegBytesGenericLoader name=?";
            }
        }
        Sprite sprite = this.SetTexture(texture);
        _loadedSpriteBytes = _jpegBytes;

        RegionManager.BenchmarkEnd(string.Format("JpegBytes: {0}", _jpegBytes.name));

        return sprite;
    }

    private Sprite SetTexture(Texture2D texture)
    {
        // The previous sprite and its texture are destroyed before new ones replace them.
        this.ReleaseLoadedSprite();
        Sprite sprite = Sprite.Create(
            texture,
            new Rect(0, 0, texture.width, texture.height),
            new Vector2(.5f, .5f),
            100.0f
        );
        _loadedSprite = sprite;

        return this.ShowSprite(sprite);
    }

    private Sprite ShowSprite(Sprite sprite)
    {
        this.FindSpriteOwner();
        if (_spriteRenderer)
        {
            _spriteRenderer.sprite = sprite;
        }
        else if (_uiImage)
        {
            _uiImage.sprite = sprite;
        }

        return sprite;
    }

    private void CleanUp()
    {
        if (_spriteRenderer)
        {
            _spriteRenderer.sprite = null;
        }
        if (_uiImage)
        {
            _uiImage.sprite = null;
        }
    }

    private void ReleaseLoadedSprite()
    {
        // A destroyed Unity object compares equal to null while the field still holds it, so the
        // field is cleared in that case too.
        if (!_loadedSprite)
        {
            _loadedSprite = null;
            return;
        }
        Texture2D oldTexture = _loadedSprite.texture;
        // Destroy only works in play mode; in the editor DestroyImmediate is needed.
        if (Application.isPlaying)
        {
            Destroy(_loadedSprite);
            if (oldTexture) Destroy(oldTexture);
        }
        else
        {
            DestroyImmediate(_loadedSprite);
            if (oldTexture) DestroyImmediate(oldTexture);
        }
        _loadedSprite = null;
    }

    public void ManualLoad(TextAsset bytes, ref Sprite target)
    {
        // Stores the bytes in the serialized field, then hands back the sprite through target, or
        // null when bytes is null.
        _jpegBytes = bytes;
        target = this.LoadTexture();
    }
}
