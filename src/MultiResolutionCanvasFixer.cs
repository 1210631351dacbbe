/*
 * Sets the CanvasScaler on the same object from the manager's match value and reference
 * resolution; this runs in Awake and again when setDefault is ticked, while setWide reapplies the
 * manager's match value with the stored siz.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiResolutionCanvasFixer : MonoBehaviour
{
    void Awake()
    {
        ResetDefaults();
    }

    public bool setDefault;
    public bool setWide;

    /// <summary>
    /// Holds the resolution last set by ResetDefaults; SetupCustom's parameter of the same name
    /// shadows it, so SetupCustom does not change this field.
    /// </summary>
    public Vector2 siz;

    public void SetupCustom(float matchWidHi, Vector2 siz)
    {
        CanvasScaler cs1 = GetComponent<CanvasScaler>();

        cs1.matchWidthOrHeight = matchWidHi;

        cs1.referenceResolution = siz;
    }

    public void ResetDefaults()
    {
        CanvasScaler cs1 = GetComponent<CanvasScaler>();

        cs1.matchWidthOrHeight = MonoSingleton<MultiResolutionManager>.Instance.canvasMatchWidthOrHeight;

        siz = MonoSingleton<MultiResolutionManager>.Instance.canvasReferenceResolution;
        cs1.referenceResolution = siz;
    }

    void Update()
    {
        if (setDefault)
        {
            setDefault = false;

            ResetDefaults();
        }

        if (setWide)
        {
            setWide = false;
            float s = MonoSingleton<MultiResolutionManager>.Instance.canvasMatchWidthOrHeight;

            SetupCustom(s, siz);
        }

    }
}
