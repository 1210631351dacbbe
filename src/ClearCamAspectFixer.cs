/*
 * Switches a camera to clear to solid black on super-wide screens without notch support, and
 * removes its GameObject otherwise. The check runs each time the component is enabled, reading
 * MultiResolutionManager.main; if that is null, nothing changes until the component is enabled
 * again.
 */
using UnityEngine;


/// <summary>
/// Wonky aspect-ratio devices (some iPad Pro?) do not draw the correct size
/// </summary>
public class ClearCamAspectFixer : MonoBehaviour {

    MultiResolutionManager mrm;
    public bool EnableClearCamTallApect = true;

    void OnEnable() {
        Log.Message("ClearCamAspectFixer AWAKE FROM THE DEEP!  " + GetType() + "  " + this.name );
        Camera cam = this.GetComponent<Camera>();
        mrm = MultiResolutionManager.main;
        if (mrm != null) {
            Log.Warning("ClearCamAspectFixer OnEnable()");
            // All three must hold: the inspector flag on, notch support off, and either the live
            // or the cached super-wide flag set.
            if (EnableClearCamTallApect && mrm.supportNotch == false && (mrm.SuperWide == true || mrm.SuperWideCached == true)) {
                Log.Warning("ClearCamAspectFixer calling SetCamClearEnabled()");
                SetCamClearEnabled();
            } else {
                Log.Warning("ClearCamAspectFixer, flags = false, Destroying self");
                Log.Warning("EnableClearCamTallApect =" + EnableClearCamTallApect);
                Log.Warning("mrm.supportNotch =" + mrm.supportNotch);
                Log.Warning("SuperWide =" + (mrm.SuperWide || mrm.SuperWideCached));
                // Destroys the whole GameObject, camera included, not just this component.
                Destroy(this.gameObject);
            }



        } else {
            Log.Warning("ClearCamAspectFixer MultiResolutionManager mrm == null, waiting");
        }
    }

    private void SetCamClearEnabled() {
        Camera cam = this.GetComponent<Camera>();
        if (cam != null) {
            cam.clearFlags = CameraClearFlags.Color;
            cam.backgroundColor = Color.black;
            Log.Warning("ClearCamAspectFixer SETTING CAMERA TO CLEAR BACKGROUND 'OK' (tall aspect device) cam=" + cam.gameObject.name);
        } else {
            Log.Warning("ClearCamAspectFixer can't find Camera component");
        }
    }

}
