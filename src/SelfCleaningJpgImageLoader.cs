using UnityEngine;

public class SelfCleaningJpgImageLoader : JpegImageLoader
{
    /// <summary>
    /// Replaces the base OnDisable. Both only clear the Image sprite.
    /// </summary>
    void OnDisable()
    {
        this.CleanUp();
    }



}
