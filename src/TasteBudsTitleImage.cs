using UnityEngine;

public class TasteBudsTitleImage : JpegImageLoader
{
    /// <summary>
    /// Static, so all instances share one decoded texture until IsCleanItself releases it.
    /// </summary>
    private static Texture2D _texture;

    public bool IsCleanItself = true;

    void OnDisable()
    {
        if (this.IsCleanItself)
        {
            this.CleanUp();
        }
    }

    protected override void LoadTexture()
    {
        if (_texture == null)
        {
            // Starts at 2x2 because LoadImage resizes the texture to the decoded image.
            _texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            _texture.LoadImage(this.imageAsset.bytes);

            if (string.IsNullOrEmpty(_texture.name))
            {
                _texture.name = "TasteBudsTitleImage JpegImageLoader";
            }
        }

        // A kept static texture is shared by every instance, so the loader must not release it.
        this.SetTexture(_texture, this.IsCleanItself);

        // Releasing the static reference makes the next load decode again. The sprite already
        // built still holds the texture.
        if (this.IsCleanItself)
        {
            _texture = null;
        }
    }
}
