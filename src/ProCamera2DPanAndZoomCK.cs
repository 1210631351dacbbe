using UnityEngine;

/// <summary>
/// Lets the player drag the map camera. A drag moves the pan target by the dragged world
/// distance; each frame the camera eases toward the target, covering the share of the gap that
/// PanSmoothness gives per second of frame time.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ProCamera2DPanAndZoomCK : MonoBehaviour
{
    public bool AllowHorizontalPan = true;

    public bool AllowVerticalPan = true;

    /// <summary>
    /// Share of the remaining distance covered per second (10 closes about 10% per 1/100 s).
    /// </summary>
    public float PanSmoothness = 10f;

    private Camera _camera;

    private Vector3 _panTarget;

    private Vector3 _lastPointer;

    private bool _dragging;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        _panTarget = transform.localPosition;
    }

    /// <summary>
    /// Where the camera goes next; its depth (z) stays as it is.
    /// </summary>
    public void SetPanTargetPosition(Vector3 position)
    {
        _panTarget = new Vector3(position.x, position.y, transform.localPosition.z);
    }

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 pointer = Input.mousePosition;
            if (_dragging)
            {
                // Both points are taken through the camera as it is now, so the camera's own
                // motion does not count as drag.
                Vector3 delta = _camera.ScreenToWorldPoint(_lastPointer) - _camera.ScreenToWorldPoint(pointer);
                _panTarget += new Vector3(AllowHorizontalPan ? delta.x : 0f, AllowVerticalPan ? delta.y : 0f, 0f);
            }
            _lastPointer = pointer;
            _dragging = true;
        }
        else
        {
            _dragging = false;
        }
        PreMove(Time.deltaTime);
    }

    /// <summary>
    /// Moves the camera toward the pan target for deltaTime seconds (0 does not move it).
    /// </summary>
    public void PreMove(float deltaTime)
    {
        float share = Mathf.Clamp01(PanSmoothness * deltaTime);
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Lerp(position.x, _panTarget.x, share), Mathf.Lerp(position.y, _panTarget.y, share), position.z);
    }
}
