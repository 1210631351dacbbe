/*
 * Slides a UI panel like its base class while moving a scene camera in step with it, so the view
 * behind the panel scrolls along. The camera comes from RegionManager during Init. Animate and
 * PushStarted record the camera's position, MoveOutside and each push offset it against the
 * panel's motion times _camScale, and PushFinished puts it back. When this panel is the one being
 * pushed, the camera's y is held at the value cached in PushStarted.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using System;

public class RectTransformCameraTween : RectTransformFlyInComponent
{

    public Camera MapCam;
    private Transform _camTransform;
    /// <summary>
    /// Camera units per UI unit of panel movement; a push of 100 along x shifts the camera by 2 the
    /// other way.
    /// </summary>
    public float _camScale = 0.02f;

    protected Vector3 _pushPosition;

    protected float yCached;
    protected Vector3 _cameraStartPosition;

    protected override void Init()
    {
        // Run before base.Init so the camera is cached when the first slide runs. Camera moves
        // need _camTransform, which is set only when RegionManager is initialised and has a
        // current camera at this point.
        InitCameras();
        base.Init();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected void InitCameras()
    {
        if (RegionManager.IsInit && RegionManager.Instance.CurrentCamera)
        {
            MapCam = RegionManager.Instance.CurrentCamera;
            _camTransform = MapCam.transform;
        }
        _cameraStartPosition = Vector3.zero;
    }

    protected override void MoveOutside(Vector3 outside)
    {
        base.MoveOutside(outside);
        // Example: outside (-840,0,0) with scale 0.02 puts the camera 16.8 to the right of the
        // recorded start.
        _camTransform.position = _cameraStartPosition - outside * _camScale;
    }

    public override void Animate(GameObject dialog, TweenType animationDirection, GameObject pushDialog = null, System.Action onFinished = null)
    {
        // Recorded before base.Animate because that call runs MoveOutside, which offsets the
        // camera from this value.
        _cameraStartPosition = _camTransform.position;
        base.Animate(dialog, animationDirection, pushDialog, onFinished);
    }

    protected override IEnumerator DoTween(Vector3 from, Vector3 to, Action onFinished)
    {
        ControlAssistant.main.EnableUIInput(false);
        ActiveTweens++;
        float t = 0;
        float curve = 1f;
        while (t <= 1)
        {
            curve = Animation.Evaluate(t);
            Vector3 newPos = Vector2.Lerp(from, to, curve);
            PushOtherUi(newPos - _rectTransform.localPosition);
            _rectTransform.localPosition = newPos;
            t += Time.deltaTime / Duration;
            yield return null;
        }
        PushOtherUi(to - _rectTransform.localPosition);
        _rectTransform.localPosition = to;
        _tweenRoutine = null;
        ActiveTweens--;
        ControlAssistant.main.EnableUIInput(true);
        if (onFinished != null)
            onFinished();

    }

    protected override void PushOtherUi(Vector3 push)
    {
        base.PushOtherUi(push);

        // Only x follows the push; y is pinned to yCached from PushStarted.
        _pushPosition.x = _camTransform.position.x - push.x * _camScale;
        _pushPosition.y = yCached;
        _camTransform.position = _pushPosition;
    }

    public override void PushThisDialog(Vector3 push)
    {
        if (_tweenRoutine != null)
        {
            Debug.LogError("Trying to push dialog that already is in active state");
        }
        else
        {
            _rectTransform.localPosition += push;
            _pushPosition.x = _camTransform.position.x - push.x * _camScale;
            _pushPosition.y = yCached;
            _camTransform.position = _pushPosition;
        }
    }

    protected override void PushStarted(RectTransformFlyInComponent pushedDialog, Vector3 position, string by)
    {
        base.PushStarted(pushedDialog, position, by);
        _cameraStartPosition = _camTransform.position;
        yCached = _camTransform.position.y;
    }

    protected override void PushFinished(RectTransformFlyInComponent pushedDialog, Vector3 position)
    {
        base.PushFinished(pushedDialog, position);
        _camTransform.position = _cameraStartPosition;
    }
}
