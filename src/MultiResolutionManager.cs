/*
 * Works out at startup whether the screen is narrower than maxAspect and, if so, what fraction of
 * its height to letterbox, then derives the canvas scaling and camera orthographic size that other
 * components read. Camera and canvas fixers read these public fields and call TurnBlackBars, which
 * shows a clear-camera object as the bottom bar and a cloned copy as the top bar. The object
 * persists across scenes, listens for cutscene exit messages when max-aspect clamping is off, and
 * keeps one static render texture that it hands out while the requested size and depth match.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class MultiResolutionManager : MonoSingleton<MultiResolutionManager>
{
    protected override void Awake()
    {
        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);

        // main has to be set before CalcScreenLetterBox runs, because that method reads origHeight
        // through it.
        main = this;

        base.Awake();

        SharedCore.Messenger.AddListener(PreloadCompleteEvent, OnPreLoadComplete);

        DontDestroyOnLoad(gameObject);

        // Portrait screens give values below 1, e.g. 1080x2340 gives about 0.46, below the default
        // maxAspect of 0.5625 (9:16).
        aspectRatio = (float)Screen.width / (float)Screen.height;

        origHeight = Screen.height;
        origWidth = Screen.width;

        // Screens wider than 0.7, such as 3:4 at 0.75, use 384x512; all others use 320x480.
        if (aspectRatio > 0.7f)
        {
            referenceResolution = new Vector2(384, 512);
        }
        else if (aspectRatio < maxAspect)
        {
            referenceResolution = new Vector2(320, 480); // SuperWide, we'll handle it
        }
        else
        {
            referenceResolution = new Vector2(320, 480); // 3 : 4,
        }


        CalcScreenLetterBox();

        matchWidthRatio = 1.0f;

        {
            float orthographicSize = 0.5f; // simulate camera's ortho size

            // match width = 1
            matchWidthRatio = Screen.width / referenceResolution.x / 2;

            // match height = 0
            canvasMatchWidthOrHeight = 0f;

            canvasReferenceResolution = referenceResolution;

            // match width = 1
            cameraOrthographicSize = Screen.height / (orthographicSize * PPU) * 0.5f / matchWidthRatio;
        }



        // A letterboxed screen shrinks the size by the clamped fraction, e.g. 6.93 * (1 - 0.18) ≈
        // 5.69.
        if (SuperWide)
        {
            cameraOrthographicSize = cameraOrthographicSize * (1.0f - percentClamped);

            if (SuperAspectCamClear)
            {
                TurnBlackBars(true);
            }
        }
        else
        {
            // If the screen was found wide but clamping is off, the bar object is kept and hidden
            // for cutscene use; otherwise it is destroyed.
            if (SuperAspectCamClear)
            {
                if (SuperWideCached)
                {
                    // see if this is a tablet.  we need to toggle the black bars off.

                    TurnBlackBars(false);
                }
                else
                {
                    Destroy(SuperAspectCamClear);
                }
            }
        }
    }

    private void OnDisable()
    {
        SharedCore.Messenger.RemoveListener(PreloadCompleteEvent, OnPreLoadComplete);
    }

    private void OnPreLoadComplete()
    {
    }

    public float canvasMatchWidthOrHeight;
    public Vector2 canvasReferenceResolution;

    public Vector2 canvasReferenceResolutionClamped;

    public GameObject spinnerArrows = null;
    

    /// <summary>
    /// Pixels per world unit used in the orthographic size formula.
    /// </summary>
    const float PPU = 200f;

    public float cameraOrthographicSize;

    public GameObject SuperAspectCamClear;

    public bool clampUsingCameraClear;
    public bool clampTalesUsingSprites;
    public bool supportNotch;


    [HideInInspector] public bool SuperWide;

    private void DelayedBlackBarsOff()
    {
        TurnBlackBars(false);
    }

    [HideInInspector] public float percentClamped;
    [HideInInspector] public bool SuperWideCached;
    [HideInInspector] public float percentClampedCached;

    [HideInInspector] public float aspectRatio;


    [HideInInspector] public float origHeight;
    [HideInInspector] public float origWidth;

    [HideInInspector] public Vector2 referenceResolution;

    public static MultiResolutionManager main;

    /// <summary>
    /// Uses percentClampedCached, so the bars keep their size even after percentClamped was zeroed
    /// with clamping off, e.g. 0.18 gives 9% bars at y 0 and y 0.91. The clone is made once and
    /// parented under the original, so deactivating the original hides both.
    /// </summary>
    public void TurnBlackBars(bool activ)
    {
        if (SuperAspectCamClear)
        {
            if (activ)
            {
                SuperAspectCamClear.SetActive(true);

                Camera c = SuperAspectCamClear.GetComponent<Camera>();

                float v = percentClampedCached * 0.5f;

                c.rect = new Rect(0.0f, 0.0f, 1.0f, v);

                if (cam2 == null)
                {
                    cam2 = Instantiate(SuperAspectCamClear);
                }

                DontDestroyOnLoad(cam2);

                c = cam2.GetComponent<Camera>();

                c.transform.parent = SuperAspectCamClear.transform;

                c.rect = new Rect(0.0f, 1.0f - v, 1.0f, v);
            }
            else
            {
                SuperAspectCamClear.SetActive(false);
            }
        }
    }

    /// <summary>
    /// E.g. 1080x2340: x = 1080 / 0.5625 = 1920, so percentClamped = 1 - 1920/2340 ≈ 0.18. Under 1%
    /// counts as not wide. The cached copies keep these values even when clamping off later zeroes
    /// the live ones.
    /// </summary>
    void CalcScreenLetterBox()
    {
        float r = aspectRatio;

        if (r < maxAspect)
        {
            SuperWide = true;

            Camera myCamera = GetComponent<Camera>();

            float hi = main.origHeight;

            float x = (float)Screen.width * (1.0f / maxAspect);
            percentClamped = 1.0f - x / hi;

            if (percentClamped < 0.01f)
            {
                SuperWide = false;
                percentClamped = 0.0f;
            }

            SuperWideCached = SuperWide;
            percentClampedCached = percentClamped;
        }

        if (!clampMaxAspect)
        {
            SuperWide = false;
            percentClamped = 0.0f;

            return;
        }
    }

    public float maxAspect = 0.5625f;

    public bool clampMaxAspect = true;

    public float matchWidthRatio;



    /// <summary>
    /// Registers CutSceneExit for three messages only when clamping is off; CutSceneExit removes
    /// all three, so each registration ends at the first exit message.
    /// </summary>
    public void InitCutsceneListener()
    {
        if (clampMaxAspect) return;

        SharedCore.Messenger.AddListener("CutsceneControllerExit.CutsceneControllerExitState", CutSceneExit);
        SharedCore.Messenger.AddListener("InitiateExit", CutSceneExit);
        SharedCore.Messenger.AddListener("ForceSequenceExit", CutSceneExit);
    }

    public void CutSceneExit()
    {
        if (clampMaxAspect) return;

        TurnBlackBars(false);

        SharedCore.Messenger.RemoveListener("CutsceneControllerExit.CutsceneControllerExitState", CutSceneExit);
        SharedCore.Messenger.RemoveListener("InitiateExit", CutSceneExit);
        SharedCore.Messenger.RemoveListener("ForceSequenceExit", CutSceneExit);
    }

    GameObject cam2;
    static RenderTexture sharedRT;

    /// <summary>
    /// Returns the cached texture when width, height and depth all match; otherwise it creates a
    /// new one and caches it, so later callers get the new size.
    /// </summary>
    public RenderTexture GetSharedRenderTexture(int resWidth, int resHeight, int dep = 24)
    {
        RenderTexture rt = null;

        if (sharedRT != null)
        {
            if (sharedRT.width == resWidth)
            {
                if (sharedRT.height == resHeight)
                {
                    if (sharedRT.depth == dep)
                    {
                        Debug.LogFormat("<color=blue> GetSharedRenderTexture, FOUND shared RT OK </color>");

                        return sharedRT;
                    }
                }
            }
        }

        rt = new RenderTexture(resWidth, resHeight, dep);

        Debug.LogFormat("<color=blue> GetSharedRenderTexture, NONE FOUND creating new. </color>");

        if (rt != null)
        {
            sharedRT = rt;
        }

        return sharedRT;
    }

    /// <summary>
    /// Same string as Preloader.PreloadCompleteEvent, so OnPreLoadComplete receives the preloader's
    /// broadcast.
    /// </summary>
    public static string PreloadCompleteEvent = "PreloadCompleteEvent";
}

/// <summary>
/// Creates the manager on a new persistent object if none exists yet, so code reading Instance
/// finds one.
/// </summary>
public class MultiResolutionManagerCheck : MonoBehaviour
{
    void Awake()
    {
        if (!MonoSingleton<MultiResolutionManager>.HasInstance())
        {
            GameObject go = new GameObject("MultiResolutionManager");

            MultiResolutionManager mrm = go.AddComponent<MultiResolutionManager>();

            DontDestroyOnLoad(go);
        }
    }
}
