/*
 * Drives the map camera through global Messenger messages. OnEnable subscribes one handler per
 * message and OnDisable removes the same set, so the camera reacts only while this component is
 * enabled. The handlers toggle the camera object, the pan-and-zoom and cinematics components, or
 * move the camera, and they reach the ProCamera2D components through lazily cached getters.
 * SetCamera also hooks the camera's pre-move and post-move updates, so a move message is broadcast
 * only when an update actually changed the camera's local position.
 */
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;

using Com.LuisPedroFonseca.ProCamera2D;

public class MapCamera : MonoBehaviour
{
    [SerializeField, Required("Please assing Camera object")]
    private Camera _camera;

    public Camera Camera
    {
        get { return _camera; }
    }

    /// <summary>
    /// Looks the component up on the camera's object on first use and caches it; while none is
    /// found, it retries on each access and returns null.
    /// </summary>
    protected ProCamera2DPanAndZoomCK p2dPan
    {
        get
        {
            // Unity's object check skips the lookup when no camera is assigned or the camera has
            // been destroyed.
            if (_p2dPan == null && Camera)
            {
                _p2dPan = Camera.gameObject.GetComponent<ProCamera2DPanAndZoomCK>();
            }
            return _p2dPan;
        }
    }

    protected ProCamera2DCinematics p2dCinematics
    {
        get
        {
            if (_p2dCinematics == null && Camera)
            {
                _p2dCinematics = Camera.gameObject.GetComponent<ProCamera2DCinematics>();
            }
            return _p2dCinematics;
        }
    }

    protected ProCamera2D p2d
    {
        get
        {
            if (_p2d == null && Camera)
            {
                _p2d = Camera.gameObject.GetComponent<ProCamera2D>();
            }
            return _p2d;
        }
    }

    private ProCamera2DPanAndZoomCK _p2dPan;
    private ProCamera2DCinematics _p2dCinematics;
    private ProCamera2D _p2d;

    private Vector3 _lastCameraPos;

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable with the same handler; adding
    /// one without the other leaves a handler registered after this component is disabled.
    /// </summary>
    protected void OnEnable()
    {
        Messenger.AddListener("MessengerEvents.MapCamera.CameraReferenceRequest", CameraReferenceRequest);

        Messenger.AddListener("MessengerEvents.MapCamera.EnableCamera", EnableMapCamera);
        Messenger.AddListener("MessengerEvents.MapCamera.DisableCamera", DisableMapCamera);
        Messenger.AddListener<Vector3>("MessengerEvents.MapCamera.SetCamera_Vector3", SetCamera);

        Messenger.AddListener("MessengerEvents.MapCamera.DisableMapScroll", DisableMapScroll);
        Messenger.AddListener("MessengerEvents.MapCamera.EnableMapScroll", EnableMapScroll);

        Messenger.AddListener("MessengerEvents.MapCamera.DisablePan", DisablePan);
        Messenger.AddListener("MessengerEvents.MapCamera.EnablePan", EnablePan);

        Messenger.AddListener("MessengerEvents.MapCamera.ResumeCinematics", ResumeCinematics);
        Messenger.AddListener("MessengerEvents.MapCamera.PauseCinematics", PauseCinematics);

        Messenger.AddListener<Vector3>("MessengerEvents.MapCamera.MoveCameraInstantlyToPosition", MoveCameraInstantlyToPosition);

        Messenger.AddListener<Vector3>("MessengerEvents.MapCamera.SetPanTargetPosition", SetPanTargetPosition);

        Messenger.AddListener("MessengerEvents.MapCamera.PlayCinematics", PlayCinematics);
        Messenger.AddListener("MessengerEvents.MapCamera.StopCinematics", StopCinematics);
    }

    protected void OnDisable()
    {
        Messenger.RemoveListener("MessengerEvents.MapCamera.CameraReferenceRequest", CameraReferenceRequest);

        Messenger.RemoveListener("MessengerEvents.MapCamera.EnableCamera", EnableMapCamera);
        Messenger.RemoveListener("MessengerEvents.MapCamera.DisableCamera", DisableMapCamera);
        Messenger.RemoveListener<Vector3>("MessengerEvents.MapCamera.SetCamera_Vector3", SetCamera);

        Messenger.RemoveListener("MessengerEvents.MapCamera.DisableMapScroll", DisableMapScroll);
        Messenger.RemoveListener("MessengerEvents.MapCamera.EnableMapScroll", EnableMapScroll);

        Messenger.RemoveListener("MessengerEvents.MapCamera.DisablePan", DisablePan);
        Messenger.RemoveListener("MessengerEvents.MapCamera.EnablePan", EnablePan);

        Messenger.RemoveListener("MessengerEvents.MapCamera.ResumeCinematics", ResumeCinematics);
        Messenger.RemoveListener("MessengerEvents.MapCamera.PauseCinematics", PauseCinematics);

        Messenger.RemoveListener<Vector3>("MessengerEvents.MapCamera.MoveCameraInstantlyToPosition", MoveCameraInstantlyToPosition);

        Messenger.RemoveListener<Vector3>("MessengerEvents.MapCamera.SetPanTargetPosition", SetPanTargetPosition);

        Messenger.RemoveListener("MessengerEvents.MapCamera.PlayCinematics", PlayCinematics);
        Messenger.RemoveListener("MessengerEvents.MapCamera.StopCinematics", StopCinematics);
    }

