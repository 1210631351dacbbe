/*
 * Scales a full-screen background Image so its sprite's aspect ratio is kept against its
 * RectTransform, keeps it across scenes, and destroys it when the "UnloadPreloadBackgroud" message
 * is broadcast.
 */
using UnityEngine;
using UnityEngine.UI;


public class PreloaderBackgroundFixer : MonoBehaviour
{
    public static string UnloadPreloadBackgroud = "UnloadPreloadBackgroud";

    void Awake()
    {
        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);

        Image im = GetComponent<Image>();

        float spriteTexWid = im.sprite.textureRect.width;
        float spriteTexHi = im.sprite.textureRect.height;

        RectTransform rt = GetComponent<RectTransform>();

        Rect recty = rt.rect;


        float recAspectRatio = recty.width / recty.height;

        // must animate to new size
        if (MonoSingleton<MultiResolutionManager>.Instance.SuperWide) 
        {
            recAspectRatio = recty.width / recty.height;
        }

        float spriteAspectRatio = spriteTexWid / spriteTexHi;

        // E.g. a 1024x2048 sprite (0.5) in a rect of 0.46 gives a scale of about 1.09 on both
        // axes.
        float scaMulti = (spriteAspectRatio / recAspectRatio);

        rt.localScale = new Vector3(scaMulti, scaMulti, 1.0f);

        DontDestroyOnLoad(gameObject);

        SharedCore.Messenger.AddListener(UnloadPreloadBackgroud, UnloadBackgroud);
    }

    void UnloadBackgroud()
    {
        // The listener is removed before Destroy so a later broadcast does not call into the
        // destroyed object.
        SharedCore.Messenger.RemoveListener(UnloadPreloadBackgroud, UnloadBackgroud);

        Destroy(gameObject);
    }
}
