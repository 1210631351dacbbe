/*
 * Fits an orthographic camera's size and viewport to the letterbox state held by
 * MultiResolutionManager, and shows or hides a cinema-scope object for cutscene cameras. Awake
 * takes the manager's orthographic size, stores it with the starting viewport rect, finds the
 * needed scene objects for cutscene cameras and applies the letterbox. The first Update restores
 * the stored size and applies the letterbox again. A cutscene camera can push its settings onto
 * the fixer on the "GameCamera" object, and when disabled it turns the bars off and gives that
 * fixer back its original size and rect.
 */
using UnityEngine;

public class MultiResolutionCameraFixer : MonoBehaviour
{
    /// <summary>
    /// When set, Awake looks up the "CinemaScope" and "GameCamera" objects, and the letterbox uses
    /// the manager's cached wide-screen values even when live clamping is off.
    /// </summary>
    public bool CutSceneCamera;
    /// <summary>
    /// Inspector trigger: Update clears it and calls ResetNow once.
    /// </summary>
    public bool resetNow;

    public GameObject CutSceneCinemaScopeObject;

    GameObject CutSceneCameraUi;

    /// <summary>
    /// Size taken from the manager in Awake before the letterbox scales it; the first Update and
    /// SetOriginalOrthoSize return the camera to it.
    /// </summary>
    float oldOrthoSize;
    /// <summary>
    /// Viewport rect as it was before Awake applied any letterbox.
    /// </summary>
    Rect oldRect;

    void Awake()
    {
        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);

        Camera myCamera = GetComponent<Camera>();

        myCamera.orthographicSize = MonoSingleton<MultiResolutionManager>.Instance.cameraOrthographicSize;

        oldOrthoSize = myCamera.orthographicSize;

        oldRect = myCamera.rect;

        mrm = MultiResolutionManager.main;

        if (CutSceneCamera)
        {
            if (CutSceneCinemaScopeObject == null)
            {
                CutSceneCinemaScopeObject = GameObject.Find("CinemaScope");
            }

            CutSceneCameraUi = GameObject.Find("GameCamera");
        }

        if (mrm)
            SetScreenLetterBox();

        // For four seconds after Awake, OnDisable returns at once, so disabling the camera during
        // setup does not turn the bars off or reset the game camera.
        disableTimer = 4.0f;
    }

    MultiResolutionManager mrm;

    /// <summary>
    /// Makes the first Update reset the size to oldOrthoSize before letterboxing again, so the
    /// shrink done in Awake is not applied on top of itself.
    /// </summary>
    bool toDo = true;

    float disableTimer;

    void Update()
    {
        if (toDo)
        {
            toDo = false;

            GetComponent<Camera>().orthographicSize = oldOrthoSize;

            SetScreenLetterBox();
        }

        if(resetNow)
        {
            resetNow = false;

            ResetNow();
        }

        if (disableTimer > 0.0f)
        {
            disableTimer -= Time.deltaTime;
        }
    }

    public void ResetNow()
    {
        // Only acts in camera-clear mode; it reloads the unscaled size first so that
        // SetScreenLetterBox scales from the base value.
        if (mrm.clampUsingCameraClear)
        {
            Camera myCamera = GetComponent<Camera>();

            myCamera.orthographicSize = MonoSingleton<MultiResolutionManager>.Instance.cameraOrthographicSize;

            SetScreenLetterBox();
        }
    }

    public void SetOriginalOrthoSize()
    {
        // Skips until Awake has captured a positive size.
        if (oldOrthoSize > 0.0f)
        {
            Camera myCamera = GetComponent<Camera>();

            myCamera.orthographicSize = oldOrthoSize;

            myCamera.rect = oldRect;
        }
    }

    public void OnDisable()
    {
        if (disableTimer > 0.0f) return;
        
        if (mrm.clampUsingCameraClear)
        {
            // Only a cutscene camera on a screen cached as super-wide, with max-aspect clamping
            // off, hands back: bars off and the game camera's fixer restored.
            if (CutSceneCamera && mrm.SuperWideCached && ! mrm.clampMaxAspect)
            {
                mrm.TurnBlackBars(false);

                if (CutSceneCameraUi != null)
                {
                    MultiResolutionCameraFixer m = CutSceneCameraUi.GetComponent<MultiResolutionCameraFixer>();

                    if (m != null)
                    {
                        m.SetOriginalOrthoSize();
                    }
                }
            }
        }
    }

    void SetScreenLetterBox()
    {
        if (!mrm) return;

        // In sprite mode a cutscene camera shows the cinema-scope object only when the screen was
        // cached as super-wide; other cameras leave it as it is.
        if (mrm.clampTalesUsingSprites)
        {
            if (CutSceneCinemaScopeObject != null)
            {
                if (CutSceneCamera)
                {
                    if (mrm.SuperWideCached)
                        CutSceneCinemaScopeObject.SetActive(true);
                    else
                        CutSceneCinemaScopeObject.SetActive(false);
                }
            }
        }
        else
        {
            if (CutSceneCinemaScopeObject)
                CutSceneCinemaScopeObject.SetActive(false);
        }


        if (mrm.clampUsingCameraClear)
        {
            if (mrm.SuperWide)
            {
                mrm.TurnBlackBars(true);

                Camera myCamera = GetComponent<Camera>();

                // Half the clamped fraction goes to each edge, e.g. 0.2 gives v 0.1, a viewport
                // from y 0.1 with height 0.8, and the manager's clear cameras cover the 10%
                // strips.
                float v = mrm.percentClamped * 0.5f;

                myCamera.rect = new Rect(0.0f, v, 1.0f, 1.0f - v*2.0f);

                if (!mrm.clampMaxAspect) myCamera.orthographicSize = myCamera.orthographicSize * (1.0f - mrm.percentClampedCached);
            }
            else
            {
                // With clamping off, SuperWide is false but the cached values keep the real
                // fraction, so only cutscene cameras letterbox, using percentClampedCached.
                if (CutSceneCamera)
                {
                    if (mrm.SuperWideCached)
                    {
                        if (!mrm.clampMaxAspect)
                        {
                            Camera myCamera = GetComponent<Camera>();

                            float v = mrm.percentClampedCached * 0.5f;

                            myCamera.rect = new Rect(0.0f, v, 1.0f, 1.0f - v * 2.0f);

                            myCamera.orthographicSize = myCamera.orthographicSize * (1.0f - mrm.percentClampedCached);

                            mrm.TurnBlackBars(true);

                            if (CutSceneCameraUi != null)
                            {
                                MultiResolutionCameraFixer m = CutSceneCameraUi.GetComponent<MultiResolutionCameraFixer>();
                                if (m != null)
                                {
                                    // Marking the game camera's fixer as a cutscene camera makes
                                    // its ResetNow letterbox it with the same cached fraction.
                                    m.CutSceneCamera = true;
                                    m.ResetNow();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