    private void CameraReferenceRequest()
    {
        // Answers a reference request by broadcasting the assigned camera on a separate response
        // message.
        Messenger.Broadcast("MessengerEvents.MapCamera.CameraReferenceResponce_Camera", _camera);
    }

    private void DisableMapCamera()
    {
        if (Camera)
        {
            Camera.gameObject.SetActive(false);
        }
    }

    private void EnableMapCamera()
    {
        if (Camera)
        {
            Camera.gameObject.SetActive(true);
        }
    }

    private void DisablePan()
    {
        if (p2dPan == null)
        {
            Debug.LogError("p2dPan == null");
            return;
        }

        // Unlike SetMapScroll(false), this first pins the pan target to the camera's current
        // position, runs PreMove with zero delta and stops the component's coroutines, and only
        // then disables it.
        p2dPan.SetPanTargetPosition(Camera.transform.localPosition);
        p2dPan.PreMove(0);
        p2dPan.StopAllCoroutines();
        p2dPan.enabled = false;
    }

    private void EnablePan()
    {
        if (p2dPan == null)
        {
            Debug.LogError("p2dPan == null");
            return;
        }

        p2dPan.enabled = true;
    }

    private void EnableMapScroll()
    {
        SetMapScroll(true);
    }

    private void DisableMapScroll()
    {
        SetMapScroll(false);
    }

    /// <summary>
    /// Only toggles the pan-and-zoom component; the pan target and any running coroutines are left
    /// as they are.
    /// </summary>
    private void SetMapScroll(bool isScrollEnabled)
    {
        if (p2dPan == null)
        {
            Debug.LogError("p2dPan == null");
            return;
        }

        p2dPan.enabled = isScrollEnabled;
    }

    /// <summary>
    /// Each cinematics handler logs an error and does nothing when the camera has no cinematics
    /// component.
    /// </summary>
    private void PauseCinematics()
    {
        if (p2dCinematics == null)
        {
            Debug.LogError("p2dCinematics == null");
            return;
        }

        p2dCinematics.Pause();
    }

    private void ResumeCinematics()
    {
        if (p2dCinematics == null)
        {
            Debug.LogError("p2dCinematics == null");
            return;
        }

        p2dCinematics.Unpause();
    }

    private void PlayCinematics()
    {
        if (p2dCinematics == null)
        {
            Debug.LogError("p2dCinematics == null");
            return;
        }

        p2dCinematics.Play();
    }

    private void StopCinematics()
    {
        if (p2dCinematics == null)
        {
            Debug.LogError("p2dCinematics == null");
            return;
        }

        p2dCinematics.Stop();
    }

    private void ClearLastCameraPos()
    {
        _lastCameraPos = Vector3.zero;
    }

    /// <summary>
    /// Needs both the ProCamera2D and the pan-and-zoom components on the camera object, since
    /// neither is null-checked here.
    /// </summary>
    private void SetCamera(Vector3 position)
    {
        // Resetting the stored position to zero makes the manual OnCameraPostMove call below
        // broadcast unless the camera ends at the local origin.
        ClearLastCameraPos();

        // Removed first, so that each handler is added once however often the camera is set.
        p2d.PreMoveUpdate -= OnCameraPreMove;
        p2d.PreMoveUpdate += OnCameraPreMove;
        p2d.PostMoveUpdate -= OnCameraPostMove;
        p2d.PostMoveUpdate += OnCameraPostMove;

        p2d.MoveCameraInstantlyToPosition(position);
        // Keeps the pan target in step with the instant move.
        p2dPan.SetPanTargetPosition(position);

        // Called by hand with zero delta so listeners hear about the jump. For example, a move to
        // (5, 2, 0) differs from the cleared zero position, so it broadcasts.
        OnCameraPostMove(0);
    }

    private void MoveCameraInstantlyToPosition(Vector3 pos)
    {
        // Unlike SetCamera, this does not touch the pan target, the move hooks or the stored
        // position.
        p2d.MoveCameraInstantlyToPosition(pos);
    }

    private void SetPanTargetPosition(Vector3 pos)
    {
        p2dPan.SetPanTargetPosition(pos);
    }

    private void OnCameraPreMove(float deltaTime)
    {
        if (Camera == null)
        {
            Log.Warning("Map.cs, OnCameraPostMove, mapCamera==null");
            return;
        }

        // Records where the camera starts an update, so OnCameraPostMove can compare against it.
        _lastCameraPos = Camera.transform.localPosition;
    }

    private void OnCameraPostMove(float deltaTime)
    {
        if (Camera == null)
        {
            Log.Warning("Map.cs, OnCameraPostMove, mapCamera==null");
            return;
        }

        // No broadcast when the update left the local position unchanged, so a camera at rest
        // sends nothing.
        if (Camera.transform.localPosition == _lastCameraPos)
        {
            return;
        }

        Messenger.Broadcast("MessengerEvents.MapCamera.OnCameraPostMove");
    }
}
