using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial spotlight: four dark blockers (top, bottom, left, right) fill this RectTransform
/// around a hole (holeRectTransform) through which the highlighted object stays visible and
/// tappable. UIAssistant keeps only the newest darkener's blockers on.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class BackgroundDarkener : MonoBehaviour
{
    /// <summary>
    /// The blockers of one darkener, switched on and off together.
    /// </summary>
    [Serializable]
    public class BlockerCollection
    {
        public List<GameObject> Blockers = new List<GameObject>();

        public void SetActive(bool active)
        {
            foreach (GameObject blocker in Blockers)
            {
                if (blocker != null)
                {
                    blocker.SetActive(active);
                }
            }
        }
    }

    public RectTransform holeRectTransform;

    public RectTransform top;

    public RectTransform bottom;

    public RectTransform left;

    public RectTransform right;

    [Tooltip("Name of the object the hole moves onto; empty keeps the hole where it is")]
    public string AutoTargetGameObjectName;

    private BlockerCollection _blockers;

    private readonly Vector3[] _corners = new Vector3[4];

    private void OnEnable()
    {
        _blockers = new BlockerCollection { Blockers = new List<GameObject> { top.gameObject, bottom.gameObject, left.gameObject, right.gameObject } };
        if (UIAssistant.Instance)
        {
            UIAssistant.Instance.RegisterBackgroundBlocker(_blockers);
        }
        _blockers.SetActive(true);
        UpdateDarkener();
    }

    private void OnDisable()
    {
        if (UIAssistant.Instance)
        {
            UIAssistant.Instance.RemoveBackgroundBlocker(_blockers);
        }
    }

    /// <summary>
    /// Lays the blockers out around the hole's current place.
    /// </summary>
    public void UpdateDarkener()
    {
        Rect area = ((RectTransform)transform).rect;
        holeRectTransform.GetWorldCorners(_corners);
        Vector2 min = transform.InverseTransformPoint(_corners[0]);
        Vector2 max = transform.InverseTransformPoint(_corners[2]);
        min = new Vector2(Mathf.Max(min.x, area.xMin), Mathf.Max(min.y, area.yMin));
        max = new Vector2(Mathf.Min(max.x, area.xMax), Mathf.Min(max.y, area.yMax));
        Place(top, new Vector2(area.xMin, max.y), area.max);
        Place(bottom, area.min, new Vector2(area.xMax, min.y));
        Place(left, new Vector2(area.xMin, min.y), new Vector2(min.x, max.y));
        Place(right, new Vector2(max.x, min.y), new Vector2(area.xMax, max.y));
    }

    /// <summary>
    /// Moves the hole onto the object named AutoTargetGameObjectName, when there is one.
    /// </summary>
    public void CheckAutoPositionHole()
    {
        if (string.IsNullOrEmpty(AutoTargetGameObjectName))
        {
            return;
        }
        GameObject target = GameObject.Find(AutoTargetGameObjectName);
        if (target == null)
        {
            return;
        }
        Vector3 position = holeRectTransform.position;
        position.x = target.transform.position.x;
        position.y = target.transform.position.y;
        holeRectTransform.position = position;
        UpdateDarkener();
    }

    /// <summary>
    /// Sets a blocker to cover the rectangle from min to max of this darkener's local space.
    /// </summary>
    private void Place(RectTransform blocker, Vector2 min, Vector2 max)
    {
        Vector2 size = new Vector2(Mathf.Max(max.x - min.x, 0f), Mathf.Max(max.y - min.y, 0f));
        blocker.anchorMin = blocker.anchorMax = blocker.pivot = new Vector2(0.5f, 0.5f);
        blocker.sizeDelta = size;
        blocker.localPosition = (min + max) / 2f;
    }
}
