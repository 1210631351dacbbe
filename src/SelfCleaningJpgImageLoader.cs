using UnityEngine;

public class SelfCleaningJpgImageLoader : JpegImageLoader
{
    /// <summary>
    /// Replaces the base OnDisable. Both call CleanUp.
    /// </summary>
    void OnDisable()
    {
        this.CleanUp();
    }



}
